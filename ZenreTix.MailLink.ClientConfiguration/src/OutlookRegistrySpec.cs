/*
 * Describes the per-user registration: under HKEY_CURRENT_USER's Outlook Addins key, an
 * OutlookAddin is serialized as the ZenreTixRibbon-Outlook subkey, which DeleteObject removes
 * entirely.
 */
using Microsoft.Win32;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class OutlookRegistrySpec : IRegistrySpec
    {
        public RegistryKey RootKey { get; set; }

        public string ParentKeyName { get; set; }

        [RegistryKey(Name = "ZenreTixRibbon-Outlook", Delete = true)]
        public OutlookAddin ZenreTixRibbonOutlook { get; private set; }

        public OutlookRegistrySpec(string installationPath)
        {
            ZenreTixRibbonOutlook = new OutlookAddin(installationPath);
            RootKey = Registry.CurrentUser;
            ParentKeyName = @"Software\Microsoft\Office\Outlook\Addins";
        }
    }
}
