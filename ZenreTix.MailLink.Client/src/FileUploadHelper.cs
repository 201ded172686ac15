/*
 * Uploads one local file to the archive on a BackgroundWorker thread. DoWork opens the file, asks
 * the service for a write stream sized to it, sends it in chunks with WriteDocumentStreamPart
 * while reporting progress, then ends the stream with DocInfo, which receives the new document id.
 * Failures set State to Error and are rethrown so that ProgressCompleted receives them; the file
 * is closed in every case, and deleted when DeleteOnComplete is set.
 */
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System;
using FileMode = System.IO.FileMode;
using DocumentInfo = ZenreTix.MailLink.Core.DocumentInfo;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client
{
    public class FileUploadHelper
    {
        private BackgroundWorker _worker;

        public IMailLinkService Service { get; set; }
        public bool DeleteOnComplete { get; set; }
        public DocumentInfo DocInfo { get; set; }
        public string TempFileName { get; set; }
        public ProgressState State { get; set; }

        public event ProgressUpdatedHandler ProgressUpdated;
        public event ProgressCompletedOrFailedHandler ProgressCompleted;

        /// <summary>
        /// Copies the mail-side document fields into the Core DocumentInfo sent on upload; the
        /// archived file name is the temp file's name without its directory.
        /// </summary>
        public FileUploadHelper(IMailLinkService service, ZenreTix.Mail.DocumentInfo docInfo, string tmpFileName, bool deleteOnComplete)
        {
            Service = service;
            TempFileName = tmpFileName;
            DocInfo = new DocumentInfo
               {
                    Contact = docInfo.ContactId,
                    Person = docInfo.PersonId,
                    ForeignKey = docInfo.ForeignKey,
                    Project = docInfo.ProjectId,
                    Sale = docInfo.SaleId,
                    FileName = Path.GetFileName(tmpFileName),
                    Title = docInfo.Title,
                    Completed = docInfo.Completed,
                    Template = docInfo.TemplateId,
                    Date = docInfo.Date
               };
            DeleteOnComplete = deleteOnComplete;
        }

        /// <summary>
        /// TempFileName is not set by this constructor, so it must be assigned before Start,
        /// because DoWork opens it.
        /// </summary>
        public FileUploadHelper(IMailLinkService service, DocumentInfo docInfo, bool deleteOnComplete)
        {
            Service = service;
            DocInfo = docInfo;
            DeleteOnComplete = deleteOnComplete;
        }

        public void Start()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerReportsProgress = true;
            _worker.DoWork += DoWork;
            _worker.ProgressChanged += worker_ProgressChanged;
            _worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// e.Error carries the exception rethrown by DoWork, if any.
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ProgressCompleted != null)
            {
                ProgressCompleted(State, e.Error);
            }
        }

        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            FireProgress(e.ProgressPercentage);
        }

        protected void DoWork(object sender, DoWorkEventArgs e)
        {
            State = ProgressState.Started;
            BackgroundWorker bw = sender as BackgroundWorker;
            Stopwatch st = new Stopwatch();
            st.Start();

            FileStream fs = null;
            try
            {
                int bufferSize = 1024 * LocalPreferences.Instance.BufferSize;
                fs = File.Open(TempFileName, FileMode.Open, FileAccess.Read);
                var fileLength = fs.Length;
                string docStreamId;
                // If the service refuses the stream, no exception is raised and State is still
                // Started when ProgressCompleted fires.
                if (Service.BeginWriteDocumentStream(fileLength, out docStreamId))
                {
                    State = ProgressState.Uploading;

                    byte[] buffer = new byte[bufferSize];
                    long bytesToSave = fileLength;
                    long fileBytes = 0;
                    while (bytesToSave > 0)
                    {
                        long readBytes = fs.Read(buffer, 0, buffer.Length);
                        byte[] chunk = buffer;
                        // WriteDocumentStreamPart receives the whole array, so a short final read
                        // is copied into an exact-size array; a 2500-byte file with a 1024-byte
                        // buffer is sent as 1024, 1024 and a 452-byte copy.
                        if (readBytes != buffer.Length && readBytes > 0) // critical for the last batch to be exactly the correct length
                        {
                            chunk = new byte[readBytes];
                            Array.Copy(buffer, chunk, readBytes);
                        }
                        if (!Service.WriteDocumentStreamPart(docStreamId, fileBytes, chunk))
                        {
                            throw new SoException("Error writing data to archive.");
                        }
                        bytesToSave -= readBytes;
                        fileBytes += readBytes;
                        // A zero-length file never enters the loop, so this division only runs
                        // with fileLength above zero; with fileLength 2500 and fileBytes 2048 it
                        // reports 81.
                        bw.ReportProgress((int)((100 * fileBytes) / fileLength));
                    }

					EndWriteDocumentStreamResult result = null;
					try
					{
						// Any exception from ending the stream is logged and replaced by
						// SoDocumentErrorException with the localized upload-failed message; a
						// null result is handled the same way.
						result = Service.EndWriteDocumentStream(docStreamId, DocInfo);
					}
					catch (Exception ex)
					{
						Log.TraceError("EndWriteDocumentStream failed with exception.", ex);
						throw new SoDocumentErrorException(ResourceStrings.ML_ERROR_UPLOAD_FAILED);
					}
					if (result == null)
                        throw new SoDocumentErrorException(ResourceStrings.ML_ERROR_UPLOAD_FAILED);
                    // The new document id is written back into DocInfo so the caller can read it
                    // once ProgressCompleted fires.
                    DocInfo.DocumentId = result.DocumentId;
                    State = ProgressState.Finished;
                    st.Stop();
                    // Math.Max keeps the speed figure from dividing by zero when the upload takes
                    // under a millisecond.
                    Trace.WriteLine(string.Format("Number of ms used: {0}, Average speed {1} kb/s FileLength {2}", st.ElapsedMilliseconds, fileLength / Math.Max(1L, st.ElapsedMilliseconds), fileLength));
                }
            }
            catch (Exception)
            {
                State = ProgressState.Error;
                // Rethrowing lets the exception reach ProgressCompleted through
                // RunWorkerCompletedEventArgs.Error.
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    // The temp file is deleted only if it was opened, and errors from the delete
                    // are ignored.
                    if (DeleteOnComplete)
                    {
                        IgnoreError(() => File.Delete(TempFileName));
                    }
                }
            }
        }

        protected void FireProgress(int percentage)
        {
            if (ProgressUpdated != null)
            {
                ProgressUpdated(percentage);
            }
        }

        protected void IgnoreError(Action action)
        {
            try
            {
                action();
            }
            catch
            {
                // do nothing as its meant as an error avoider ;-)
            }
        }

        public delegate void ProgressUpdatedHandler(int currentProgress);
        public delegate void ProgressCompletedOrFailedHandler(ProgressState state, object obj);

        /// <summary>
        /// State moves from Started to Uploading to Finished, or to Error on any exception.
        /// </summary>
        public enum ProgressState
        {
            Started,
            Uploading,
            Finished,
            Error
        }
    }
}
