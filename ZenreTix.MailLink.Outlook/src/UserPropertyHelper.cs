/*
 * Reads and writes the text user properties of a mail through its Safe item; a null value
 * removes the property. A write is saved with the mail.
 */
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace ZenreTix.MailLink.Outlook
{
    public static class UserPropertyHelper
    {
        public static string GetFor(ISafeMailItem safeItem, string name)
        {
            var property = ((MailItem)safeItem.Item).UserProperties.Find(name);
            return property == null || property.Value == null ? null : property.Value.ToString();
        }

        public static void SetFor(ISafeMailItem safeItem, string name, string value)
        {
            var mailItem = (MailItem)safeItem.Item;
            var property = mailItem.UserProperties.Find(name);
            if (value == null)
            {
                if (property == null)
                    return;
                property.Delete();
            }
            else
            {
                property = property ?? mailItem.UserProperties.Add(name, OlUserPropertyType.olText);
                property.Value = value;
            }
            mailItem.Save();
        }
    }
}
