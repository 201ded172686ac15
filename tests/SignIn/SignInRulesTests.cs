/*
 * Checks the static sign-in rules with no service involved: how AuthTokenHelper tells token kinds
 * apart, how UrlHelper and WellKnownLoginService derive environments and URLs from a site URL, and
 * which user names UsernameHelper passes on to a request.
 */
using System;
using Xunit;
using ZenreTix.SuperID.WinClient;
using ZenreTix.SuperID.WinClient.Util;
using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.Services;
using ZenreTix.SuperId.WinClient.Util;

namespace ZenreTix.Tests.SignIn
{
	public class SignInRulesTests
	{
		[Fact]
		public void AuthTokenHelper_TellsTheKindsOfToken()
		{
			// A token of three dot-separated parts with an empty last part, used as the JSON Web
			// Token case.
			const string jwt = "eyJhbGciOiJub25lIn0.eyJzdWIiOiJqZG9lIn0.";

			Assert.True(AuthTokenHelper.IsSevenNetserverToken("7T:abc"));
			// The "7T:" prefix is matched without regard to case; such a token counts as an
			// authentication token but not as an online one.
			Assert.True(AuthTokenHelper.IsAuthenticationToken("7t:abc"));
			Assert.False(AuthTokenHelper.IsOnlineAuthenticationToken("7T:abc"));

			Assert.True(AuthTokenHelper.IsEigthNetServerAccesToken("8a:abc"));
			// Tokens with the "8A:" prefix in either case, and JSON Web Tokens, count as online
			// authentication tokens.
			Assert.True(AuthTokenHelper.IsOnlineAuthenticationToken("8A:abc"));

			Assert.True(AuthTokenHelper.IsJsonWebToken(jwt));
			Assert.True(AuthTokenHelper.IsOnlineAuthenticationToken(jwt));

			Assert.False(AuthTokenHelper.IsAuthenticationToken("secret"));
			// A token with no known prefix is not an authentication token, and null gives false
			// rather than an exception.
			Assert.False(AuthTokenHelper.IsAuthenticationToken(null));
		}

		[Fact]
		public void UrlHelper_OnlineAndTenantUrls()
		{
			Assert.True(UrlHelper.GetIsOnlineUrl("https://online.zenretix.com/Cust12345/"));
			Assert.False(UrlHelper.GetIsOnlineUrl("https://crm.example.com/Cust123/"));
			Assert.False(UrlHelper.GetIsOnlineUrl(null));
			// The context identifier is the first path segment, in the case the URL gives it.
			Assert.Equal("cust12345", UrlHelper.GetContextIdentifierFromUrl("https://sod2.zenretix.com/cust12345/default.aspx"));

			Assert.Equal(UrlHelper.Environment.STAGE, UrlHelper.GetEnvironmentFromUrl("https://qaonline3.zenretix.com/Cust12345/"));
			Assert.Equal(UrlHelper.Environment.SOD, UrlHelper.GetEnvironmentFromUrl("http://localhost/Cust12345/"));
			Assert.Equal(UrlHelper.Environment.PRODUCTION, UrlHelper.GetEnvironmentFromUrl("https://eu.zenretix.com/Cust12345/"));

			Assert.Equal("https://qaonline.zenretix.com/api/state/Cust12345/", UrlHelper.GetTenantStatusUrlFromSiteUrl("https://stage2.zenretix.com/Cust12345/"));
			// For a URL that is not an online tenant URL, the tenant status URL throws
			// ArgumentNullException, and the UNKNOWN environment has no login URL.
			Assert.Throws<ArgumentNullException>(() => UrlHelper.GetTenantStatusUrlFromSiteUrl("https://crm.example.com/"));
			Assert.Equal(new Uri("https://sod.zenretix.com/login/"), UrlHelper.GetOnlineLoginUrl(UrlHelper.Environment.SOD));
			Assert.Throws<InvalidOperationException>(() => UrlHelper.GetOnlineLoginUrl(UrlHelper.Environment.UNKNOWN));

			// Discovery is always on https, without the port, at the online host for tenant URLs.
			Assert.Equal("https://online.zenretix.com/login/.well-known/openid-configuration/", WellKnownLoginService.GetWellKnownUrlFromSiteUrl(new Uri("http://eu.zenretix.com:8080/Cust12345/")));
			// A site outside the online hosts keeps its own host, but still moves to https and
			// loses the port.
			Assert.Equal("https://crm.example.com/login/.well-known/openid-configuration/", WellKnownLoginService.GetWellKnownUrlFromSiteUrl(new Uri("http://crm.example.com:8080/crm/")));
		}

		[Fact]
		public void UsernameHelper_AppliesOnlyEmailLikeNames()
		{
			var request = new AuthenticationRequest();

			// Names without "@" and blank names leave UserName null; only the e-mail-like name is
			// applied.
			UsernameHelper.ApplyUsername(request, "jdoe");
			Assert.Null(request.UserName);
			UsernameHelper.ApplyUsername(request, " ");
			Assert.Null(request.UserName);

			UsernameHelper.ApplyUsername(request, "jdoe@example.com");
			Assert.Equal("jdoe@example.com", request.UserName);
		}
	}
}
