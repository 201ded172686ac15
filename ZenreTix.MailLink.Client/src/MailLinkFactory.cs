/*
 * Builds the mail link service that a mail client talks to, choosing it from the saved site
 * settings. For a remote site, GetMailLinkService asks the tenant status provider whether the
 * service has been disconnected or its address has moved, and writes either change back with
 * Site.Save before choosing a service. The choice is made under a lock and wrapped in
 * FeatureConfigService. ShouldUpdate decides whether the tenant's reported endpoint differs from
 * the saved URL, and ResetSite reloads the settings from storage.
 */
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Core;
using ZenreTix.Mail;
using ZenreTix.Mail.Core;
using ZenreTix.MailLink.Utils;
using ZenreTix.MailLink.Exceptions;
using System;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using ZenreTix.SuperID.WinClient;
using ZenreTix.SuperID.WinClient.Services;
using ZenreTix.MailLink.Controls;

namespace ZenreTix.MailLink.Client
{
    public class MailLinkFactory
    {
        /// <summary>
        /// Loaded in the constructor and in ResetSite; when it is null, IsConfigured is false and
        /// GetMailLinkService shows the not-configured error.
        /// </summary>
        private SiteInfo _siteInfo;
        private readonly object _generatorLockObject = new object();
        /// <summary>
        /// Read and written only in the null-site branch of GetMailLinkService, where it is true
        /// just for the duration of ShowErrorDialog.
        /// </summary>
        private bool _inGetMailLinkService;

        public MailLinkFactory()
        {
            _siteInfo = SiteInfo.Load();
            _inGetMailLinkService = false;
        }

        public SiteInfo Site
        {
            get { return _siteInfo; }
            set {_siteInfo = value; }
        }

        public bool IsConfigured
        {
            get
            {
                if (_siteInfo == null)
                    return false;

                return _siteInfo.IsConfigured;
            }
        }

        /// <summary>
        /// Set within the assembly and passed to MailLinkRemote when a remote service is built; it
        /// stays null if never set.
        /// </summary>
        public string MailClientName { get; internal set; }

        public string MailClientVersion { get; internal set; }


        public IMailLinkService5 GetMailLinkService()
        {
            if (Site == null)
            {
                // We use the _inGetMailLinkService variable to guard against reentrancy
                // while the error dialog is shown.
                if (!_inGetMailLinkService)
                {
                    _inGetMailLinkService = true;
                    DialogHelper.ShowErrorDialog(ResourceStrings.ML_NOT_CONFIGURED, true);
                    _inGetMailLinkService = false;
                }

                // Site is checked again after the dialog: if it was assigned in the meantime, the
                // code falls through to the switch; otherwise a NullMailLinkService is returned
                // without taking the lock or wrapping it in FeatureConfigService.
                if(null == Site) return new NullMailLinkService();
            }

            // Allow only one instance to be inited at a time
            IMailLinkService5 service = null;
            lock (_generatorLockObject)
            {
                switch (Site.UseClient)
                {
                    case ClientType.Remote:
                        // Runs before the tenant status check, which, as the comment below says,
                        // may connect to Online Core.
                        HttpConnectionManager.ConfigureConnectionParameters();

                        TenantStatusProvider tsp = new TenantStatusProvider(_siteInfo.SiteUrl);
                        bool needsLinkingToClient = false;

                        if (tsp.IsOnlineUrl && tsp.TenantStatus != null) // this will connect to Online Core and fetch Tenant Status
                        {
                            // A disconnect order is saved by setting UseClient to None, so later
                            // calls take the default branch and get DeactivedMailLinkService
                            // without asking for tenant status again.
                            if (tsp.SiteAction == SiteAction.DisconnectService)
                            {
                                needsLinkingToClient = true;
                                Site.UseClient = ClientType.None;
                                Site.Save();
                            }
                            else if (ShouldUpdate(tsp.TenantStatus, Site))
                            {
                                // Stores the tenant's current address so that the MailLinkRemote
                                // built below, and later loads of the settings, use it.
                                Site.SiteUrl = tsp.SiteUrl;
                                Site.Save();
                            }
                        }

                        if (needsLinkingToClient)
                        {
                            service = new DeactivedMailLinkService();
                        }
                        else
                        {
                            service = new ProgressMailLinkService(
                            new MailLinkRemote(Site, MailClientVersion, MailClientName));
                        }
                        break;

                    case ClientType.Local:
                        service = new NullMailLinkService();
                        break;

                    default:
                        service = new DeactivedMailLinkService();
                        break;
                }

                // Every service chosen under the lock is wrapped here, including the deactivated
                // and null ones; the early null-site return is the only unwrapped path.
                return new FeatureConfigService(service);

            }
        }

        /// <summary>
        /// Returns true only when the endpoint is not blank and the comparer finds it different
        /// from the saved URL both as given and, if it has no trailing slash, with one appended.
        /// For example, an endpoint ending in /app against a saved URL ending in /app/ gives false
        /// when the comparer matches them once the slash is added.
        /// </summary>
        public static bool ShouldUpdate(ZenreTix.SuperID.WinClient.Contracts.OnlineTenantStatus ts, SiteInfo site)
        {
            if (String.IsNullOrWhiteSpace(ts.Endpoint))
                return false;

            FlexibleUrlComparer uriComaprer = new FlexibleUrlComparer();
            bool shouldNotUpdateSiteUrl = uriComaprer.Equals(ts.Endpoint, site.SiteUrl);
            if (shouldNotUpdateSiteUrl)
                return false;

            if (!ts.Endpoint.EndsWith("/"))
                shouldNotUpdateSiteUrl = uriComaprer.Equals(ts.Endpoint + "/", site.SiteUrl);
            return !shouldNotUpdateSiteUrl;
        }

        /// <summary>
        /// Discards any Site assigned through the setter and reloads it from storage; IsConfigured
        /// and the next GetMailLinkService call use the reloaded value.
        /// </summary>
        public void ResetSite()
        {
            _siteInfo = SiteInfo.Load();
        }
    }
}
