/*
 * Reduces a URL to its application root and appends service paths to that root; ResolveServiceUrl
 * chains the two.
 */
using System;

namespace ZenreTix.MailLink.Core
{
    /// <summary>
    /// Utility class for recreating a proper application url based on the provided url. 
    /// Attemps to follow the rules from IUrlPolicyManager based on the *.maillink url builders. 
    /// </summary>
    public static class UrlHelper
    {
        /// <summary>
        /// Clears the query, cuts the path at the last occurrence of each known suffix in list
        /// order, ignoring case, and ensures a trailing slash. For example, the path
        /// /crm/Admin/Default.aspx loses admin/default.aspx and becomes /crm/. If UriBuilder
        /// rejects the input, the input is returned unchanged.
        /// </summary>
        public static string ResolveApplicationRoot(string providedUrl)
        {
            try
            {
                var uriBuilder = new UriBuilder(providedUrl);
                uriBuilder.Query = string.Empty;
                var path = uriBuilder.Path;

                // These are the supported suffixes of all the *.maillink urls. Should be contained in IUrlPolicyManager as well.
                var suffixesToRemove = new string[] { "security/login.aspx", "admin/default.aspx", "default.aspx", "services/maillinkservice.svc", "services/trayapp2.svc",
                                                      "remote/services81", "remote/services80", "remote/services75", "remote/services73", "remote/services72"};
                
                // Each suffix is tried against the already shortened path, and everything from a
                // match onward is dropped, not only a match at the end.
                foreach (var suffix in suffixesToRemove)
                {
                    var index = path.LastIndexOf(suffix, StringComparison.InvariantCultureIgnoreCase);
                    if (index != -1)
                        path = path.Substring(0, index);
                }

                uriBuilder.Path = path;
                var url = uriBuilder.ToString();

                if (!url.EndsWith("/"))
                    url += "/";

                return url;
            }
            catch (Exception)
            {
                return providedUrl;
            }
        }

        public static string Combine(string baseUrl, string suffix, bool allowUnrooted = false)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
                throw new ArgumentNullException(nameof(baseUrl));

            if (!allowUnrooted)
            {
                if (!new Uri(baseUrl).IsAbsoluteUri)
                {
                    throw new ArgumentException("Value is not an absolute-url.", nameof(baseUrl));
                }
            }

            if (string.IsNullOrWhiteSpace(suffix))
                return baseUrl;

            Uri suffixUri;

            if (Uri.TryCreate(suffix, UriKind.RelativeOrAbsolute, out suffixUri) && suffixUri.IsAbsoluteUri)
            {
                throw new ArgumentException("Value cannot be an absolute-url.", nameof(suffix));
            }

            if (baseUrl.Contains("?"))
            {
                throw new ArgumentOutOfRangeException(nameof(baseUrl), "Value cannot contain queries when combining with a sub-path");
            }

            var url = baseUrl;

            if (!url.EndsWith("/"))
                url += "/";

            if (suffix.StartsWith("/"))
                suffix = suffix.Substring(1);

            return url + suffix;
        }


        /// <summary>
        /// For example, a URL with the path /app/default.aspx and the suffix
        /// Services/MailLinkService.svc gives the path /app/Services/MailLinkService.svc.
        /// </summary>
        public static string ResolveServiceUrl(string providedUrl, string serviceSuffix)
        {
            var appRoot = ResolveApplicationRoot(providedUrl);

            return Combine(appRoot, serviceSuffix);
        }

    }
}
