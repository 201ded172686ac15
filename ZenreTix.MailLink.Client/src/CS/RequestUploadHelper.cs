/*
 * Uploads a temporary file's bytes to the mail-link service on a background worker. The upload
 * either registers a new request under a filter or adds a message to an existing ticket. Each
 * Start call builds a fresh worker, updates State as the work proceeds, stores the returned ticket
 * in Ticket, then raises ProgressCompleted with the final State and any exception thrown.
 */
namespace ZenreTix.MailLink.Client.CS
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using ZenreTix.Mail;
    using ZenreTix.MailLink.Core;

    internal class RequestUploadHelper
    {
        /// <summary>
        /// Shared by all instances; it times the file read and each upload body as log blocks.
        /// </summary>
        private static Log.TimerBlockGenerator Logblock = ZenreTix.Mail.Log.GetTimerBlockGenerator(nameof(RequestUploadHelper));
        private BackgroundWorker _worker;

        /// <summary>
        /// obj receives the exception captured from the work, or null when the work returned
        /// normally.
        /// </summary>
        public delegate void ProgressCompletedOrFailedHandler(object sender, ProgressState state, object obj);

        public enum ProgressState
        {
            Started,
            Uploading,
            Finished,
            Error
        }

        public event ProgressCompletedOrFailedHandler ProgressCompleted;

        public string FileName { get; set; }
        public TicketInfo2 Ticket { get; set; }

        /// <summary>
        /// Re-reads FileName from disk on every get, sizing the buffer from the stream length, so
        /// each upload sends the file as it is at that moment.
        /// </summary>
        public byte[] Contents
        {
            get
            {
                using (Logblock.Invoke())
                {
                    using (FileStream fs = File.OpenRead(FileName))
                    {
                        byte[] tmp = new byte[fs.Length];
                        fs.Read(tmp, 0, tmp.Length);
                        return tmp;
                    }
                }
            }
        }

        public ProgressState State { get; set; }
        public IMailLinkService4 MLService { get; private set; }

        public RequestUploadHelper(IMailLinkService4 mlService, string tmpFileName)
        {
            MLService = mlService;
            FileName = tmpFileName;
        }

        /// <summary>
        /// The DoWork handler must be attached after InitWorker so that it lands on the new worker.
        /// </summary>
        public void StartAddRequest(int filterId)
        {
            InitWorker();
            State = ProgressState.Started;

            _worker.DoWork += (o, e) =>
            {
                using (Logblock.Invoke("StartAddRequest.DoWork"))
                {
                    try
                    {
                        State = ProgressState.Uploading;
                        Ticket = MLService.RegisterRequest(filterId, Contents);
                        // A null ticket or an empty TicketId counts as failure without an
                        // exception, so ProgressCompleted then gets Error with a null obj.
                        if (Ticket == null || string.IsNullOrEmpty(Ticket.TicketId))
                            State = ProgressState.Error;
                        else
                            State = ProgressState.Finished;
                    }
                    catch (Exception ex)
                    {
                        Log.TraceError($"CustomerService.StartAddRequest.DoWork failed with exception {ex}");
                        State = ProgressState.Error;
                        // Rethrowing lets BackgroundWorker capture the exception in
                        // RunWorkerCompleted's Error, which is passed on to ProgressCompleted.
                        throw;
                    }
                }
            };
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Same flow as StartAddRequest, but it appends the file to the ticket given by ticketId.
        /// </summary>
        public void StartAddMessage(int ticketId)
        {
            InitWorker();
            State = ProgressState.Started;

            _worker.DoWork += (o, e) =>
            {
                using (Logblock.Invoke("StartAddMessage.DoWork"))
                {
                    try
                    {
                        State = ProgressState.Uploading;
                        Ticket = MLService.AddMessage(ticketId, Contents);
                        if (Ticket == null || string.IsNullOrEmpty(Ticket.TicketId))
                            State = ProgressState.Error;
                        else
                            State = ProgressState.Finished;
                    }
                    catch (Exception ex)
                    {
                        Log.TraceError($"CustomerService.StartAddMessage.DoWork failed with exception {ex}");
                        State = ProgressState.Error;
                        throw;
                    }
                }
            };
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Replaces any earlier worker and hooks its completion handler, so each run reports back
        /// once.
        /// </summary>
        private void InitWorker()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
        }

        /// <summary>
        /// DoWork set State before finishing, so this reports the final outcome.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ProgressCompleted != null)
                ProgressCompleted(this, State, e.Error);
        }
    }
}
