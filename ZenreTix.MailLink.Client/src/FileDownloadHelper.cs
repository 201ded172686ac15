/*
 * Downloads a set of archived documents into a target folder on a BackgroundWorker thread, in two
 * passes. Start wires up the worker. DoWork first opens a read stream for each attachment through
 * Service.BeginReadDocumentStream, then copies each stream chunk by chunk into a file under
 * TargetPath, reporting overall percentage through ProgressUpdated and the final State through
 * ProgressCompleted. Streams that were opened but not ended on the normal path are ended at the
 * close of DoWork. The static DownloadDocumentWithStreamId reads one already opened stream into
 * memory instead of a file.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Core;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client
{
    public class FileDownloadHelper
    {
        private BackgroundWorker _worker;

        public IMailLinkService Service { get; set; }

        public IEnumerable<AttachmentInfo> Attachments { get; set; }

        public ProgressState State { get; set; }

        /// <summary>
        /// The target path for archiving remote documents.
        /// </summary>
        public string TargetPath { get; set; }

        public event ProgressUpdatedHandler ProgressUpdated;
        public event ProgressCompletedOrFailedHandler ProgressCompleted;

        public FileDownloadHelper(IMailLinkService service, IEnumerable<AttachmentInfo> attachments, string targetPath)
        {
            TargetPath = targetPath;
            Service = service;
            Attachments = attachments;
        }

        /// <summary>
        /// Subscribe to the events before calling Start, since the work begins at once.
        /// ProgressChanged and RunWorkerCompleted are raised through the synchronization context
        /// current when RunWorkerAsync runs, so when Start is called on a WPF UI thread both events
        /// arrive on that thread.
        /// </summary>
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
        /// e.Error holds only an exception that escaped DoWork; most failures inside DoWork are
        /// caught and show up only as State being Error.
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
            State = ProgressState.Started;

            Log.Trace("FileDownloadHelper: Gathering document information.");
            // Maps each attachment to the stream id, server file name and size returned by the
            // server; only attachments whose stream opened are added.
            Dictionary<AttachmentInfo, AttachmentReadInfo> readAttachmentInfo = new Dictionary<AttachmentInfo, AttachmentReadInfo>();
            // This also decides whether the download pass runs: with no attachments it stays
            // false, so nothing is downloaded and State remains Started.
            bool result = false;
            foreach (AttachmentInfo attachment in Attachments)
            {
                result = false;
                try
                {
                    DocumentMetadataInfo metadata;
                    string docStreamId;
                    result = Service.BeginReadDocumentStream(attachment.DocumentID, out docStreamId, out metadata);
                    if (result)
                    {
                        readAttachmentInfo[attachment] = new AttachmentReadInfo()
                            {
                                FileName = metadata.FileName,
                                Size = metadata.DocumentLength,
                                StreamID = docStreamId
                            };
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceError("Error getting attachment information in FileDownloadHelper: " + ex.ToString());
                }
                // The first attachment that fails to open, by a false return or an exception,
                // stops this pass; streams opened before it are still ended by the cleanup loop at
                // the end.
                if (result == false)
                {
                    State = ProgressState.Error;
                    break;
                }
            }
            Log.Trace("FileDownloadHelper: Document information gathered.");
            // Copy of the opened streams still to be ended; an entry is removed once
            // EndReadDocumentStream has been called for it, and whatever is left gets a final
            // EndReadDocumentStream after the download pass.
            var toShutDown = new Dictionary<AttachmentInfo,AttachmentReadInfo>(readAttachmentInfo);
            if (result)
            {
                Log.Trace("FileDownloadHelper: No errors reported. Initiating download.");
                // Sum of all document sizes, used as the denominator of the overall percentage.
                long length = readAttachmentInfo.Values.Sum(i => i.Size);
                long totalBytes = 0;
                State = ProgressState.Downloading;
                var time = DateTime.Now;
                foreach (KeyValuePair<AttachmentInfo, AttachmentReadInfo> attachmentInfo in readAttachmentInfo)
                {
                    Log.Trace("FileDownloadHelper: Downloading: " + attachmentInfo.Key.Description);
                    AttachmentInfo filePartinfo = attachmentInfo.Key;
                    // Mutates the caller's AttachmentInfo so that after completion it carries the
                    // folder and file name actually written.
                    filePartinfo.Directory = TargetPath;
                    filePartinfo.FileName = EnvironmentUtility.GetTargetFileName(filePartinfo.Directory, attachmentInfo.Value.FileName, filePartinfo.Description);
                    string docStreamId = attachmentInfo.Value.StreamID;
                    FileStream fs = null;
                    try
                    {
                        fs = File.Open(filePartinfo.FileName, FileMode.Create, FileAccess.Write, FileShare.None);

                        // BufferSize from LocalPreferences is multiplied by 1024, so for example
                        // 64 gives 65536-byte chunks.
                        int bufferSize = 1024 * LocalPreferences.Instance.BufferSize;
                        var fileLength = attachmentInfo.Value.Size;
                        byte[] buffer = new byte[bufferSize];
                        long fileBytes = 0;
                        // Each pass requests the smaller of bufferSize and the remaining bytes at
                        // offset fileBytes; a 2500-byte file with a 1024-byte buffer is read as
                        // 1024, 1024 and 452 bytes. A zero-size file skips the loop and leaves an
                        // empty file.
                        while (fileBytes != fileLength)
                        {
                            int remainder = (int)(fileLength - fileBytes);
                            int readBytes = remainder > bufferSize ? bufferSize : remainder;
                            // buffer is replaced by the array the service returns; only its first
                            // readBytes bytes are written.
                            result = Service.ReadDocumentStreamPart(docStreamId, fileBytes, readBytes, out buffer);
                            if (!result)
                            {
                                throw new SoException("Error downloading file-chunk.");
                            }
                            fs.Position = fileBytes;
                            fs.Write(buffer, 0, readBytes);
                            fileBytes += readBytes;
                            totalBytes += readBytes;
                            // Percentage over all attachments, not the current file: with length
                            // 4000 and totalBytes 1000 this reports 25.
                            bw.ReportProgress((int)((100 * totalBytes) / length));
                        }
                        fs.Close();
                        fs.Dispose();

                        // The stream is ended only after the whole file has been written and
                        // closed.
                        result = Service.EndReadDocumentStream(docStreamId);
                        if (result)
                        {
                            toShutDown.Remove(filePartinfo);
                            Log.Trace("FileDownloadHelper: Downloaded successfully: " + attachmentInfo.Key.Description);
                        }
                        else
                        {
                            Log.Trace("FileDownloadHelper: Aborting. Error downloading: " + attachmentInfo.Key.Description);
                            State = ProgressState.Error;
                            // Removed from toShutDown even on a false result, since End has
                            // already been called for this stream; the remaining attachments are
                            // skipped.
                            toShutDown.Remove(filePartinfo);

                            break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // A chunk or file error marks the whole run as Error, but the loop goes on
                        // with the next attachment; this attachment's stream stays in toShutDown
                        // and is ended in the cleanup loop.
                        Log.TraceError("FileDownloadHelper: Error downloading attachment in FileDownloadHelper: " + ex.ToString());
                        State = ProgressState.Error;
                        if (fs != null)
                        {
                            try
                            {
                                fs.Close();
                            }
                            catch // ignore!
                            {
                            }
                            fs.Dispose();
                        }
                    }
                }
                // Finished is set only when no attachment failed in either pass.
                if (State != ProgressState.Error)
                {
                    State = ProgressState.Finished;
                    var passed = DateTime.Now - time;
                    Log.Trace($"FileDownloadHelper: Number of ms used: {passed.TotalMilliseconds}, Average speed {length / passed.TotalMilliseconds} kb/s FileLength {length}");
                }
            }
            // make sure the streams are shut down properly:
            foreach (KeyValuePair<AttachmentInfo, AttachmentReadInfo> info in toShutDown)
            {
                // Errors while ending leftover streams are swallowed so one stream cannot stop the
                // others from being ended or fail the worker.
                try
                {
                    Service.EndReadDocumentStream(info.Value.StreamID);
                }
                catch
                {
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



		/// <summary>
		/// Downloads the document with the given id.
		/// </summary>
		/// <param name="service">The service to use to connect to the server.</param>
		/// <param name="documentStreamId">The document id, as received from BeginReadDocumentStream.</param>
		/// <param name="documentLength">The length of the document as stated by BeginReadDocumentStream.</param>
		/// <param name="data">The returned data.</param>
		/// <returns>True on success, otherwise, False.</returns>
	    public static bool DownloadDocumentWithStreamId(IMailLinkService service, string documentStreamId, long documentLength, out byte[] data)
	    {
		    bool result = true; // an empty document has no part to read
			int bufferSize = 1024 * LocalPreferences.Instance.BufferSize;
			MemoryStream ms = new MemoryStream();
			byte[] buffer = new byte[bufferSize];
			long fileBytes = 0;
			long bytesToLoad = documentLength;
			// Reads from offset fileBytes in chunks of at most bufferSize until documentLength is
			// reached; a zero length skips the loop and returns true with an empty array.
			while (fileBytes < documentLength)
			{
				int readBytes = bytesToLoad > bufferSize ? bufferSize : (int)bytesToLoad;
				result = service.ReadDocumentStreamPart(documentStreamId, fileBytes, readBytes, out buffer);
				// On the first failed part the loop stops, data holds only the bytes read so far,
				// and false is returned.
				if (result == false)
					break;
				ms.Write(buffer, 0, readBytes);
				fileBytes += readBytes;
				bytesToLoad -= readBytes;
			}
			ms.Seek(0, SeekOrigin.Begin);
			data = ms.ToArray();
		    return result;
	    }

        public delegate void ProgressUpdatedHandler(int currentProgress);
        /// <summary>
        /// obj receives e.Error from the worker, which is null when no exception escaped DoWork.
        /// </summary>
        public delegate void ProgressCompletedOrFailedHandler(ProgressState state, object obj);

        /// <summary>
        /// State moves from Started to Downloading to Finished, or to Error from either pass.
        /// </summary>
        public enum ProgressState
        {
            Started,
            Downloading,
            Finished,
            Error
        }


        /// <summary>
        /// Server-side details of one opened read stream; Size is the document length in bytes as
        /// reported by BeginReadDocumentStream.
        /// </summary>
        private class AttachmentReadInfo
        {
            public long Size;
            public string StreamID;
            public string FileName;
        }
    }
}
