/*
 * Type-only stand-in for WPF's PresentationFramework. WPF does not run under Mono, which has no
 * PresentationFramework, so Mono can't load the client's classes that are typed over 001's windows
 * (LocalPreferences' window settings) without these types. They have no members and no behaviour:
 * a window that the code opens still can't show, and fails there.
 */
namespace System.Windows
{
    public class Window
    {
    }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
    }
}

namespace System.Windows
{
    // Declared because Mono compiles a whole method at once: a method that may show a message box
    // (the look-up of a sender, when the sender is unknown) can't run without it. It shows none.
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
