/*
 * Resolves a ProgID to its class identifier through ole32's CLSIDFromProgID and returns it as an
 * upper-case braced string, the form used in registry key names under CLSID.
 */
using System;
using System.Runtime.InteropServices;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils.IO;

namespace ZenreTix.MailLink.Outlook
{
    internal class CLSIDHelper
    {
        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator("CLSIDHelper");

        [DllImport("ole32.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int CLSIDFromProgID([MarshalAs(UnmanagedType.LPWStr)] string TSzProgID, out Guid ProgIdGUID);

        /// <summary>
        /// Find the CLSID (Class identifier) of ProgId
        /// </summary>
        /// <param name="ProgID">Name of the ProgId in the Registry</param>
        /// <returns>The Class Identifier as string</returns>
        public static String ProgIdToCLSID(string ProgID)
        {
            using (Logblock.Invoke())
            {
                string CS_Id = null;

                try
                {
                    Guid ProgIdGUID;
                    ProgIdGUID = new Guid();
                    Marshal.ThrowExceptionForHR(CLSIDFromProgID(ProgID, out ProgIdGUID));
                    // Format "B" gives braces and hyphens, e.g.
                    // {0006F03A-0000-0000-C000-000000000046}, and ToUpper makes the hex digits
                    // upper case.
                    CS_Id = ProgIdGUID.ToString("B").ToUpper();
                }
                catch (Exception exc)
                {
                    Log.TraceError("Error occured in ProgIdToCLSID: " + exc.Message);
                }
                // Null only when an exception was thrown; a failing HRESULT from the native call is
                // raised as an exception.
                return CS_Id;
            }
        }
    }
}
