/*
 * Lists the accepted PreferredClient values; Program checks a set value against them, ignoring
 * case, before ConfigDataResolver parses it.
 */
namespace ZenreTix.MailLink.ClientConfiguration
{
    internal static class PropertyValues
    {
        public static string[] ClientTypes { get; private set; }

        static PropertyValues()
        {
            ClientTypes = new[]
            {
                "SM_Windows",
                "SM_Web",
                "CS_Web",
                "None"
            };
        }
    }
}
