/*
 * Holds the most recently activated explorer. Under a lock it releases the COM reference to the
 * previous one before storing the new one, then forces a garbage collection outside the lock.
 */
using ZenreTix.Mail.Utils;

namespace ZenreTix.Ribbon.Outlook
{
    public class ExplorerTracker
    {
        private readonly object _lock = new object();

        public Microsoft.Office.Interop.Outlook.Explorer LastActiveExplorer { get; private set; }

        public void SetActive(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            lock (_lock)
            {
                if (LastActiveExplorer != null)
                {
                    ComSafeHelper.Release(LastActiveExplorer);
                    LastActiveExplorer = null;
                }

                LastActiveExplorer = explorer;
            }

            System.GC.Collect();
        }
    }
}
