using System.Diagnostics;
using System.Reflection;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.MailLink2;

namespace ZenreTix.MailLink.Utility
{
    /// <summary>
    /// Tells the user that the server and this client do not match (the version response codes): a
    /// "different" version advises an update, an "unexpected" one requires it. The download button opens the
    /// response's Url; "do not remind me" keeps the notice from showing again for the same server version.
    /// </summary>
    public static class VersionInconsistencyHelper
    {
        public static void Handle(MailLinkResponse response)
        {
            var prefs = LocalPreferences.Instance;
            if (prefs.LastNotifiedServerUpdate == (response.Message ?? "") && prefs.LastNotifiedServerUpdateUrl == (response.Url ?? ""))
                return;

            bool serverSide = response.ResponseCode == MailLinkResponseCode.DifferentServerVersion || response.ResponseCode == MailLinkResponseCode.UnexpectedServerVersion;
            bool required = response.ResponseCode == MailLinkResponseCode.UnexpectedServerVersion || response.ResponseCode == MailLinkResponseCode.UnexpectedClientVersion;
            var vm = new MaillinkUpdateViewModel
            {
                YourVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion,
                ServerVersion = response.Message,
                UpdateIsOptional = !required,
                Paragraph1 = serverSide ? ResourceStrings.ML_UPDATE_SERVER_MAY_BE_INCOMPATIBLE : ResourceStrings.ML_UPDATE_NEW_VERSION_AVAILABLE,
                Paragraph2 = required ? ResourceStrings.ML_UPDATE_IS_REQUIRED_FOR_COMPATIBILITY : ResourceStrings.ML_UPDATE_IS_ADVISED_FOR_COMPATIBILITY
            };

            if (DialogHelper.ShowAsModalChild(new MaillinkUpdateWindow(vm), prefs.MailLinkUpdate) == true && !string.IsNullOrEmpty(response.Url))
                Process.Start(response.Url);

            if (vm.DoNotRemindMe)
            {
                prefs.LastNotifiedServerUpdate = response.Message ?? "";
                prefs.LastNotifiedServerUpdateUrl = response.Url ?? "";
                prefs.Save();
            }
        }
    }
}
