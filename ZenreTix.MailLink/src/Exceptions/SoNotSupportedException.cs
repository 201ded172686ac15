/*
 * Signals an unsupported operation with a fixed message, optionally wrapping the cause.
 */
using System;

namespace ZenreTix.MailLink.Exceptions
{
    public class SoNotSupportedException : SoException
    {
        public SoNotSupportedException() : base("Operation is not supported")
        { }

        public SoNotSupportedException(Exception ex) : base("Operation is not supported", ex)
        { }
    }
}
