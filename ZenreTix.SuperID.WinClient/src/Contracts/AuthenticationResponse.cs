/*
 * Result of one login attempt: success and cancellation flags, the user's claims, an error message
 * and the OAuth tokens.
 */
using ZenreTix.Online.Core.OAuth;
using System.Security.Claims;

namespace ZenreTix.SuperId.WinClient.Contracts
{
	public class AuthenticationResponse
	{
		public bool IsSuccessful { get; set; }
		public bool IsCancelled { get; set; }
		public Claim[] Claims { get; set; }
		public string ErrorMessage { get; set; }
		public OauthTokens Tokens { get; set; }
	}
}
