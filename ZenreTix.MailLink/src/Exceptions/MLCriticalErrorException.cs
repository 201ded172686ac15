/*
 * Marks a critical error, optionally wrapping the exception that caused it.
 */
using System;

namespace ZenreTix.MailLink.Exceptions
{
    public class MLCriticalErrorException : ApplicationException
    {
        public MLCriticalErrorException(string message, Exception e) : base(message, e)
        { }

        public MLCriticalErrorException(string message) : base(message)
        { }
    }
}
