/*
 * Event arguments carrying a SiteInfo and an IMailLinkService as settable properties.
 */
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Core;
using System;

namespace ZenreTix.MailLink
{
   public class MailLinkAuthenticationEventArgs : EventArgs
   {
      public SiteInfo Site { get; set; }
      public IMailLinkService Service { get; set; }
   }
}
