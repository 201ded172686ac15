using Aspose.Words;
using System.IO;
using System.Reflection;

namespace ZenreTix.MailLink.Outlook.Aspose
{
    public class AsponseInitializer
    {
        static AsponseInitializer()
        {
            License asponeLicense = new License();
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZenreTix.MailLink.Outlook.Aspose.Aspose.Words.NET.lic");
            // Set license must happen as early as possible, at least at static constructor time
            asponeLicense.SetLicense(stream);
        }

        public static void Initialize()
        {
        }
    }
}
