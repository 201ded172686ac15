/*
 * Command-line entry point that handles each argument in order. somail: links go to
 * ProtocolHandler, and switches register, unregister or print usage. A debug switch echoes every
 * argument in a dialog at the end. A safe mail item is created in the static constructor and kept
 * in a static field, so it exists before Main runs and stays referenced for the life of the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using ZenreTix.MailLink.Outlook;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SydaLor
{
    public static class ProtocolHandlerImplementation
    {
        private static Redemption.ISafeMailItem mapiKeepAliveObject;
        static ProtocolHandlerImplementation()
        {
            mapiKeepAliveObject = SafeItem.GetMailItem();
        }

        #region MAIN
        public static void Main(string[] args)
        {
            // With a null or empty argument array, usage is printed instead.
            if ((null != args) && (args.Length > 0))
            {
                List<string> listHelpParam = new List<string>(new string[] { "-?", "/?", "-h", "/h", "-help", "/help" });
                List<string> listRegParam = new List<string>(new string[] { "-r", "/r", "-register", "/register" });
                List<string> listUnregParam = new List<string>(new string[] { "-u", "/u", "-unregister", "/unregister" });
                List<string> listDebugParam = new List<string>(new string[] { "-d", "/d" });

                string messageBoxText = string.Empty;
                bool debugSwitch = false;
                foreach (string param in args)
                {
                    // The scheme test lowercases the argument, so SOMAIL: also matches. The switch
                    // lists below compare exactly, so /R is not recognised.
                    if (param.ToLower().StartsWith("somail:"))
                    {
                        ProtocolHandler handler = new ProtocolHandler(param);
                        handler.Execute();
                    }
                    else if (listHelpParam.Contains(param))
                    {
                        OutputParameters();
                    }
                    else if (listRegParam.Contains(param))
                    {
                        RegistryHelper.RegisterProtocolHandler();
                    }
                    else if (listUnregParam.Contains(param))
                    {
                        RegistryHelper.UnRegisterProtocolHandler();
                    }
                    else if (listDebugParam.Contains(param))
                    {
                        debugSwitch = true;
                    }

                    // Every argument, recognised or not, is appended. The dialog is shown only
                    // after the loop, so -d may appear anywhere in the list.
                    messageBoxText += param + "\n";
                }

                if (debugSwitch)
                {
                    MessageBox.Show(messageBoxText, ResourceStrings.ML_PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            else
            {
                OutputParameters();
            }
        }

        /// <summary>
        /// Always reports success without doing any work.
        /// </summary>
        public static bool Init()
        {
            return true;
        }
        #endregion

        #region PRIVATE METHODS
        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);
        /// <summary>
        /// -1 asks AttachConsole for the console of the parent process.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;

        private static void OutputParameters()
        {
            // Attaching lets the usage text below appear in the console that launched the program;
            // the result of the call is not checked.
            try { AttachConsole(ATTACH_PARENT_PROCESS); } catch (EntryPointNotFoundException) { } // Mono: no AttachConsole; the console is the parent's already
            Console.WriteLine();
            Console.WriteLine("ZenreTix Mail Protocol Handler v" + Application.ProductVersion);
            Console.WriteLine("Copyright © ZenreTix AS 1990 - 2026");
            Console.WriteLine(String.Empty);
            Console.WriteLine("SydaLor.exe [somail://query] | [/?] | [/r] | [/u]");
            Console.WriteLine(String.Empty);
            Console.WriteLine("/r     Register the protocol handler");
            Console.WriteLine("/u     Unregister the protocol handler");
            Console.WriteLine("/?     Display command line parameters");
            Console.WriteLine(String.Empty);
        } // OutputParameters
        #endregion
    }
}
