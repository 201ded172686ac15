using System;

namespace ZenreTix.SuperId.WinClient.Contracts
{
	public class AuthenticationRequirements
	{
		/// <summary>
		/// True if the login URL is an online login URL and federated login is required.
		/// </summary>
		public bool IsFederatedLoginRequired { get; set; }

		/// <summary>
		/// Points to the sign-in URL to use if FederatedLogin is required.
		/// </summary>
		public Uri SuperIdLoginUrl { get; set; }

		/// <summary>
		/// The Customer Context is the context identifier taken from the URL of the end customers site.
		/// </summary>
		public string CustomerContext { get; set; }

		public string AuthorizationEndpoint { get; set; }
		public string TokenEndpoint { get; set; }
		public string WellKnownEndpoint { get; set; }
	}
}
