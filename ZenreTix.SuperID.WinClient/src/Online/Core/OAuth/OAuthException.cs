/*
 * An exception type that carries a message and, optionally, an inner cause; the OpenID Connect
 * client throws it when sign-in fails.
 */
using System;

namespace ZenreTix.Online.Core.OAuth
{
	public class OAuthException : Exception
	{
		public OAuthException(string message)
			: base(message)
		{
		}

		public OAuthException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
