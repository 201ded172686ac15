/*
 * Base exception that carries an optional FriendlyText alongside the message. FriendlyText can be
 * set by the three-argument constructor or later through its setter. The constructor that takes an
 * array of exceptions stores them in a private field.
 */
using System;

namespace ZenreTix.MailLink.Exceptions
{
    public class SoException : ApplicationException
    {
        private string _friendlyText;
        private Exception[] _cleanupExceptions;

        public SoException(string message) : base(message)
        { }

        public SoException(string message, Exception innerException) : base(message, innerException)
        { }

        public SoException(string message, Exception innerException, string friendlyText) : base(message, innerException)
        {
            _friendlyText = friendlyText;
        }

        public SoException(string message, Exception innerException, Exception[] cleanupExceptions) : base(message, innerException)
        {
            _cleanupExceptions = cleanupExceptions;
        }

        public string FriendlyText
        {
            get { return _friendlyText; }
            set { _friendlyText = value; }
        }


    }
}
