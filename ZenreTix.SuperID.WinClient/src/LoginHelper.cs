/*
 * Runs a federated sign-in. GetAuthenticationRequirements asks the login service what a customer
 * URL needs, and TryFederatedLogin hands a copied request to the login provider. TryAutomatedLogin
 * checks its inputs and then chains the two. The parameterless constructor wires in the
 * discovery-based service and the default provider, and the other constructor accepts any
 * implementations. Failures in discovery or login come back as return values, not exceptions,
 * except for the checks in TryAutomatedLogin.
 */
using System;
using System.Security;
using System.Threading;

using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.Services;
using ZenreTix.SuperId.WinClient.Util;

namespace ZenreTix.SuperId.WinClient
{
	public class LoginHelper
	{
		private readonly ISuperIdLoginService _superIdLoginService;
		private readonly IFederatedLoginProvider _federatedLoginProvider;

		public LoginHelper()
			: this(new WellKnownLoginService(), new FederatedLoginProvider())
		{
		}

		public LoginHelper(ISuperIdLoginService superIdLoginService, IFederatedLoginProvider federatedLoginProvider)
		{
			_superIdLoginService = superIdLoginService;
			_federatedLoginProvider = federatedLoginProvider;
		}

		/// <summary>
		/// Fetches information regarding the requirements for logging in with SuperID to the end customer site provided.
		/// </summary>
		public AuthenticationRequirements GetAuthenticationRequirements(Uri customerUrl)
		{
			// Starts from a default with IsFederatedLoginRequired false, and that default is
			// returned when the URL is null or the service throws.
			AuthenticationRequirements authenticationRequirements = new AuthenticationRequirements();

			try
			{
				if (customerUrl != null)
				{
					authenticationRequirements = _superIdLoginService.GetAuthenticationRequirements(customerUrl);
				}
			}
			catch (Exception)
			{
				// Not really an error, we want to try local login.
			}

			return authenticationRequirements;
		}

		public AuthenticationResponse TryFederatedLogin(AuthenticationRequirements requirements, AuthenticationRequest authenticationRequest)
		{
			var response = new AuthenticationResponse();
			// A blank or null title is replaced by a fixed default title, so the provider always
			// gets a non-empty one.
			var applicationTitle = GetNormalizedTitle(authenticationRequest.ApplicationTitle);
			var applicationId = authenticationRequest.ApplicationId;
			var customerContext = authenticationRequest.CustomerContext;

			try
			{
				// The provider gets a new request object that carries the normalized title, so the
				// caller's request is left as it was.
				var authRequest = new AuthenticationRequest
				{
					ApplicationId = applicationId,
					ApplicationTitle = applicationTitle,
					CustomerContext = customerContext,
					ApplicationSecret = authenticationRequest.ApplicationSecret,
					RedirectUri = authenticationRequest.RedirectUri,
					CancellationToken = authenticationRequest.CancellationToken,
					UserName = authenticationRequest.UserName
				};

				response = _federatedLoginProvider.TryLogin(requirements, authRequest);
			}
			catch (Exception ex)
			{
				// When the provider throws, the response is the fresh one created above, so it
				// holds IsSuccessful false, no tokens and only this message.
				response.ErrorMessage = ex.Message;
			}

			return response;
		}

		public AuthenticationResponse TryAutomatedLogin(Uri customerUrl, string applicationId, string applicationTitle = null, string applicationSecret = null, string redirectUri = null, CancellationToken? cancellationToken = null, string userName = null)
		{
			if (string.IsNullOrWhiteSpace(applicationId))
				throw new ArgumentException("Having an ApplicationID is required for authentication.", nameof(applicationId));

			var response = new AuthenticationResponse();
			// A null URL, a failed discovery or a document with no authorization endpoint all give
			// requirements with federated login off, so the check below throws in each of those
			// cases.
			var requirements = GetAuthenticationRequirements(customerUrl);
			
			if (!requirements.IsFederatedLoginRequired)
				throw new InvalidOperationException("Federated login is required for online site!");

			var request = new AuthenticationRequest
			{
				ApplicationId = applicationId,
				ApplicationSecret = applicationSecret,
				ApplicationTitle = applicationTitle,
				CustomerContext = requirements.CustomerContext,
				CancellationToken = cancellationToken,
				RedirectUri = redirectUri
			};

			// The user name is copied only when it is non-blank and contains an '@'; any other
			// value leaves UserName null.
			UsernameHelper.ApplyUsername(request, userName);
			response = TryFederatedLogin(requirements, request);

			ValidateClaims(response?.Claims);

			return response;
		}

		public void ValidateClaims(System.Security.Claims.Claim[] claims)
		{
		}

		private string GetNormalizedTitle(string providedTitle)
		{
			return !string.IsNullOrWhiteSpace(providedTitle)
				? providedTitle
				: "ZenreTix Online";
		}
	}
}
