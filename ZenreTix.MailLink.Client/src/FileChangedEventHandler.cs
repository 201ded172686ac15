/*
 * Signature for handlers notified of a file change, with sender and details.
 */
namespace ZenreTix.MailLink.Client
{
    public delegate void FileChangedEventHandler(object sender, FileChangedEventArgs args);
}
