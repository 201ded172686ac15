/*
 * Looks up a running process by name and keeps only one that runs in the same Windows session as
 * the current process, optionally requiring a main window. Any exception makes the lookup return
 * null, which FindProcess reports as false.
 */
namespace ZenreTix.Mail.Utils
{
    public class Process
    {
        /// <summary>
        /// Find process by name, only accepts processes running in the same session (logged in user).
        /// </summary>
        /// <param name="name">Filename of the process, without .exe</param>
        /// <returns></returns>
        public static bool FindProcess(string name)
        {
            using (var process = GetProcessObject(name, false))
            {
                return process != null;
            }
        }

        /// <summary>
        /// Gets the Process object for processes with the matching name and with matching session number, as this MailLink instance
        /// </summary>
        /// <param name="name">Filename of the process, without .exe</param>
        /// <param name="requireWindowHandle">If true, only return process with a valid handle to a window, such as Outlook process for a specific Explorer instnace.</param>
        /// <returns></returns>
        public static System.Diagnostics.Process GetProcessObject(string name, bool requireWindowHandle)
        {
            try
            {
                System.Diagnostics.Process processResult = null;

                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(name);

                // Get the current session ID
                System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

                if (processes != null && processes.Length > 0 && currentProcess != null)
                {
                    foreach (System.Diagnostics.Process process in processes)
                    {
                        // Session matching skips copies of the process run by other users logged
                        // on to the same machine.
                        if (process.SessionId == currentProcess.SessionId)
                        {
                            // If we care for a window handle, check that first.
                            if (requireWindowHandle && 
                                process.MainWindowHandle == System.IntPtr.Zero)
                                continue;

                            // A process without a main window has a MainWindowHandle of zero and
                            // is skipped when a window is required. Otherwise the first
                            // same-session match, in the order GetProcessesByName returns, wins.
                            // The caller owns the returned Process object.
                            processResult = process;
                            break;
                        }
                    }
                }

                currentProcess.Dispose();
                if (processes != null)
                    foreach (System.Diagnostics.Process other in processes)
                        if (other != processResult)
                            other.Dispose();
                return processResult;

            }
            catch { } //SWALLOW
            // Reached after any exception, for example when another process's details cannot be
            // read.
            return null;
        }
    }

}
