namespace ZenreTix.MailLink.Core
{
    public static class StringExtensions
    {
        /// <summary>
        /// Trim that lets null through: null gives null.
        /// </summary>
        public static string SafeTrim(this string value)
        {
            return value == null ? null : value.Trim();
        }
    }
}
