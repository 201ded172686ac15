/*
 * Starts the 32-bit protocol handler after copying the COM-release preference into ComSafeHelper.
 * An Outlook request, when Outlook is found to be 64-bit or forced to it by the override, is
 * relaunched as the sibling x64 executable with the same arguments. Anything else runs in this
 * process, but only if Init returns true. Exceptions from either path go to ErrorHandler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Outlook;
using ZenreTix.Mail.Utils;
using SydaLor;
using Process = System.Diagnostics.Process;

namespace ZenreTix.Mail.ProtocolHandlerX86
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // set the mail compsafehelper flag
                ComSafeHelper.DisableComReleaseForTaskProcesses = LocalPreferences.Instance.DisableComReleaseForTaskProcesses;

                int outlookBitnessOverride = LocalPreferences.Instance.OutlookBitnessOverride;
                // With no arguments, an empty string goes to IsOutlookRequest instead of indexing
                // past the array.
                if (SydaLor.ProtocolHandler.IsOutlookRequest(args.Length >= 1 ? args[0] : string.Empty)
                    && OutlookUtil.IsOutlook64Bit(outlookBitnessOverride))
                {
                    Log.Trace("Executing 64bit");
                    Run64Bit(args);
                }
                else
                {
                    if (ProtocolHandlerImplementation.Init())
                    {
                        ProtocolHandlerImplementation.Main(args);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Handle(ex);
            }
        }

        private static void Run64Bit(string[] args)
        {
            string parameters = string.Join(" ", Array.ConvertAll(args, QuoteArgument));

            string exeName = Process.GetCurrentProcess().MainModule.FileName;
            // Visual studio debugger may run the main process using vshost.exe, 
            // thus the resulting process is expcted to be called as 64bit variant
            if (exeName.Contains("vshost.exe"))
            {
                exeName = exeName.Replace(".vshost.exe", "x64.vshost.exe");
            }
            else
            {
                // For C:\app\Handler.exe this gives C:\app\Handlerx64.exe; the new process is
                // started and not waited for.
                exeName = Path.Combine(Path.GetDirectoryName(exeName), Path.GetFileNameWithoutExtension(exeName) + "x64.exe");
            }
            Process.Start(exeName, parameters);
        }

        private static string QuoteArgument(string arg)
        {
            // Arguments with no space, tab or quote pass unchanged; an empty argument falls
            // through and becomes a quoted empty pair, so it is not lost.
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return arg;
            }
            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Backslashes stay literal unless a quote follows; then they are doubled and one
                // more escapes the quote, so a\"b becomes "a\\\"b".
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled so the closing quote stays a delimiter: C:\my dir\
            // becomes "C:\my dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
