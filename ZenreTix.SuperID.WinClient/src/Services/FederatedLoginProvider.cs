using System;
using System.Linq;
using System.Security;

using ZenreTix.Online.Core.OAuth;
using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.OAuth;
using ZenreTix.SuperId.WinClient.Util;

namespace ZenreTix.SuperId.WinClient.Services
{
	internal class FederatedLoginProvider : IFederatedLoginProvider
	{
		public AuthenticationResponse TryLogin(AuthenticationRequirements requirements, AuthenticationRequest request)
		{
			if (string.IsNullOrWhiteSpace(request.ApplicationId))
				throw new ArgumentException("Having an ApplicationID is required for authentication.", nameof(request));

			if (requirements == null || requirements.SuperIdLoginUrl == null)
				throw new ArgumentNullException("superIdLoginUrl");

			// ensure login on STA thread, but always on same thread.
			AuthenticationResponse result = new AuthenticationResponse();

			ThreadHelper.RunInSTAThread(() =>
			{
				result = LoginWithNativeBrowser(requirements, request);
			});

			return result;
		}

		private AuthenticationResponse LoginWithNativeBrowser(AuthenticationRequirements requirements, AuthenticationRequest request)
		{
			try
			{
				// lots of things hardcoded here, relies heavily on us setting up STS endpoints correctly
				var client = new NativeDesktopOpenIdClient(requirements.AuthorizationEndpoint, request.ApplicationId, request.ApplicationSecret, request.RedirectUri, string.Empty, ResponseMode.FormPost, ResponseType.Code);
				client.LoginHint = request.UserName;

				OpenIdConnectConfiguration.SetupClient(requirements.WellKnownEndpoint, client);

				// We still need to replace the common auth endpoint with the customerContext part of the partial url, as it is required for the STS to know what tenant the user is signing in to.

				if (!string.IsNullOrWhiteSpace(request.CustomerContext))
				{
					client.AuthorizationEndpointUrl = client.AuthorizationEndpointUrl.Replace("/common/", "/" + request.CustomerContext + "/");
					client.TokenEndpointUrl = client.TokenEndpointUrl.Replace("/common/", "/" + request.CustomerContext + "/");
				}

				client.Start(request.ApplicationTitle, request.CancellationToken);
				
				return new AuthenticationResponse
				{
					IsSuccessful = client.Tokens != null,
					Tokens = client.Tokens,
					Claims = client.IdToken.Claims.Select(c => new System.Security.Claims.Claim(c.Type, c.Value, c.Issuer)).ToArray()
				};
			}
			catch (Exception ex)
			{
				return new AuthenticationResponse
				{
					IsSuccessful = false,
					IsCancelled = request.CancellationToken?.IsCancellationRequested == true,
					ErrorMessage = ex.Message
				};
			}
		}
	}
}
