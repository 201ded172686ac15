/*
 * Holds the values of one Outlook add-in registration key; RegistrySerializer writes each
 * [RegistryValue] property under its own name, ints as DWORD and strings as string values.
 */
using System.IO;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class OutlookAddin
    {
        private readonly string _installationPath;

        public OutlookAddin(string installationPath)
        {
            _installationPath = installationPath;
        }

        [RegistryValue]
        public int CommandLineSafe => 1;

        [RegistryValue]
        public string Description =>
            @"A link between Outlook and ZenreTix for storing mails and attachments";

        [RegistryValue]
        public string FriendlyName => @"ZenreTix Ribbon";

        [RegistryValue]
        public int LoadBehavior => 3;

        [RegistryValue]
        public int Warmup => 1;

        /// <summary>
        /// With installation path C:\App this yields
        /// "C:\App\ZenreTixRibbon-Outlook.vsto|vstolocal".
        /// </summary>
        [RegistryValue]
        public string Manifest => Path.Combine(_installationPath, "ZenreTixRibbon-Outlook.vsto") + "|vstolocal";
    }
}
