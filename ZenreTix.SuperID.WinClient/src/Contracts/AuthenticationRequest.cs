/*
 * Carries the inputs for one login attempt: application credentials and title, tenant context,
 * redirect URI, optional cancellation and a login-hint user name.
 */
using System;
using System.Threading;

namespace ZenreTix.SuperId.WinClient.Contracts
{
	public class AuthenticationRequest
	{
		public string ApplicationId { get; set; }
		public string ApplicationSecret { get; set; }
		public string ApplicationTitle { get; set; }
		public string CustomerContext { get; set; }
		public string RedirectUri { get; set; }
		public CancellationToken? CancellationToken { get; set; }
		public string UserName { get; set; }
	}
}
