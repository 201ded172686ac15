/*
 * Describes the ZenreTixRibbons key: a Count value plus the add-in key nested under the Create
 * prefix.
 */
namespace ZenreTix.MailLink.ClientConfiguration
{
    public class OutlookPropagation
    {
        [RegistryValue]
        public int Count { get; set; }

        [RegistryKey(Prefix = @"Create\Software\Microsoft\Office\Outlook\Addins",
            Name = "ZenreTixRibbon-Outlook",
            Delete = true)]
        public OutlookAddin ZenreTixRibbonOutlook { get; set; }
    }
}
