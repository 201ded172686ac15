/*
 * Forces a full garbage collection and waits for pending finalizers, but only while
 * EnableGarbageFinalizers is on and the caller is managed thread 1 running in an STA apartment;
 * every other caller returns at once without collecting. The collection runs inside LockGC, a
 * process-wide Monitor lock that other code can also hold to keep a forced collection from
 * overlapping its own work.
 */
using System;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.Mail.Utils.IO;

namespace ZenreTix.MailLink.Outlook
{
    public static class GarbageHelper
    {
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("GarbageHelper");

        #region Global Lock Object
        private static readonly object _globalGcLock = new object();
        /// <summary>
        /// Managed thread id that ForceGC requires; calls from any other thread are skipped
        /// silently.
        /// </summary>
        const int OnlyThreadAllowedToGC = 1;

        public static Boolean EnableGarbageFinalizers { get; set; }

        private static object GlobalLockObject
        {
            get { return _globalGcLock; }
        }
        #endregion

        public static void ForceGC()
        {
            if (EnableGarbageFinalizers)
            {
                if (System.Threading.Thread.CurrentThread.ManagedThreadId == OnlyThreadAllowedToGC
                    && System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
                {
                    using (Logblock.Invoke("WaitForPendingFinalizers"))
                    using (LockGC())
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
        }

        /// <summary>
        /// The returned object must be disposed on the thread that created it, because Monitor.Exit
        /// only works for the owning thread; the same thread may nest these locks.
        /// </summary>
        public static IDisposable LockGC()
        {
            return new GarbageLocker(GlobalLockObject);
        }

        private class GarbageLocker : IDisposable
        {
            private readonly object _lockObject;

            public GarbageLocker(object lockObject)
            {
                _lockObject = lockObject;

                // Entered in the constructor so a using block holds the lock for its whole body
                // and releases it in Dispose.
                System.Threading.Monitor.Enter(_lockObject);
            }

            public void Dispose()
            {
                System.Threading.Monitor.Exit(_lockObject);
            }
        }
    }
}
