/*
 * Reports failed authentication; the message defaults to "Authentication failed".
 */
using System;

namespace ZenreTix.MailLink.Exceptions
{
    public class MLAuthenticationFailedException : Exception
    {
        public MLAuthenticationFailedException(string message) : base(message)
        { }

        public MLAuthenticationFailedException() :base("Authentication failed")
        { }
    }
}
