/*
 * Runs an OpenID Connect sign-in for a desktop app through a loopback HTTP listener, adding a
 * random state and a PKCE S256 challenge. Start picks a random port and rewrites RedirectUri to
 * it. It then builds the authorization URL, opens it in the browser, and waits until the callback
 * has handled a request, the cancel path is hit, or the token is cancelled. The callback hands the
 * redirect to HandleCallback, which checks state against the value saved when the query was built.
 * HandleCallback then calls ExchangeCodeForTokens (the saved CodeVerifier goes with it) or
 * validates an id_token. The reply page is an HTML template filled from values and claims.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.Threading;
using System.Diagnostics;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using ZenreTix.Online.Core.OAuth;

namespace ZenreTix.SuperId.WinClient.OAuth {
	public class NativeDesktopOpenIdClient : OpenIdConnectClient
	{
		public NativeDesktopOpenIdClient(string uri, string applicationId, string applicationSecret, string redirectUri, string nonceCheckFilePath, ResponseMode responseMode = ResponseMode.FormPost, ResponseType responseType = ResponseType.Code)
			: base(uri, applicationId, applicationSecret, redirectUri, nonceCheckFilePath, responseMode, responseType)
		{
			// The templates are embedded resources read once here. The landing page stays off
			// unless a caller sets UseLandingPage.
			LandingTemplateHtml = ReadTemplate("LandingTemplate.html");
			ErrorTemplateHtml = ReadTemplate("ErrorTemplate.html");
			SuccessTemplateHtml = ReadTemplate("SuccessTemplate.html");
			UseLandingPage = false;
		}

		public string CodeVerifier { get; set; }

		private string _expectedState;

		protected override void OnPopulateAuthorizationQueryParameters(NameValueCollection queryParameters)
		{
			base.OnPopulateAuthorizationQueryParameters(queryParameters);

			// A state that was already supplied is kept; otherwise a fresh random string is used.
			// Either way it is saved in _expectedState for HandleCallback to compare.
			var state = queryParameters["state"];
			if (string.IsNullOrEmpty(state))
			{
				state = GenerateCodeVerifier();
				queryParameters["state"] = state;
			}
			_expectedState = state;

			// PKCE - https://tools.ietf.org/html/rfc7636
			CodeVerifier = GenerateCodeVerifier();
			// code_challenge is the base64url form of the SHA-256 of the UTF-8 verifier. The
			// verifier itself is sent later by OnPopulateExchangeTokenFormData.
			queryParameters.Add("code_challenge", Base64UrlEncoder.Encode(CalculateSha256(CodeVerifier)));
			queryParameters.Add("code_challenge_method", "S256");
		}

		private byte[] CalculateSha256(string value)
		{
			var unhashedBytes = Encoding.UTF8.GetBytes(value);
			using (SHA256 sha256 = SHA256.Create())
			{
				return sha256.ComputeHash(unhashedBytes);
			}
		}

		public const string Alphabet =
			"abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

		private string GenerateCodeVerifier()
		{
			// The code_verifier SHOULD have enough entropy to make it
			// impractical to guess the value.

			using (var generator = RandomNumberGenerator.Create())
			{
				// Each of the 64 random bytes is mapped to a letter by b % 52, giving a 64-letter
				// string. For example, byte 200 gives 200 % 52 = 44, which is 'S'.
				var bytes = new byte[64];
				generator.GetBytes(bytes);

				return string.Join("", bytes.Select(b => Alphabet[b % Alphabet.Length]));
			}
		}

		public virtual void HandleCallback(HttpListenerRequest request)
		{
			// The form body is used when the request has one. With no body, the query string is
			// read only in Query mode; otherwise an empty dictionary results, which then fails the
			// state check.
			var formData = GetFormData(request)
				?? (ResponseMode == ResponseMode.Query ? request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => request.QueryString[k]) : new Dictionary<string, string>());
			formData.TryGetValue("code", out var code);
			formData.TryGetValue("error", out var error);
			formData.TryGetValue("state", out var state);

			// The returned state is URL-decoded and must equal _expectedState exactly (ordinal). A
			// missing state, or no saved state, throws before any code is exchanged.
			if (string.IsNullOrEmpty(_expectedState) || state == null
				|| !string.Equals(WebUtility.UrlDecode(state), _expectedState, StringComparison.Ordinal))
				throw new OAuthException("The state returned from the endpoint does not match the state of the authorization request.");

			// ResponseType is a flag set, so Code and IdToken may both be active and both branches
			// then run.
			var useCodeFlow = (ResponseType & ResponseType.Code) == ResponseType.Code;
			var useImplicitIdTokenFlow = (ResponseType & ResponseType.IdToken) == ResponseType.IdToken;

			if (useCodeFlow && !string.IsNullOrWhiteSpace(code))
				ExchangeCodeForTokens(code);

			if (useImplicitIdTokenFlow)
			{
				formData.TryGetValue("id_token", out var idToken);
				ValidateIdToken(idToken);
			}

			// If we have an OAuth error, handle it
			if (!string.IsNullOrWhiteSpace(error))
			{
				// An error parameter is raised only after the code and id_token branches, with
				// error_description appended.
				formData.TryGetValue("error_description", out var description);
				
				throw new OAuthException($"Error returned from endpoint: {error} - {description}");
			}
		}

		protected override void OnPopulateExchangeTokenFormData(NameValueCollection formDataParameters)
		{
			base.OnPopulateExchangeTokenFormData(formDataParameters);
			// Sends the verifier generated for the authorization request, so the server can match
			// it to code_challenge.
			formDataParameters.Add("code_verifier", CodeVerifier);
		}

		private static Dictionary<string, string> GetFormData(HttpListenerRequest request)
		{
			if (!request.HasEntityBody)
				return null;

			using (var body = request.InputStream) // here we have data
			using (var reader = new System.IO.StreamReader(body, request.ContentEncoding))
			{
				// Pairs are split on & and =. A part without exactly one '=' is dropped, values
				// are not URL-decoded, and a repeated key makes Dictionary.Add throw.
				var data = reader.ReadToEnd().Split(new[] { '&' });
				var result = new Dictionary<string, string>();

				foreach (var item in data)
				{
					var keyValue = item.Split(new[] { '=' });

					if (keyValue.Length == 2)
						result.Add(keyValue[0], keyValue[1]);
				}

				return result;
			}
		}

		/// <summary>
		/// Carries the listener, the completion event and the authorization URL into the async
		/// callback through AsyncState.
		/// </summary>
		private class Connection
		{
			public HttpListener Listener;
			public ManualResetEvent Event;
			public string Url;
		}

		public string LandingTemplateHtml { get; set; }
		public string ErrorTemplateHtml { get; set; }
		public string SuccessTemplateHtml { get; set; }
		public bool UseLandingPage { get; set; }

		public void Start(string applicationTitle, CancellationToken? cancellationToken)
		{
			// Makes up to 20 attempts, each on a random port from 1025 to 65533. The final break
			// stops after the first attempt that hits no retried error. If all 20 attempts retry,
			// the method returns without throwing.
			for (var count = 0; count < 20; ++count)
			{
				try
				{
					var port = new Random().Next(1025, 65534);

					// RedirectUri is updated before GetAuthenticationUrl, so the URL given to the
					// browser names the port the listener binds.
					var redirectUriBuilder= new UriBuilder(RedirectUri);
					redirectUriBuilder.Port = port;
					RedirectUri = redirectUriBuilder.ToString();

					var url = GetAuthenticationUrl();

					var listener = new HttpListener();
					listener.Prefixes.Add(redirectUriBuilder.ToString() + "/");
					listener.Start();
					try
					{

					var autoStartUrl = url.ToString();
					// With the landing page on, the browser opens the local /landing path. That
					// page is rendered with the authorization URL as its url value.
					if (UseLandingPage)
					{
						autoStartUrl = redirectUriBuilder.ToString() + "/landing";
					}

					try
					{
						Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = autoStartUrl.ToString() });
					}
					catch (System.ComponentModel.Win32Exception) when (Type.GetType("Mono.Runtime") != null)
					{
						// Mono 6.8 finds xdg-open for a URL but never starts it: start the desktop's opener directly.
						Process.Start("xdg-open", "\"" + autoStartUrl + "\"");
					}

					var @event = new ManualResetEvent(false);

					AsyncCallback callback = null;
					// The callback is assigned after its declaration so it can re-arm itself with
					// BeginGetContext after serving the landing page.
					callback = ar =>
					{
						var connection = (Connection)ar.AsyncState;

						// Closing the listener completes the pending BeginGetContext. In that case
						// EndGetContext is skipped and only the event is set.
						if (!connection.Listener.IsListening)
						{
							connection.Event.Set();
							return;
						}

						var context = connection.Listener.EndGetContext(ar);
						
						// Paths are matched with Contains, so any path containing landing or
						// cancel takes those branches. Every other request is treated as the
						// authorization redirect.
						if (context.Request.Url.AbsolutePath.Contains("landing"))
						{
							WriteResponse(context, LandingTemplateHtml, new Dictionary<string, string>
							{
								{ "applicationTitle", applicationTitle },
								{ "url", connection.Url }
							});
							connection.Listener.BeginGetContext(callback, connection);
							return;
						}
						else if (context.Request.Url.AbsolutePath.Contains("cancel"))
						{
							context.Response.Close();
							connection.Event.Set();
							return;
						}

						// Exceptions from HandleCallback, including a state mismatch and OAuth
						// errors, are shown through the error template rather than thrown. The
						// event is set either way.
						try
						{
							HandleCallback(context.Request);
							WriteResponse(context, SuccessTemplateHtml, new Dictionary<string, string>
							{
								{ "applicationTitle", applicationTitle }
							});
						}
						catch (Exception ex)
						{
							WriteResponse(context, ErrorTemplateHtml, new Dictionary<string, string>
							{
								{ "applicationTitle", applicationTitle },
								{ "errorMessage", ex.Message }
							});
						}

						connection.Event.Set();
					};

					listener.BeginGetContext(callback, new Connection { Listener = listener, Event = @event, Url = url.ToString() });

					while (true)
					{
						// Waiting in 2-second slices means a cancellation is noticed within about
						// 2 seconds; the finally then closes the listener.
						if (@event.WaitOne(2000))
							break;

						if (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested)
							break;
					}

					}
					finally
					{
						listener.Close();
					}
				}
				catch (HttpListenerException ex)
				{
					// something went wrong with localhost binding, possibly
					// try fallback to "localhost" for user name?
					if (ex.ErrorCode == 5 && RedirectUri.Contains("127.0.0.1"))
					{
						var uriBuilder = new UriBuilder(RedirectUri);
						uriBuilder.Host = "localhost";
						RedirectUri = uriBuilder.ToString();

						continue;
					}

					if (ex.ErrorCode == 32 || ex.ErrorCode == 183)
						continue;

					throw new OAuthException($"Unable to listen for incoming code. Code: {ex.ErrorCode} - {ex.Message}", ex);
				}
				break;
			}
		}

		private void WriteResponse(HttpListenerContext context, string templateHtml, Dictionary<string, string> values)
		{
			// Claims of IdToken fill only placeholders not already given, so explicit values such
			// as applicationTitle win over a claim of the same type. Each {{key}} is then
			// replaced; for example, {{applicationTitle}} becomes the title.
			if (IdToken != null)
			{
				foreach (Claim claim in IdToken.Claims)
				{
					if (!values.ContainsKey(claim.Type))
						values.Add(claim.Type, claim.Value);
				}
			}

			foreach(var value in values)
			{
				templateHtml = templateHtml.Replace("{{" + value.Key + "}}", value.Value);
			}

			WriteResponseHtml(context, templateHtml);
		}

		private void WriteResponseHtml(HttpListenerContext context, string html)
		{
			var response = context.Response;

			var buffer = Encoding.UTF8.GetBytes(html);
			response.ContentLength64 = buffer.Length;
			var output = response.OutputStream;
			output.Write(buffer, 0, buffer.Length);
			output.Close();
			// This sleep runs on the callback thread before the completion event is set. After a
			// success or error page, Start therefore returns at least 2 seconds later.
			Thread.Sleep(2000);
		}

		private string ReadTemplate(string name)
		{
			// The resource name is the fixed prefix plus the file name. A missing resource gives a
			// null stream, which StreamReader rejects with ArgumentNullException.
			using (var stream = typeof(NativeDesktopOpenIdClient).Assembly.GetManifestResourceStream("ZenreTix.SuperID.WinClient.OAuth." + name))
			using (var sr = new StreamReader(stream))
			{
				return sr.ReadToEnd();
			}
		}
	}
}
