/*
 * Hands out one COM Application object for the mail client, created lazily on the first read of
 * Application and released on Dispose. To create it, the code checks for a running Outlook process
 * and, if none is found, starts the executable registered for the Outlook.Application CLSID and
 * waits briefly for its main window. It then creates the object from that fixed CLSID. A
 * server-exec failure becomes an exception with a user-facing message, a rejected call gets one
 * retry after 300 ms, and any other creation error is rethrown wrapped.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.Mail.Utils.IO;
using System.Threading;

namespace ZenreTix.MailLink.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class OutlookProvider : IDisposable
    {
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("OutlookProvider");

        /// <summary>
        /// Guards only the lazy creation in the Application getter; Dispose does not take it.
        /// </summary>
        private readonly object _applicationLock = new object(); //for thread safety

        private Outlook.Application _application;
        private const int CO_E_SERVER_EXEC_FAILURE = unchecked((int)0x80080005);
        private const int RPC_E_CALL_REJECTED = unchecked((int)0x80010001);

        public Outlook.Application Application
        {
            get
            {
                lock (_applicationLock)
                {
                    // Holding the lock during creation makes a second thread wait instead of
                    // launching a second instance; a null result from a failed retry is stored
                    // too, so the next read tries again.
                    _application = _application ?? GetOutlookApplication();
                }

                return _application;
            }
        }

        /// <summary>
        /// The field is set to null after release, so a later read of Application creates a fresh
        /// object.
        /// </summary>
        public void Dispose()
        {
            if (_application != null)
            {
                ComSafeHelper.Release(_application);
                _application = null;
            }
        }

        private static Outlook.Application GetOutlookApplication()
        {
            using (Logblock.Invoke())
            {
                // Launch errors are only logged inside TryStartOutlook, so object creation is
                // still attempted when starting the process failed.
                if (!IsOutlookRunning())
                {
                    TryStartOutlook();
                }

                Log.Trace("Outlook should be running.");

                Outlook.Application app = null;

                try
                {
                    app =
                        (Outlook.Application)
                        Activator.CreateInstance(
                            Marshal.GetTypeFromCLSID(
                                new Guid("0006F03A-0000-0000-C000-000000000046")));
                    //CLSID for Outlook.Application type
                }
                catch (PlatformNotSupportedException)
                {
                    app = new Outlook.Application(); // no COM activation (Mono): the Outlook of this process
                }
                catch (Exception ex)
                {

                    Log.TraceError("Error creating Outlook application object.", ex);
                    // If we get "CO_E_SERVER_EXEC_FAILURE (0x80080005)" it may be because the Outlook instance is created by 
                    // a different user than the default user, or a mismatch between 32bit/64bit applications.
                    // A slightly better error than: {"Exception from HRESULT: 0x80080005 (CO_E_SERVER_EXEC_FAILURE)"}
                    if (ex is COMException && ((COMException)ex).ErrorCode == CO_E_SERVER_EXEC_FAILURE)
                    {
                        Log.TraceError("This is a known error when Outlook application and ZenreTix Mail Link is being invoked by different users.");
                        Log.TraceError(
                            "The only fix for this is making sure outlook and ZenreTix Mail Link is running in the same session, as the same user.");
                        Log.TraceError("Running in this configuration is unsupportable.");
                        throw new Exception(
                            "ZenreTix Mail Link was unable to connect to the Outlook process. Please restart Outlook if it is running.");
                    }

                    // Only RPC_E_CALL_REJECTED is retried, once, after 300 ms; if that retry
                    // throws as well, the method returns null instead of throwing.
                    if (ex is COMException && ((COMException)ex).ErrorCode == RPC_E_CALL_REJECTED)
                    {
                        Log.TraceError("This is a known error which happens sometimes when Outlook is opened via Inbox button in ZenreTix Web.");
                        System.Threading.Thread.Sleep(300);
                        try
                        {
                            app =
                                (Outlook.Application)
                                Activator.CreateInstance(
                                    Marshal.GetTypeFromCLSID(
                                        new Guid("0006F03A-0000-0000-C000-000000000046")));
                        }
                        catch
                        {
                            app = null;
                        }
                    }

                    else
                        throw new Exception("Error creating Outlook application object: \n" + ex.Message, ex);
                }

                return app;
            }
        }

        private static void TryStartOutlook()
        {
            try
            {
                var outlookPath = GetOutlookPath();

                if (outlookPath == null)
                    return;

                // The executable found in the registry is started with the /recycle switch; a null
                // path means nothing is started.
                using (var process = System.Diagnostics.Process.Start(outlookPath, "/recycle"))
                {
                    var t = DateTime.Now;
                    // Polls every 100 ms until the process exits or gets a main window, giving up
                    // after about 3.5 seconds; e.g. a window appearing at 1.2 s ends the loop after
                    // about 12 polls. Refresh is needed because Process caches MainWindowHandle.
                    while (!process.HasExited && process.MainWindowHandle == IntPtr.Zero)
                    {
                        System.Threading.Thread.Sleep(100);
                        process.Refresh();
                        if (DateTime.Now.AddMilliseconds(-3500) > t)
                        {
                            Log.Trace("** Stop waiting for Outlook application to finish loading");
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.TraceError("Error trying to start Outlook!", ex);
            }
        }

        public static String GetOutlookPath()
        {
            // Returns null for a blank registry value and for a path that does not exist on disk,
            // so callers only ever get an existing file or null.
            var path = GetOutlookPathFromRegistry();

            if (String.IsNullOrWhiteSpace(path))
                return null;
            
            if (!File.Exists(path))
                return null;
            
            return path;
        }


        private static String GetOutlookPathFromRegistry()
        {
            using (Logblock.Invoke("GetOutlookPath"))
            {
                string path = null;

                try
                {
                    var outlookCLSID = CLSIDHelper.ProgIdToCLSID("Outlook.Application");
                    
                    // Reads the default value of the LocalServer32 key in the process's own
                    // registry view; a missing key yields null, and the 64-bit view is tried next.
                    path = (String)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.ClassesRoot.Name + "\\CLSID\\" + outlookCLSID + "\\LocalServer32\\", "", 0);
            
                    if (!String.IsNullOrWhiteSpace(path))
                        return path;

                    // if null then try the 64bit registry
                    using (var _64bitView = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry64))
                    using (var subkey = _64bitView.OpenSubKey("CLSID\\" + outlookCLSID + "\\LocalServer32\\"))
                    {
                        if (subkey != null)
                        {
                            path = subkey.GetValue("").ToString();
                            subkey.Close();
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any registry error is only logged; the path read so far, possibly null, is
                    // still returned.
                    Log.TraceError("Error occured in GetOutlookPath: " + exc.Message);
                }
                
                return path;
            }
        }

        private static Boolean IsOutlookRunning()
        {
            using (Logblock.Invoke())
            {
                return Mail.Utils.Process.FindProcess("Outlook");
            }
        }
    }
}
