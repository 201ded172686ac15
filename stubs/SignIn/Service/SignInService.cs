// Stand-in, not the real service: a plain OpenID provider for the online sign-in, on a loopback URL,
// for runs without the online sign-in service. It serves the discovery document and its signing key,
// an authorize endpoint that consents at once for the user named in login_hint (and asks for a user
// name without one), and a token endpoint for authorization codes (PKCE S256 checked) and refresh
// tokens. Tokens are signed JWTs (RS256) whose claims come from the request.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace SignIn
{
	public class SignInService : IDisposable
	{
		private class Grant
		{
			public string ClientId;
			public string RedirectUri;
			public string CodeChallenge;
			public string Nonce;
			public string User;
			public string Scope;
		}

		private readonly HttpListener _listener = new HttpListener();
		private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider(2048);
		private readonly SigningCredentials _signingCredentials;
		/// <summary>
		/// An authorization code leaves this map only when it is redeemed, so it stays valid until
		/// used or until the process ends. In RFC 6749, by contrast, an authorization code must
		/// expire shortly after it is issued.
		/// </summary>
		private readonly ConcurrentDictionary<string, Grant> _codes = new ConcurrentDictionary<string, Grant>();
		private readonly ConcurrentDictionary<string, Grant> _refreshTokens = new ConcurrentDictionary<string, Grant>();

		/// <param name="rootUrl">e.g. http://127.0.0.1:8090/login/</param>
		public SignInService(string rootUrl)
		{
			RootUrl = rootUrl.EndsWith("/") ? rootUrl : rootUrl + "/";
			_listener.Prefixes.Add(RootUrl);
			_signingCredentials = new SigningCredentials(new RsaSecurityKey(_rsa) { KeyId = "signin-stand-in" }, SecurityAlgorithms.RsaSha256);
		}

		public string RootUrl { get; }
		public string WellKnownUrl => RootUrl + ".well-known/openid-configuration/";
		public string AuthorizationEndpoint => RootUrl + "common/oauth/authorize";
		public string TokenEndpoint => RootUrl + "common/oauth/tokens";

		public void Start()
		{
			_listener.Start();
			_listener.BeginGetContext(OnContext, null);
		}

		public void Dispose()
		{
			_listener.Close();
		}

		private void OnContext(IAsyncResult ar)
		{
			HttpListenerContext context;
			try
			{
				context = _listener.EndGetContext(ar);
				_listener.BeginGetContext(OnContext, null);
			}
			catch (Exception)
			{
				return; // stopped
			}

			try
			{
				var path = context.Request.Url.AbsolutePath.TrimEnd('/');
				if (path.EndsWith("/.well-known/openid-configuration"))
					Write(context, 200, "application/json", Discovery().ToString());
				else if (path.EndsWith("/.well-known/jwks"))
					Write(context, 200, "application/json", Jwks().ToString());
				else if (path.EndsWith("/oauth/authorize"))
					Authorize(context);
				else if (path.EndsWith("/oauth/tokens"))
					Token(context);
				else
					Write(context, 404, "text/plain", "Not found");
			}
			catch (Exception ex)
			{
				Write(context, 500, "text/plain", ex.Message);
			}
		}

		private JObject Discovery()
		{
			return new JObject
			{
				["issuer"] = RootUrl,
				["authorization_endpoint"] = AuthorizationEndpoint,
				["token_endpoint"] = TokenEndpoint,
				["jwks_uri"] = RootUrl + ".well-known/jwks",
				["response_types_supported"] = new JArray("code", "id_token", "code id_token"),
				["response_modes_supported"] = new JArray("query", "fragment", "form_post"),
				["grant_types_supported"] = new JArray("authorization_code", "refresh_token"),
				["code_challenge_methods_supported"] = new JArray("S256"),
				["subject_types_supported"] = new JArray("public"),
				["id_token_signing_alg_values_supported"] = new JArray("RS256")
			};
		}

		private JObject Jwks()
		{
			var key = _rsa.ExportParameters(false);
			return new JObject
			{
				["keys"] = new JArray(new JObject
				{
					["kty"] = "RSA",
					["use"] = "sig",
					["alg"] = "RS256",
					["kid"] = _signingCredentials.Key.KeyId,
					["n"] = Base64UrlEncoder.Encode(key.Modulus),
					["e"] = Base64UrlEncoder.Encode(key.Exponent)
				})
			};
		}

		private void Authorize(HttpListenerContext context)
		{
			var request = context.Request;
			var parameters = ParseForm(request.HttpMethod == "POST" ? ReadBody(request) : request.Url.Query.TrimStart('?'));
			var redirectUri = parameters["redirect_uri"];

			if (string.IsNullOrEmpty(parameters["client_id"]) || !Uri.TryCreate(redirectUri, UriKind.Absolute, out _))
			{
				Write(context, 400, "text/html", "<p>client_id and an absolute redirect_uri are required.</p>");
				return;
			}

			var responseTypes = (parameters["response_type"] ?? string.Empty).Split(' ');
			var responseMode = parameters["response_mode"] ?? (responseTypes.SequenceEqual(new[] { "code" }) ? "query" : "fragment");
			var answer = new NameValueCollection();
			if (parameters["state"] != null)
				answer["state"] = parameters["state"];

			if (!responseTypes.Contains("code") && !responseTypes.Contains("id_token"))
				answer["error"] = "unsupported_response_type";
			else if (!string.IsNullOrEmpty(parameters["code_challenge"]) && parameters["code_challenge_method"] != "S256")
				answer["error"] = "invalid_request";

			if (answer["error"] == null)
			{
				if (string.IsNullOrWhiteSpace(parameters["login_hint"]))
				{
					// Nobody named: ask who signs in.
					WriteSignInPage(context, parameters);
					return;
				}

				var grant = new Grant
				{
					ClientId = parameters["client_id"],
					RedirectUri = redirectUri,
					CodeChallenge = parameters["code_challenge"],
					Nonce = parameters["nonce"],
					User = parameters["login_hint"].Trim(),
					Scope = parameters["scope"] ?? string.Empty
				};

				if (responseTypes.Contains("code"))
				{
					answer["code"] = NewHandle();
					_codes[answer["code"]] = grant;
				}
				if (responseTypes.Contains("id_token"))
					answer["id_token"] = CreateIdToken(grant);
			}

			Answer(context, redirectUri, responseMode, answer);
		}

		private void Answer(HttpListenerContext context, string redirectUri, string responseMode, NameValueCollection answer)
		{
			if (responseMode == "form_post")
			{
				var html = new StringBuilder("<html><body onload=\"document.forms[0].submit()\">");
				html.Append("<form method=\"post\" action=\"" + WebUtility.HtmlEncode(redirectUri) + "\">");
				foreach (var key in answer.AllKeys)
					html.Append("<input type=\"hidden\" name=\"" + key + "\" value=\"" + WebUtility.HtmlEncode(answer[key]) + "\"/>");
				html.Append("</form></body></html>");
				Write(context, 200, "text/html", html.ToString());
				return;
			}

			var separator = responseMode == "fragment" ? "#" : (redirectUri.Contains("?") ? "&" : "?");
			context.Response.Redirect(redirectUri + separator + EncodeForm(answer));
			context.Response.Close();
		}

		private void WriteSignInPage(HttpListenerContext context, NameValueCollection parameters)
		{
			var html = new StringBuilder("<html><body><h1>Sign in</h1><form method=\"post\" action=\"" + WebUtility.HtmlEncode(context.Request.Url.AbsolutePath) + "\">");
			foreach (var key in parameters.AllKeys.Where(k => k != "login_hint"))
				html.Append("<input type=\"hidden\" name=\"" + WebUtility.HtmlEncode(key) + "\" value=\"" + WebUtility.HtmlEncode(parameters[key]) + "\"/>");
			html.Append("User name: <input type=\"text\" name=\"login_hint\"/> <input type=\"submit\" value=\"Sign in\"/></form></body></html>");
			Write(context, 200, "text/html", html.ToString());
		}

		private void Token(HttpListenerContext context)
		{
			var form = ParseForm(ReadBody(context.Request));
			Grant grant;

			switch (form["grant_type"])
			{
				case "authorization_code":
					if (!_codes.TryRemove(form["code"] ?? string.Empty, out grant)
						|| grant.ClientId != form["client_id"] || grant.RedirectUri != form["redirect_uri"])
					{
						WriteError(context, "invalid_grant", "The code is unknown, used, or was given to another client or redirect URI.");
						return;
					}
					if (!string.IsNullOrEmpty(grant.CodeChallenge) && Sha256(form["code_verifier"] ?? string.Empty) != grant.CodeChallenge)
					{
						WriteError(context, "invalid_grant", "The code_verifier does not match the code_challenge.");
						return;
					}
					break;

				case "refresh_token":
					if (!_refreshTokens.TryRemove(form["refresh_token"] ?? string.Empty, out grant) || grant.ClientId != form["client_id"])
					{
						WriteError(context, "invalid_grant", "The refresh token is unknown or was given to another client.");
						return;
					}
					grant.Nonce = null;
					break;

				default:
					WriteError(context, "unsupported_grant_type", "Only authorization_code and refresh_token are supported.");
					return;
			}

			var tokens = new JObject
			{
				["access_token"] = CreateJwt(grant, new Claim("scope", grant.Scope)),
				["token_type"] = "Bearer",
				["expires_in"] = 3600,
				["id_token"] = CreateIdToken(grant)
			};

			if (grant.Scope.Split(' ').Contains("offline_access"))
			{
				var refreshToken = NewHandle();
				_refreshTokens[refreshToken] = grant;
				tokens["refresh_token"] = refreshToken;
			}

			Write(context, 200, "application/json", tokens.ToString());
		}

		private string CreateIdToken(Grant grant)
		{
			var claims = new List<Claim> { new Claim("name", grant.User) };
			if (!string.IsNullOrEmpty(grant.Nonce))
				claims.Add(new Claim("nonce", grant.Nonce));
			return CreateJwt(grant, claims.ToArray());
		}

		private string CreateJwt(Grant grant, params Claim[] claims)
		{
			var now = DateTime.UtcNow;
			var payload = new JwtPayload(RootUrl, grant.ClientId, new[] { new Claim("sub", grant.User) }.Concat(claims), now, now.AddHours(1), now);
			return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(new JwtHeader(_signingCredentials), payload));
		}

		private static string NewHandle()
		{
			var bytes = new byte[32];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(bytes);
			return Base64UrlEncoder.Encode(bytes);
		}

		private static string Sha256(string value)
		{
			using (var sha256 = SHA256.Create())
				return Base64UrlEncoder.Encode(sha256.ComputeHash(Encoding.ASCII.GetBytes(value)));
		}

		private static string ReadBody(HttpListenerRequest request)
		{
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				return reader.ReadToEnd();
		}

		internal static NameValueCollection ParseForm(string text)
		{
			var result = new NameValueCollection();
			foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var index = pair.IndexOf('=');
				result[WebUtility.UrlDecode(index < 0 ? pair : pair.Substring(0, index))] = index < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(index + 1));
			}
			return result;
		}

		internal static string EncodeForm(NameValueCollection values)
		{
			return string.Join("&", values.AllKeys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(values[key] ?? string.Empty)));
		}

		private static void WriteError(HttpListenerContext context, string error, string description)
		{
			Write(context, 400, "application/json", new JObject { ["error"] = error, ["error_description"] = description }.ToString());
		}

		private static void Write(HttpListenerContext context, int status, string contentType, string text)
		{
			var buffer = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType + "; charset=utf-8";
			context.Response.ContentLength64 = buffer.Length;
			context.Response.OutputStream.Write(buffer, 0, buffer.Length);
			context.Response.Close();
		}
	}
}
