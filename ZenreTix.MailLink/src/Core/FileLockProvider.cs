using System;
using System.Collections.Generic;

namespace ZenreTix.MailLink.Core
{
    /// <summary>
    /// Provides locks for files on the local file system based on the file name. 
    /// </summary>
    /// <remarks>
    /// Used to prevent several threads from trying to read/write to the same file at the same time.
    /// </remarks>
    public static class FileLockProvider
    {
        /// <summary>
        /// Provides unique instances of locking objects based on the file name. 
        /// </summary>
        /// <param name="fileName">The file name that should have a lock.</param>
        /// <returns> Returns different instances of locking objects.</returns>
        /// <remarks>
        /// This object will be identical for all references to the exact same file name (on lowercase).
        /// </remarks>
        public static object GetFor(string fileName)
        {
            lock (_lockProviderLock)
            {
                string name = new System.IO.FileInfo(fileName).FullName.ToLowerInvariant();
                if (!_locks.ContainsKey(name))
                {
                    _locks[name] = new object();
                }
                return _locks[name];
            }
        }

        private static readonly object _lockProviderLock = new object();
        private static readonly Dictionary<string, object> _locks = new Dictionary<string, object>();
    }
}
