/*
 * Holds shared constants; Namespace is an alias of WebServiceNamespace, the XML namespace the
 * contracts use.
 */
namespace ZenreTix.MailLink
{
   public class Constants
   {
      public const string FederationIdentityProviderPassword = "pass";

      public const string WebServiceNamespace = "http://www.zenretix.net/ws/crm/MailLink/0/";

      public const string Namespace = WebServiceNamespace;
   }
}
