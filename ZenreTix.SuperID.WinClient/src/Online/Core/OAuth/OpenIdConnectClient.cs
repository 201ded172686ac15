/*
 * Runs an OpenID Connect authorization-code sign-in. GetAuthenticationUrl builds the authorization
 * request URL with a fresh nonce. A subclass then passes the returned code to
 * ExchangeCodeForTokens, which posts it to the token endpoint and validates the ID token before
 * storing the tokens. The nonce passes between these steps through the _nonce field, or through a
 * file when a nonce-check path is given, so the URL must be built before the code is exchanged.
 * The constructor sets no token endpoint, issuer or signing keys;
 * OpenIdConnectConfiguration.SetupClient fills them from the provider's discovery document.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenreTix.Online.Core.OAuth
{
	/// <summary>
	/// OpenID Connect client: builds the authorization request, exchanges an authorization code or
	/// a refresh token for tokens at the token endpoint, and validates the ID token it gets.
	/// </summary>
	public class OpenIdConnectClient
	{
		/// <summary>
		/// openid asks for an ID token, and offline_access asks for a refresh token.
		/// </summary>
		private const string Scopes = "openid offline_access";

		private readonly string _applicationId;
		private readonly string _applicationSecret;
		/// <summary>
		/// When this is non-empty, the nonce is written to this file and read back from it, so
		/// validation works even when another instance built the URL.
		/// </summary>
		private readonly string _nonceCheckFilePath;
		/// <summary>
		/// Replaced each time the authorization URL is built; without a nonce file, ValidateIdToken
		/// expects the latest value.
		/// </summary>
		private string _nonce;

		public OpenIdConnectClient(string uri, string applicationId, string applicationSecret, string redirectUri, string nonceCheckFilePath, ResponseMode responseMode, ResponseType responseType)
		{
			BaseUrl = uri;
			// This is only a starting value; SetupClient replaces it with the discovered
			// authorization endpoint.
			AuthorizationEndpointUrl = uri;
			RedirectUri = redirectUri;
			ResponseMode = responseMode;
			ResponseType = responseType;
			_applicationId = applicationId;
			_applicationSecret = applicationSecret;
			_nonceCheckFilePath = nonceCheckFilePath;
		}

		public string BaseUrl { get; }
		public string AuthorizationEndpointUrl { get; set; }
		public string TokenEndpointUrl { get; set; }
		public string RedirectUri { get; set; }
		public string LoginHint { get; set; }
		public ResponseMode ResponseMode { get; }
		public ResponseType ResponseType { get; }
		/// <summary>
		/// This skips only the nonce comparison; the signature, issuer and audience are still
		/// checked.
		/// </summary>
		public bool DisableNonceCheck { get; set; }

		public OauthTokens Tokens { get; protected set; }
		public JwtSecurityToken IdToken { get; protected set; }

		/// <summary>
		/// The issuer and the keys an ID token must be signed with, from the discovery document.
		/// </summary>
		internal string Issuer { get; set; }
		internal ICollection<SecurityKey> SigningKeys { get; set; }

		protected string GetAuthenticationUrl()
		{
			var queryParameters = new NameValueCollection();
			OnPopulateAuthorizationQueryParameters(queryParameters);

			// Only values are escaped, and a null value becomes empty. For example, scope gives
			// "scope=openid%20offline_access".
			var query = string.Join("&", queryParameters.AllKeys.Select(key => key + "=" + Uri.EscapeDataString(queryParameters[key] ?? string.Empty)));

			// An endpoint that already has a query, such as ".../authorize?tenant=a", gets the
			// parameters after "&" rather than a second "?".
			return AuthorizationEndpointUrl + (AuthorizationEndpointUrl.Contains("?") ? "&" : "?") + query;
		}

		protected virtual void OnPopulateAuthorizationQueryParameters(NameValueCollection queryParameters)
		{
			var responseTypes = new List<string>();
			// The flags can combine: Code | IdToken gives the response type "code id_token".
			if ((ResponseType & ResponseType.Code) == ResponseType.Code)
				responseTypes.Add("code");
			if ((ResponseType & ResponseType.IdToken) == ResponseType.IdToken)
				responseTypes.Add("id_token");

			// Format "N" gives 32 hex digits without hyphens. Writing the file replaces any nonce
			// left from an earlier request.
			_nonce = Guid.NewGuid().ToString("N");
			if (!string.IsNullOrEmpty(_nonceCheckFilePath))
				File.WriteAllText(_nonceCheckFilePath, _nonce);

			queryParameters["client_id"] = _applicationId;
			queryParameters["response_type"] = string.Join(" ", responseTypes);
			// Fragment and its alias fragment share one value, so whichever name ToString returns
			// lower-cases to "fragment"; Query gives "query".
			queryParameters["response_mode"] = ResponseMode == ResponseMode.FormPost ? "form_post" : ResponseMode.ToString().ToLowerInvariant();
			queryParameters["redirect_uri"] = RedirectUri;
			queryParameters["scope"] = Scopes;
			queryParameters["nonce"] = _nonce;

			if (!string.IsNullOrWhiteSpace(LoginHint))
				queryParameters["login_hint"] = LoginHint;
		}

		/// <summary>
		/// OAuth requires the token request's redirect_uri to match the one sent in the
		/// authorization request.
		/// </summary>
		protected virtual void OnPopulateExchangeTokenFormData(NameValueCollection formDataParameters)
		{
			formDataParameters["redirect_uri"] = RedirectUri;
			AddClientCredentials(formDataParameters);
		}

		protected void ExchangeCodeForTokens(string code)
		{
			var formData = new NameValueCollection { { "grant_type", "authorization_code" }, { "code", code } };
			OnPopulateExchangeTokenFormData(formData);

			// The tokens are stored only after the ID token validates, so a failed validation
			// leaves the earlier Tokens in place.
			var tokens = PostToTokenEndpoint(formData);
			ValidateIdToken(tokens.IdToken);
			Tokens = tokens;
		}

		public OauthTokens GetAccessTokenFromRefreshToken(string refreshToken)
		{
			// No ID token is validated here, so IdToken is not updated. Tokens is replaced
			// outright, so its RefreshToken is null if the response carries none.
			var formData = new NameValueCollection { { "grant_type", "refresh_token" }, { "refresh_token", refreshToken } };
			AddClientCredentials(formData);

			Tokens = PostToTokenEndpoint(formData);
			return Tokens;
		}

		protected void ValidateIdToken(string idToken)
		{
			if (string.IsNullOrWhiteSpace(idToken))
				throw new OAuthException("No ID token was returned from the endpoint.");

			// The issuer is checked only when discovery supplied one. The audience must be the
			// application id, and the signature must match the discovered keys. A failed check
			// throws the handler's own exception, not OAuthException.
			var parameters = new TokenValidationParameters
			{
				ValidateIssuer = !string.IsNullOrEmpty(Issuer),
				ValidIssuer = Issuer,
				ValidAudience = _applicationId,
				IssuerSigningKeys = SigningKeys
			};

			new JwtSecurityTokenHandler().ValidateToken(idToken, parameters, out var validatedToken);
			var token = (JwtSecurityToken)validatedToken;

			var expectedNonce = string.IsNullOrEmpty(_nonceCheckFilePath) ? _nonce : File.ReadAllText(_nonceCheckFilePath);
			// The comparison is ordinal and exact.
			if (!DisableNonceCheck && !string.Equals(token.Payload.Nonce, expectedNonce, StringComparison.Ordinal))
				throw new OAuthException("The nonce of the ID token does not match the nonce of the authorization request.");

			IdToken = token;
		}

		private void AddClientCredentials(NameValueCollection formDataParameters)
		{
			formDataParameters["client_id"] = _applicationId;
			// An empty secret is left out, as a client without a secret needs.
			if (!string.IsNullOrEmpty(_applicationSecret))
				formDataParameters["client_secret"] = _applicationSecret;
		}

		private OauthTokens PostToTokenEndpoint(NameValueCollection formData)
		{
			using (var client = new HttpClient())
			{
				var content = new FormUrlEncodedContent(formData.AllKeys.Select(key => new KeyValuePair<string, string>(key, formData[key])));
				// This blocks the calling thread until the response body has been read.
				var response = client.PostAsync(TokenEndpointUrl, content).GetAwaiter().GetResult();
				var json = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

				if (!response.IsSuccessStatusCode)
				{
					var error = json;
					try
					{
						// An OAuth error body such as
						// {"error":"invalid_grant","error_description":"expired"} becomes
						// "invalid_grant - expired"; a body that is not a JSON object is reported
						// as it stands.
						var errorObject = JObject.Parse(json);
						error = $"{errorObject["error"]} - {errorObject["error_description"]}";
					}
					catch (JsonException)
					{
					}

					throw new OAuthException($"Error returned from token endpoint: {error}");
				}

				// Fields are mapped by their JSON names; fields not in OauthTokens, such as
				// expires_in, are dropped.
				return JsonConvert.DeserializeObject<OauthTokens>(json);
			}
		}
	}
}
