/*
 * Marks a failure to detect a client; it can wrap an inner SoException.
 */
namespace ZenreTix.MailLink.Exceptions
{
    public class ClientNotDetectedException : SoException
    {
        public ClientNotDetectedException(string message, SoException e) : base(message, e)
        { }

        public ClientNotDetectedException(string message) : base(message)
        { }
    }
}
