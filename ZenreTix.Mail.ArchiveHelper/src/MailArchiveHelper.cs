/*
 * Wraps one shared mail link client and exposes instance methods for authentication, associate
 * checks, mail body text, documents, task info and preferences. Constructing a helper sets the
 * mail link language from the Office language or a non-empty local override, then fetches the
 * client through the static MailLink property. That property creates the client on first use, tags
 * it as Outlook with a product and version read from the registry, and reinitializes its service
 * when the site configuration is newer than the last recorded setup. The client lives in static
 * fields, so every helper instance shares it.
 */
using Microsoft.Win32;
using ZenreTix.MailLink;
using ZenreTix.MailLink.Client;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Outlook;
using System;
using System.IO;

namespace ZenreTix.Mail
{
    public class MailArchiveHelper
    {
        /// <summary>
        /// Shared by all instances and created lazily by the MailLink getter.
        /// </summary>
        private static ZenreTix.MailLink.Client.MailLink _mailLink;

        /// <summary>
        /// Time of the last creation or service reinitialization done by the getter, compared
        /// against the site's LastConfigUpdate.
        /// </summary>
        private static DateTime _mailLinkUpdate;

        public MailArchiveHelper()
        {
            // Runs before the client is fetched, so on first construction the language is set
            // before the client is created.
            Initialize();
            _mailLink = MailLink;
        }

        private void Initialize()
        {
            string language = ResourceLanguageHelper.GetOfficeLanguageName();

            // Overriding. Note that this only applies to Mail Link, not the local resource language.
            language = GetLanguageOverride() ?? language;

            ResourceLanguageHelper.SetMailLinkLanguage(language);
        }

        private static string GetLanguageOverride()
        {
            string val = LocalPreferences.Instance.LanguageOverride;
            // An empty override counts as none, so the Office language is kept.
            return string.IsNullOrEmpty(val) ? null : val;
        }

        public bool Authenticate()
        {
            bool val = _mailLink.Authenticate();
            return val;
        }

        public bool IsAssociate(string eMailAddress)
        {
            bool val = _mailLink.IsAssociate(eMailAddress);
            return val;
        }

        public string GetSoMailBody(SubstitutionVariables variables)
        {
            Log.Trace("MailArchiveHelper.GetSoMailBody (params)");
            string val = _mailLink.GetSoMailBody(variables);
            return val;
        }

        public UserPreferences GetPreferences()
        {
            return _mailLink.Preferences;
        }

        public string GetWebClientUrl()
        {
            SiteInfo si = GetSiteInfo();
            // Yields an empty string when there is no site info or it has no service URL.
            string url = si?.ServiceUrl ?? string.Empty;
            return url;
        }

        public DocumentStream GetMergedDocument(int contactId, int personId, int documentId)
        {
            // Returns null when the client reports the merge failed.
            if (_mailLink.GetMergedDocument(contactId, personId, documentId, out byte[] data))
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    return new DocumentStream(stream);
                }
            }

            return null;
        }

        public DocumentStream GetDocumentStream(int documentId)
        {
            return _mailLink.GetDocumentStream(documentId);
        }

        public string GetMailTaskInfo(string id)
        {
            return _mailLink.GetTaskInfo(id);
        }

        public void DeleteMailTaskInfo(string id)
        {
            // Null or empty ids return without calling the client.
            if (string.IsNullOrEmpty(id))
                return;

            _mailLink.DeleteTaskInfo(id);
        }

        public static ZenreTix.MailLink.Client.MailLink MailLink
        {
            get
            {
                if (_mailLink == null)
                {
                    _mailLink = new ZenreTix.MailLink.Client.MailLink();
                    _mailLinkUpdate = DateTime.Now;

                    _mailLink.EmailClient = ZenreTix.MailLink.Client.EmailClient.Outlook;

                    EmailInfo info = GetEmailClientInfo();
                    if (info != null)
                    {
                        _mailLink.MailClient = info.Product;
                        _mailLink.MailClientVersion = info.Version;
                    }
                }

                // Checked on every get, not only at creation: a site config updated after the
                // stored time triggers one reinitialization, and resetting the timestamp stops it
                // repeating until the config changes again.
                SiteInfo si = _mailLink.Factory.Site;
                if (si != null && si.LastConfigUpdate > _mailLinkUpdate)
                {
                    _mailLink.ReinitializeService();
                    _mailLinkUpdate = DateTime.Now;
                }

                return _mailLink;
            }
        }

        public void Reinitialize()
        {
            // Does nothing if the client was never created, and leaves the timestamp unchanged, so
            // the getter may still reinitialize later.
            if (_mailLink != null)
            {
                _mailLink.ReinitializeService();
            }
        }

        public SiteInfo GetSiteInfo()
        {
            SiteInfo si = SiteInfo.Load();
            return si;
        }

        internal class EmailInfo
        {
            public string Product;
            public string Version;
        }

        private static MailArchiveHelper.EmailInfo GetEmailClientInfo()
        {
            // Reads the default value of the CurVer key, which is null if the key or value is
            // absent.
            string mailClient = Registry.GetValue("HKEY_CLASSES_ROOT\\Outlook.Application\\CurVer", "", null) as string;
            string bit = OutlookUtil.IsOutlook64Bit(0) ? "64" : "32";

            // With no registry value, the version becomes a placeholder.
            if (string.IsNullOrEmpty(mailClient))
                return new EmailInfo() { Version = " - ", Product = "Microsoft Outlook" };

            // A value ending in 15 on 64-bit Outlook becomes "2013 (64)", while a value ending in
            // 12 becomes "2007" without a bitness suffix. Any other value is passed through
            // unchanged as the version.
            if (mailClient.EndsWith("15"))
            {
                mailClient = "2013 (" + bit + ")";
            }
            else if (mailClient.EndsWith("14"))
            {
                mailClient = "2010 (" + bit + ")";
            }
            else if (mailClient.EndsWith("12"))
            {
                mailClient = "2007";
            }

            return new EmailInfo() { Product = "Microsoft Outlook", Version = mailClient };
        }
    }
}
