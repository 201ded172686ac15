/*
 * Declares a disposable factory that creates a mail link service for a SiteInfo and raises restart
 * and authentication events.
 */
using System;

namespace ZenreTix.MailLink
{
    public interface IExternalServiceFactory : IDisposable
    {
        Core.IMailLinkService CreateMailLinkService(Client.Authentication.SiteInfo site, bool noBackground);

        event RequireRestartServiceHandler RequireRestart;
        event EventHandler OnAuthenticationFailed;
        event MailLinkAuthenticationHandler OnAuthenticate;
    }
}
