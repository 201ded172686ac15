/*
 * Defines the client's specific exception types, all derived from SoException. Most only fix or
 * pass through a message and an optional inner exception. A few carry context for catch sites: the
 * server response, a return code, or the site whose server was unavailable or whose login was
 * cancelled. Several types are internal and can only be thrown and caught inside this assembly.
 */
using System;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.MailLink2;

namespace ZenreTix.MailLink.Exceptions
{
    public class SoDocumentErrorException : SoException
    {
        public SoDocumentErrorException(string message)
        : base(message)
        { }
    }


    public class SoServerErrorException : SoException
    {
        /// <summary>
        /// Kept so that handlers can inspect the full server response.
        /// </summary>
        public MailLinkResponse Response { get; private set; }

        /// <summary>
        /// The response's Message becomes the exception message, so response must not be null.
        /// </summary>
        public SoServerErrorException(MailLinkResponse response)
            : base(response.Message)
        {
            Response = response;
        }
    }


    public class SoUriException : SoException
    {
        public SoUriException(string message)
        : base(message)
        { }
    }


    public class SoCSServicesException : SoException
    {
        /// <summary>
        /// Empty when another exception is wrapped; otherwise set from the caller's return code.
        /// </summary>
        public string RetCode { get; set; }

        public SoCSServicesException(string message, Exception e)
            : base(message, e)
        {
            RetCode = string.Empty;
        }

        public SoCSServicesException(string message, string retCode)
            : base(message)
        {
            RetCode = retCode;
        }
    }


    internal class SoNotConfiguredException : SoException
    {
        public SoNotConfiguredException()
            : base("Not configured")
        {
        }
    }


    internal class SoAuthFailedException : SoException
    {
        public SoAuthFailedException()
            : base("Auth failed - final error")
        {
        }
    }


    public class SoIllegalOperationException : SoException
    {
        public SoIllegalOperationException(string message)
        : base(message)
        { }


        public SoIllegalOperationException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }


    public class SoServerUnavailableException : SoException
    {
        public SiteInfo Site { get; private set; }


        /// <summary>
        /// The message is copied from the wrapped exception, so ex must not be null. Site is
        /// optional and stays null when omitted.
        /// </summary>
        public SoServerUnavailableException(Exception ex, SiteInfo site = null)
            : base(ex.Message, ex)
        {
            Site = site;
        }
    }

    internal class SoServerDeactivatedException : SoException
    {
        public SoServerDeactivatedException() : base("Unable to process request: ZenreTix MailLink configured against deleted website.")
        { }
    }

    public class SoLoginCancelException : SoException
    {
        public SiteInfo Site { get; private set; }


        /// <summary>
        /// Site must not be null, since its Name is read to build the message.
        /// </summary>
        public SoLoginCancelException(SiteInfo site)
        : base("Login Canceled: " + site.Name)
        {
            Site = site;
        }

        /// <summary>
        /// Wraps another cancel exception, keeping its Site and nesting it as the inner exception.
        /// </summary>
        public SoLoginCancelException(SoLoginCancelException ex)
        : base("Login Canceled: " + ex.Site.Name, ex)
        {
            Site = ex.Site;
        }
    }

    public class SoApplicationExitException : SoException
    {
        public SoApplicationExitException() : base("Application exit")
        { }

        public SoApplicationExitException(Exception ex) : base("Application exit", ex)
        { }
    }


    internal class SoCSNotConfiguredException : SoException
    {
        public SoCSNotConfiguredException(string message, Exception e)
            : base(message, e)
        {
        }
    }


    internal class SoTimeOutException : SoException
    {
        public SoTimeOutException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
