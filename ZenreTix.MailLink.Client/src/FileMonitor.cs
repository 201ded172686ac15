using System;
using System.IO;
using System.Linq;
using System.Threading;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;

namespace ZenreTix.MailLink.Client
{
	/// <summary>
	/// Observes a file for changes by monitoring it's modification timestamp.
	/// </summary>
    public class FileMonitor : IDisposable
    {
        private string _filename;                   // The file we're monitoring.
        private FileSystemWatcher _watcher;         // The file system watcher/monitor we're using.

		private byte[] _contents;                   // The previous contents of the file.


        /// <summary>
        /// A convenience function to create a FileMonitor primed with the SiteInfo path.
        /// </summary>
        /// <remarks>This is static, in that the FileMonitor is exactly tied to the lifetime of 
        /// the SiteInfo object.</remarks>
        public static FileMonitor SiteInfo { get { return Create(Authentication.SiteInfo.GetFileName()); } }


        /// <summary>
        /// A factory method to monitor a file.
        /// </summary>
        /// <param name="filename">the monitored file</param>
        /// <returns>a FileMonitor instance</returns>
        public static FileMonitor Create(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                throw new ArgumentNullException("filename", "Must provide a filename!");
            }

            return new FileMonitor(filename);
        }

        /// <summary>
        /// Construct a FileMonitor instance.
        /// </summary>
        /// <param name="filename"></param>
        /// <remarks>see also <see cref="Create(string)"/></remarks>
        private FileMonitor(string filename)
        {
            _filename = filename;
            if (File.Exists(_filename))
            {
				try
				{
					_contents = File.ReadAllBytes(_filename);
				}
				catch (System.IO.IOException ioe)
				{
					// do nothing
				}
            }

            _watcher = new FileSystemWatcher();
            _watcher.Path = Path.GetDirectoryName(filename);
            _watcher.Filter = Path.GetFileName(_filename);
            _watcher.IncludeSubdirectories = false;
            _watcher.EnableRaisingEvents = true;
            _watcher.Created += OnChangeHandler;
            _watcher.Changed += OnChangeHandler;
            _watcher.Renamed += OnRenameHandler;
        }


        /// <summary>
        /// Monitor a rename and raise an event if it matches.
        /// </summary>
        private void OnRenameHandler(object sender, RenamedEventArgs e)
        {
            if (string.Equals(e.FullPath, _filename, StringComparison.InvariantCultureIgnoreCase))
            {
                FireEvent();
            }
        }


        /// <summary>
        /// A generic handler; most recorded OnChange consumers are merely "re-read" triggers.
        /// </summary>
        private void OnChangeHandler(object sender, FileSystemEventArgs e)
        {
            FireEvent();
        }


        private void FireEvent(int retries = 3)
        {
            var lambda = OnChange;
            if (lambda == null)
            {
                return;
            }

			try
			{
				// Read the file contents:
				byte[] newContents;
				lock (FileLockProvider.GetFor(_filename))
				{
					newContents = File.ReadAllBytes(_filename);
				}

				if (IsSame(_contents, newContents))
				{
					return;
				}

				// Ignore empty contents:
				if (newContents.Length == 0)
				{
					// This makes the observers believe the file was deleted;
					// ignore.
					return;
				}


				// Publish the change:
				_contents = newContents;

				var changedEvent = new FileChangedEventArgs
				{
					Filename = _filename,
				};
				lambda(this, changedEvent);
			}
			catch (System.IO.IOException ioe)
			{
				Log.TraceError("Error during default.site file-change detection!", ioe);

				// File getting created can be a problem with network-files, closedown message due to the file not closed?
				if (retries <= 0)
				{
					Log.Trace("Aborting!");
					return;
				}

				var thread = new System.Threading.Thread(() =>
				{
					System.Threading.Thread.Sleep(50);

					Log.Trace("Retrying OnChange event!");
					FireEvent(--retries);

				});
				thread.Start();


			}
        }

	    public static bool IsSame(byte[] array1, byte[] array2)
	    {
		    if (array1 == null && array2 != null)
		    {
			    return false;
		    }
		    if (array1 != null && array2 == null)
		    {
			    return false;
		    }

		    return array1.SequenceEqual(array2);
	    }

        /// <summary>
        /// An event fired when the file has changed.
        /// </summary>
        public event FileChangedEventHandler OnChange;

        /// <summary>
        /// An implementation of IDisposable.
        /// </summary>
        public void Dispose()
        {
            _watcher.Dispose();
        }
    }

    /// <summary>
    /// Event arguments for a change notification (see <see cref="FileMonitor"/>).
    /// </summary>
    public class FileChangedEventArgs : EventArgs
    {
        public string Filename { get; set; }
    }
}
