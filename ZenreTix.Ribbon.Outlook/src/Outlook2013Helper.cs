/*
 * Decides once per process whether Outlook supports inline responses, by reading the major number
 * from Application.Version and caching whether it is 15 or more. An explorer's
 * ActiveInlineResponse is read only when that holds.
 */
namespace ZenreTix.Ribbon.Outlook
{
    public static class Outlook2013Helper
    {
        private static bool? _supportsInLine = null;

        private static int GetOutlookVersion(Microsoft.Office.Interop.Outlook.Application application)
        {
            var version = application.Version;
            if (!string.IsNullOrEmpty(version))
            {
                // Splitting into at most two parts keeps the text before the first dot, so a
                // version starting "15." yields 15; empty or non-numeric text yields -1.
                var bits = version.Split(new[] { '.' }, 2);
                if (bits.Length >= 1)
                {
                    if (int.TryParse(bits[0], out int result))
                    {
                        return result;
                    }
                }
            }

            return -1;
        }

        public static bool SupportsInLine(Microsoft.Office.Interop.Outlook.Application application)
        {
            // The first application passed fixes the cached answer, and later calls ignore their
            // argument.
            if (!_supportsInLine.HasValue)
                _supportsInLine = GetOutlookVersion(application) >= 15;

            return _supportsInLine.Value;
        }

        public static object GetActiveInlineResponse(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            object action = null;

            if (SupportsInLine(explorer.Application))
            {
                try
                {
                    // Any exception from the property is swallowed, leaving null.
                    action = explorer.ActiveInlineResponse;
                }
                catch (System.Exception) { }
            }

            return action;
        }
    }
}
