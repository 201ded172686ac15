/*
 * Type-only stand-in for WPF's PresentationFramework. WPF does not run under Mono, which has no
 * PresentationFramework, so Mono can't load the client's classes that are typed over ZenreTix.MailLink.Controls's windows
 * (LocalPreferences' window settings) without these types. They have no behaviour: a window or
 * message box that the code opens still can't show, and fails there.
 */
namespace System.Windows
{
    public class Window
    {
    }

    // Mono compiles a whole method at once: a method that may show a message box (the look-up of a
    // sender, for a sender the CRM doesn't know) can't run at all without this member.
    public class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            throw new NotSupportedException("WPF does not run under Mono.");
        }
    }

    public enum MessageBoxResult
    {
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
    }
}
