/*
 * Names the mail client in use, with None as the zero default.
 */
namespace ZenreTix.MailLink.Client
{
    public enum EmailClient
    {
        None = 0,
        Outlook,
        Notes
    }
}
