/*
 * Holds fixed build and product identity strings as compile-time constants.
 */
namespace ZenreTix {
    
        /// <summary>
        /// Because these are const, each value is copied into the code that uses it, so a change
        /// takes effect there only after that code is rebuilt.
        /// </summary>
        internal static class SoVersionGenInfo {
            public const string Product = "ZenreTix CRM Online";
            public const string Configuration = "ZenreTix CRM Online Environment";
            public const string Copyright = "Copyright © ZenreTix AS 1990 - 2026";
            public const string Company = "ZenreTix AS";
            public const string Trademark = "ZenreTix";
            public const string AssemblyVersion = "13.1.0.0";
            public const string FileVersion = "13.1.61.0";
            public const string SemanticVersion = "";
            public const string BranchName = "v13.1";
            public const string Revision = "61";
            public const string BuildLabel = "WebTools-2026.01.27-04";
            public const string MajorMinor = "13.1";
            public const string FriendlyName = "ZenreTix Webtools Win 13.1.61 refs/tags/v13.1";
        }
    }
