/*
 * Reads and writes SiteInfo configuration properties chosen by a case-insensitive name, going from
 * the name to a lambda, to the PropertyInfo it accesses through ExpressionHelper, to a reflective
 * getter or setter call. Before a write the text is converted: "--" means null, the client-type
 * property is parsed into the ClientType enum, and URL-type properties must be absolute URIs. A
 * secret property also clears the stored Ticket before SiteInfo.Save is called.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using ZenreTix.MailLink.Client.Authentication;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public static class ConfigDataResolver
    {
        public static string GetPropertyValueFor(SiteInfo siteInfo, string propertyName)
        {
            // A null value becomes "" and any blank result is replaced by "<empty>", so this
            // method never returns a blank string.
            var result = GetPropertyInfo(propertyName).GetGetMethod().Invoke(siteInfo, new object[0])?.ToString() ?? "";
            if (string.IsNullOrWhiteSpace(result))
                result = "<empty>";
            return result;
        }

        public static void SetPropertyValueFor(SiteInfo siteInfo, string propertyName, string propertyValue, out object actualValue)
        {
            if (propertyValue == "--")
                propertyValue = null;
            
            if ( PropertyNames.IsClientType(propertyName) )
            {
                if (propertyValue == null)
                {
                    actualValue = ClientType.None;
                }
                else
                {
                    // Parsing ignores case, so "sm_web" works if ClientType has a matching member;
                    // an unknown name makes Enum.Parse throw, which ProcessSet reports.
                    var clientValue = (ClientType)System.Enum.Parse(typeof(ClientType), propertyValue, true);
                    actualValue = clientValue;
                }
            }
            else
            {
                actualValue = propertyValue;
            }

            // A blank or reset value skips the URI check, so "--" clears a URL property, while
            // "example.com" without a scheme is rejected.
            if (PropertyNames.IsUrlType(propertyName)
                && !string.IsNullOrWhiteSpace(propertyValue)
                && !Uri.TryCreate(propertyValue, UriKind.Absolute, out _) )
            {
                throw new ArgumentException(
                    "Provided value can not be used to set URL-type property. Are you missing a http:// prefix?");
            }

            // Secret properties (the write-only SoUsername and SoPassword) reset Ticket first, and
            // the same Save below persists both changes.
            if (PropertyNames.ValueIsSecret(propertyName))
                siteInfo.Ticket = string.Empty;

            GetPropertyInfo(propertyName).GetSetMethod().Invoke(siteInfo, new object[] { actualValue });
            siteInfo.Save();
        }

        private static PropertyInfo GetPropertyInfo(string propertyName)
        {
            return ExpressionHelper.GetPropertyInfo(GetPropertyExpression(propertyName));
        }

        private static Expression<Func<SiteInfo, object>> GetPropertyExpression(string propertyName)
        {
            // The map is rebuilt on each call; a value-type property in these object-returning
            // lambdas is wrapped in a Convert node, which ExpressionHelper strips. SiteUrl and the
            // secret names all resolve here, so Program's name lists decide which operation may
            // use them.
            var propertyExpressions =
                new System.Collections.Generic.Dictionary<string, Expression<Func<SiteInfo, object>>>(System.StringComparer.InvariantCultureIgnoreCase)
                {
                    {PropertyNames.PreferredClient, i => i.UseClient},
                    {PropertyNames.SmUrl, i => i.ServiceUrl},
                    {PropertyNames.CsUrl, i => i.CsURL},

                    {PropertyNames.SoUsername, i => i.SoUsername},
                    {PropertyNames.SoPassword, i => i.SoPassword},
                    {PropertyNames.SiteUrl, i => i.SiteUrl},
                };
            if (!propertyExpressions.ContainsKey(propertyName))
            {
                throw new ArgumentException("Invalid name for configuration-property specified.");
            }
            return propertyExpressions[propertyName];
        }
    }
}
