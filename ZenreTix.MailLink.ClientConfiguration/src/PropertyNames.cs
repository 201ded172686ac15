/*
 * Defines which configuration property names the tool accepts for get and for set, built from four
 * groups, and classifies names as client-type, URL-type or secret; every test ignores case.
 */
using System.Linq;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public static class PropertyNames
    {
        internal const string PreferredClient = "PreferredClient";
        internal const string SmUrl           = "SmUrl";
        internal const string CsUrl           = "CsUrl";
        internal const string SoUsername = "SoUsername";
        internal const string SoPassword = "SoPassword";
        internal const string SiteUrl = "SiteUrl";

        /// <summary>
        /// Static field initializers run in textual order before the static constructor, so these
        /// arrays are already filled when Get and Set are built.
        /// </summary>
        private static readonly string[] _clientProperties   = {PreferredClient};
        private static readonly string[] _urlProperties      = {SmUrl, CsUrl};
        private static readonly string[] _writeOnlyProperties = {SoUsername, SoPassword};
        private static readonly string[] _readOnlyProperties  = {SiteUrl};

        public static string[] Get { get; private set; }

        public static string[] Set { get; private set; }

        static PropertyNames()
        {
            Get = _clientProperties.Concat(_urlProperties).Concat(_readOnlyProperties).ToArray();
            Set = _clientProperties.Concat(_urlProperties).Concat(_writeOnlyProperties).ToArray();
        }

        /// <summary>
        /// A name is secret when it can be set but not read, which holds for SoUsername and
        /// SoPassword; unknown names and readable names give false.
        /// </summary>
        public static bool ValueIsSecret(string property)
        {
            var getUser = Get.Contains( property, System.StringComparer.InvariantCultureIgnoreCase );
            var setUser = Set.Contains( property, System.StringComparer.InvariantCultureIgnoreCase );

            return (!getUser && setUser);
        }

        public static bool IsClientType(string property)
        {
            return _clientProperties.Contains(property, System.StringComparer.InvariantCultureIgnoreCase);
        }

        public static bool IsUrlType(string property)
        {
            return _urlProperties.Contains(property, System.StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
