using System;
using System.Security;

namespace ZenreTix.SuperId.WinClient.Contracts
{
	/// <summary>
	/// Exception thrown if we were unable to validate the
	/// claims from the end user.
	/// </summary>
	public class ClaimsValidationException : SecurityException
	{
	}
}
