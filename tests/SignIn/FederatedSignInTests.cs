/*
 * Runs the federated sign-in of ZenreTix.SuperId.WinClient against the sign-in service held by
 * SignInFixture, which every test in the "SignIn" collection shares. Most tests sign in through a
 * LoginHelper built on StandInLoginService, whose requirements come from that service's discovery
 * document. The others check a token refresh, a code exchange with a wrong verifier, and the
 * requirements read for an online site, a local site and a null site.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Xunit;
using ZenreTix.Online.Core.OAuth;
using ZenreTix.SuperID.WinClient;
using ZenreTix.SuperID.WinClient.Contracts;
using ZenreTix.SuperID.WinClient.Util;
using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.OAuth;
using ZenreTix.SuperId.WinClient.Services;
using LoginHelper = ZenreTix.SuperId.WinClient.LoginHelper;

namespace ZenreTix.Tests.SignIn
{
	[Collection("SignIn")]
	public class FederatedSignInTests
	{
		private const string ApplicationId = "mail-link";
		private const string RedirectUri = "http://127.0.0.1:12345/desktop-callback";
		private static readonly Uri SiteUrl = new Uri("https://online.zenretix.com/Cust12345/");

		private readonly SignInFixture _fixture;
		private readonly LoginHelper _loginHelper;

		public FederatedSignInTests(SignInFixture fixture)
		{
			_fixture = fixture;
			// A new LoginHelper is built for each test: StandInLoginService supplies the
			// requirements and FederatedLoginProvider carries out the login.
			_loginHelper = new LoginHelper(new StandInLoginService(fixture.Service), new FederatedLoginProvider());
		}

		[Fact]
		public void AutomatedLogin_SignsInThroughTheBrowserAndReadsTheIdTokensClaims()
		{
			// The user name contains "@", so it is passed on and the sign-in completes without
			// asking who signs in.
			var response = _loginHelper.TryAutomatedLogin(SiteUrl, ApplicationId, "Mail Link", redirectUri: RedirectUri, userName: "jdoe@example.com");

			Assert.True(response.IsSuccessful, response.ErrorMessage);
			Assert.True(AuthTokenHelper.IsOnlineAuthenticationToken(response.Tokens.AccessToken));
			Assert.False(string.IsNullOrEmpty(response.Tokens.RefreshToken));
			// The sub and the name claims must each appear exactly once in the id token's claims,
			// or Single throws.
			Assert.Equal("jdoe@example.com", response.Claims.Single(c => c.Type == "sub").Value);
			Assert.Equal("jdoe@example.com", response.Claims.Single(c => c.Type == "name").Value);
		}

		[Fact]
		public void AutomatedLogin_CancelledWhileTheUserIsAskedToSignIn_EndsCancelledWithoutTokens()
		{
			// A user name without "@" is not passed on, so the sign-in page asks who signs in.
			using (var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(1)))
			{
				// The token source cancels after one second while the sign-in waits; the result
				// must report cancelled and hold no tokens, rather than report a failure with
				// tokens.
				var response = _loginHelper.TryAutomatedLogin(SiteUrl, ApplicationId, redirectUri: RedirectUri, cancellationToken: cancellation.Token, userName: "jdoe");

				Assert.False(response.IsSuccessful);
				Assert.True(response.IsCancelled);
				Assert.Null(response.Tokens);
			}
		}

		[Fact]
		public void CodeExchange_WithAWrongVerifier_GetsNoTokens()
		{
			var client = new WrongVerifierClient();
			client.LoginHint = "jdoe@example.com";
			OpenIdConnectConfiguration.SetupClient(_fixture.Service.WellKnownUrl, client);

			// The client is set up from the service's discovery document and then started; the
			// altered verifier makes the token exchange fail, so neither tokens nor an id token
			// are set.
			client.Start("Mail Link", null);

			Assert.Null(client.Tokens);
			Assert.Null(client.IdToken);
		}

		[Fact]
		public void RefreshToken_GivesNewTokens()
		{
			var requirements = _loginHelper.GetAuthenticationRequirements(SiteUrl);
			var login = _loginHelper.TryFederatedLogin(requirements, new AuthenticationRequest
			{
				ApplicationId = ApplicationId,
				CustomerContext = requirements.CustomerContext,
				RedirectUri = RedirectUri,
				UserName = "jdoe@example.com"
			});
			Assert.True(login.IsSuccessful, login.ErrorMessage);

			// As the client renews its ticket (ZenreTix.MailLink.Client LoginHelper.GetAccessFromRefreshToken).
			var authClient = new NativeDesktopOpenIdClient(
				uri: requirements.SuperIdLoginUrl.ToString().TrimEnd('/') + "/common/oauth",
				applicationId: ApplicationId,
				applicationSecret: "YOUR_APPLICATION_SECRET",
				redirectUri: RedirectUri,
				nonceCheckFilePath: string.Empty,
				responseMode: ResponseMode.fragment,
				responseType: ResponseType.code);
			// The token endpoint is set explicitly as the client's base URL plus /tokens, and the
			// nonce check is turned off, with the nonce file path left empty.
			authClient.TokenEndpointUrl = authClient.BaseUrl + "/tokens";
			authClient.DisableNonceCheck = true;

			var tokens = authClient.GetAccessTokenFromRefreshToken(login.Tokens.RefreshToken);

			Assert.True(AuthTokenHelper.IsOnlineAuthenticationToken(tokens.AccessToken));
			// The refresh must yield a new access token and a new refresh token, both different
			// from those the login returned.
			Assert.NotEqual(login.Tokens.AccessToken, tokens.AccessToken);
			Assert.False(string.IsNullOrEmpty(tokens.RefreshToken));
			Assert.NotEqual(login.Tokens.RefreshToken, tokens.RefreshToken);
		}

		[Fact]
		public void Requirements_FromADiscoveryDocument_AndForASiteWithout()
		{
			var wellKnown = HttpHelper.GetObjectFromHttp<WellKnownResponse>(_fixture.Service.WellKnownUrl);
			var federated = WellKnownLoginService.GetAuthenticationRequirementsFrom(SiteUrl, wellKnown);

			Assert.True(federated.IsFederatedLoginRequired);
			Assert.Equal("Cust12345", federated.CustomerContext);
			// Although the discovery document comes from the local service, the login URL is
			// derived from the site URL, at the online host.
			Assert.Equal(new Uri("https://online.zenretix.com/login/"), federated.SuperIdLoginUrl);
			Assert.Equal(_fixture.Service.AuthorizationEndpoint, federated.AuthorizationEndpoint);
			Assert.Equal(_fixture.Service.TokenEndpoint, federated.TokenEndpoint);
			Assert.Equal("https://online.zenretix.com/login/.well-known/openid-configuration/", federated.WellKnownEndpoint);

			// Nothing answers https://127.0.0.1/login/.well-known/openid-configuration/ here.
			var local = new LoginHelper().GetAuthenticationRequirements(new Uri("http://127.0.0.1:8080/crm/"));
			Assert.False(local.IsFederatedLoginRequired);
			Assert.False(new LoginHelper().GetAuthenticationRequirements(null).IsFederatedLoginRequired);
		}

		private class WrongVerifierClient : NativeDesktopOpenIdClient
		{
			public WrongVerifierClient()
				: base(string.Empty, ApplicationId, null, FederatedSignInTests.RedirectUri, string.Empty)
			{
			}

			/// <summary>
			/// Appending one character to the PKCE code verifier just before the exchange form is
			/// filled makes it no longer match the challenge sent with the authorization request,
			/// so no tokens come back.
			/// </summary>
			protected override void OnPopulateExchangeTokenFormData(NameValueCollection formDataParameters)
			{
				CodeVerifier += "x";
				base.OnPopulateExchangeTokenFormData(formDataParameters);
			}
		}
	}
}
