/*
 * Works out a site's login requirements from its OpenID Connect discovery document.
 * GetAuthenticationRequirements builds the discovery URL, fetches and deserializes the document,
 * then combines its endpoints with the tenant and environment parsed from the site URL. Any
 * failure, including an empty document or one with no authorization endpoint, yields requirements
 * with federated login switched off.
 */
using System;

using ZenreTix.SuperID.WinClient.Contracts;
using ZenreTix.SuperID.WinClient.Util;
using ZenreTix.SuperId.WinClient.Contracts;

namespace ZenreTix.SuperId.WinClient.Services
{
	public class WellKnownLoginService : ISuperIdLoginService
	{
		public AuthenticationRequirements GetAuthenticationRequirements(Uri siteUri)
		{
			try
			{
				var wellKnownResponse = HttpHelper.GetObjectFromHttp<WellKnownResponse>(GetWellKnownUrlFromSiteUrl(siteUri));
				var authRequirements = GetAuthenticationRequirementsFrom(siteUri, wellKnownResponse);

				if (authRequirements != null)
					return authRequirements;
			}
			catch (Exception)
			{
			}

			// Reached on an exception or a null result from the conversion below.
			return new AuthenticationRequirements { IsFederatedLoginRequired = false };
		}

		public static string GetWellKnownUrlFromSiteUrl(Uri siteUri)
		{
			if (siteUri == null)
				throw new ArgumentNullException("siteUri");

			var host = siteUri.DnsSafeHost;  // use DNS-safe instead of Host to facilitate using Punycode in URL to get wide characters through.
			// A URL with a tenant path segment is sent to its environment's primary domain, so
			// every tenant in one environment shares one discovery document.
			if (UrlHelper.GetIsOnlineUrl(siteUri.ToString()))
			{
				host = UrlHelper.GetPrimaryOnlineDomainFor(UrlHelper.GetEnvironmentFromUrl(siteUri.ToString()));
			}

			// The discovery path under /login/ is fixed; only the host changes.
			var wellKnownUrl = $"https://{host}/login/.well-known/openid-configuration/";

			return wellKnownUrl;
		}

		public static AuthenticationRequirements GetAuthenticationRequirementsFrom(Uri siteUri, WellKnownResponse wellKnown)
		{
			// Returning null makes the caller fall back to the non-federated default.
			if (wellKnown == null || string.IsNullOrEmpty(wellKnown.authorization_endpoint))
				return null;

			var url = siteUri.ToString();
			var customerContext = UrlHelper.GetContextIdentifierFromUrl(url);
			var env = UrlHelper.GetEnvironmentFromUrl(url);
			// GetEnvironmentFromUrl never returns UNKNOWN, so this call cannot hit the throwing
			// branch here.
			var loginUri = UrlHelper.GetOnlineLoginUrl(env);

			var wellKnownUrl = GetWellKnownUrlFromSiteUrl(siteUri);
			
			var result = new AuthenticationRequirements
			{
				IsFederatedLoginRequired = true,
				CustomerContext = customerContext,
				SuperIdLoginUrl = loginUri,
				AuthorizationEndpoint = wellKnown.authorization_endpoint,
				TokenEndpoint = wellKnown.token_endpoint,
				WellKnownEndpoint = wellKnownUrl
			};

			return result;
		}
	}
}
