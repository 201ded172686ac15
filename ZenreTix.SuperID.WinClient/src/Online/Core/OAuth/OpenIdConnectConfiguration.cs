/*
 * Downloads the provider's discovery document and copies its authorization endpoint, token
 * endpoint and issuer onto the client. When jwks_uri is present, it also downloads that key set
 * and stores its signing keys, blocking until both requests finish.
 */
using System.Net.Http;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace ZenreTix.Online.Core.OAuth
{
	/// <summary>
	/// Reads an OpenID provider's discovery document and sets a client up with it.
	/// </summary>
	public static class OpenIdConnectConfiguration
	{
		public static void SetupClient(string wellKnownUrl, OpenIdConnectClient client)
		{
			using (var http = new HttpClient())
			{
				var configuration = JObject.Parse(http.GetStringAsync(wellKnownUrl).GetAwaiter().GetResult());

				// A key missing from the document casts to null and overwrites the value already
				// set.
				client.AuthorizationEndpointUrl = (string)configuration["authorization_endpoint"];
				client.TokenEndpointUrl = (string)configuration["token_endpoint"];
				client.Issuer = (string)configuration["issuer"];

				var jwksUri = (string)configuration["jwks_uri"];
				if (!string.IsNullOrEmpty(jwksUri))
					client.SigningKeys = new JsonWebKeySet(http.GetStringAsync(jwksUri).GetAwaiter().GetResult()).GetSigningKeys();
			}
		}
	}
}
