/*
 * Signs a user in to a site, either through a credential check supplied by the caller or, when the
 * server requires it, through a federated browser login. Login first asks the SuperId login helper
 * for the site's authentication requirements. Federated sites try the saved refresh token, then
 * show a modal window whose commands run the browser login on a worker thread. Other sites try
 * stored credentials once and then show up to three login dialogs. A successful login writes the
 * credentials or tokens back to the SiteInfo and saves it, and the static _inLogin flag, exposed
 * as InLogin, is set while either path runs.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.SuperId.WinClient;
using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.OAuth;
using ZenreTix.SuperId.WinClient.Util;

namespace ZenreTix.MailLink.Client
{
    public static class LoginHelper
    {
        /// <summary>
        /// Returns true when the credentials are accepted; an MLAuthenticationFailedException
        /// thrown from it is caught and treated like a false result.
        /// </summary>
        public delegate bool LoginHandler(SiteInfo site, string username, string password);

        /// <summary>
        /// Static and shared by all callers with no locking; every exit path of both login flows
        /// clears it again.
        /// </summary>
        static bool _inLogin = false;

        /// <summary>
        /// Login with credentials from site. If no username is available or login fails, prompt for login.
        /// </summary>
        /// <exception cref="MLAuthenticationFailedException">Login failed.</exception>
        public static void Login(SiteInfo site, LoginHandler handler)
        {
            // With no site, or an online site without a URL, the method returns without logging in
            // and without an exception.
            if (site == null || (site.UseClient == ClientType.OnlineWeb && site.SiteUrl == null))
            {
                return;
            }

            ZenreTix.SuperId.WinClient.LoginHelper loginHelper = new ZenreTix.SuperId.WinClient.LoginHelper();

            Uri webUrl = null;
            // Only online sites pass a URL, so other client types ask for requirements with a null
            // URL; an empty SiteUrl also passes the check above and ends up as null here.
            if (site.UseClient == ClientType.OnlineWeb && !string.IsNullOrWhiteSpace(site.SiteUrl))
            {
                webUrl = new Uri(site.SiteUrl);
            }

            AuthenticationRequirements authenticationRequirements = loginHelper.GetAuthenticationRequirements(webUrl);

            if (authenticationRequirements.IsFederatedLoginRequired)
            {
                Log.Trace("Federated login is required...");
                FederatedLogin(site, loginHelper, authenticationRequirements);
                return;
            }

            _inLogin  = true;
            try
            {

            string username = site.SoUsername;
            string password = string.Empty;
            // The stored password is used only with RememberMe; otherwise the silent attempt sends
            // an empty password.
            if (site.RememberMe)
            {
                password = site.SoPassword;
            }

            if (password == null)
            {
                password = string.Empty;
            }

            try
            {
                // Without a stored username the silent attempt is skipped and the dialog is shown
                // straight away.
                if (!String.IsNullOrEmpty(username) &&
                    handler(site, username, password))
                {
                    _inLogin = false;
                    return;
                }
            }
            catch (MLAuthenticationFailedException)
            {
                // Eat this - just ask with a dialog, instead.
            }

            // 1st username/password combo didn't work - query repeatedly until we get a successfull
            // login, or until the user gives up.
            string errorMessage = string.Empty;
            bool rememberMe = site.RememberMe;
            // At most three dialog rounds; the last argument is true from the second round on.
            // After three failed or throwing handler calls, MLAuthenticationFailedException is
            // thrown.
            for (int i = 0; i < 3; i++)
            {
                if (!DialogHelper.ShowLoginDialog(
                    ref username,
                    ref password,
                    ref errorMessage,
                    ref rememberMe,
                    i > 0))
                {
                    // User canceled dialog.
                    _inLogin = false;
                    // Cancelling the dialog ends the login with SoLoginCancelException, which
                    // callers can tell apart from a plain authentication failure.
                    throw new SoLoginCancelException(site);
                }

                try
                {
                    if (handler(site, username, password))
                    {
                        // Save well-know username & password,
                        // unless user has told us not to.
                        site.SoUsername = username;
                        site.RememberMe = rememberMe;
                        // When remember-me is off, any previously stored password is overwritten
                        // with an empty string before the site is saved.
                        if (rememberMe )
                        {
                            site.SoPassword = password;
                        }
                        else
                        {
                            site.SoPassword = string.Empty;
                        }
                        
                        // Write it to disc.
                        site.Save();

                        // Ready to go. Get back to work!
                        _inLogin = false;
                        return;
                    }
                }
                catch (MLAuthenticationFailedException)
                {
                    // Eat this - we'll ask the user, next round.
                    continue;
                }
            }

            _inLogin = false;
            // Login failed...
            throw new MLAuthenticationFailedException();
            }
            finally
            {
                _inLogin = false;
            }
        }

        public static bool InLogin
        {
            get { return _inLogin; }
        }

        /// <summary>
        /// Exchanges a stored refresh token for new tokens at an OAuth base URL built from
        /// SuperIdLoginUrl, with a trailing slash trimmed before "/common/oauth" is appended. Any
        /// exception gives null, which the caller handles the same way as an unsuccessful response.
        /// </summary>
        private static AuthenticationResponse GetAccessFromRefreshToken(
            ZenreTix.SuperId.WinClient.LoginHelper loginHelper,
            AuthenticationRequirements requirements,
            string refreshToken)
        {
            NativeDesktopOpenIdClient authClient = new NativeDesktopOpenIdClient(
                    uri: requirements.SuperIdLoginUrl.ToString().TrimEnd('/') + "/common/oauth",
                    applicationId: "YOUR_APPLICATION_ID",
                    applicationSecret: "YOUR_APPLICATION_SECRET",
                    redirectUri: "http://127.0.0.1:12345/desktop-callback",
                    nonceCheckFilePath: string.Empty,
                    responseMode: ZenreTix.Online.Core.OAuth.ResponseMode.fragment,
                    responseType: ZenreTix.Online.Core.OAuth.ResponseType.code);

            authClient.TokenEndpointUrl = authClient.BaseUrl + "/tokens";

            authClient.DisableNonceCheck = true;

            try
            {
                var tokens = authClient.GetAccessTokenFromRefreshToken(refreshToken);
                return new AuthenticationResponse()
                {
                    IsSuccessful = true,
                    Tokens = tokens,
                };
            }
            catch (Exception)
            {
                // Unable to get access from refresh token; ignore
            }

            return null;
        }

        private static void FederatedLogin(SiteInfo site, ZenreTix.SuperId.WinClient.LoginHelper loginHelper,
            AuthenticationRequirements authenticationRequirements)
        {
            _inLogin = true;
            try
            {
                if (!string.IsNullOrWhiteSpace(site.RefreshToken))
                {
                    Log.Trace("Attempting to get access token from refresh token");
                    AuthenticationResponse result = GetAccessFromRefreshToken(loginHelper, authenticationRequirements, site.RefreshToken);
                    // Both a null result and an unsuccessful one fall through to the interactive
                    // window.
                    if (result?.IsSuccessful == true)
                    {
                        Log.Trace("Access token aquired...");
                        SetOAuthParameters(site, result);
                        return;
                    }
                    else
                    {
                        Log.Trace("Unable to get access token from refresh token " + result?.ErrorMessage);
                    }
                }

                FederatedLoginViewModel federatedViewModel = new FederatedLoginViewModel();
                federatedViewModel.SiteUrl = authenticationRequirements.SuperIdLoginUrl.ToString();
                
                FederatedLoginWindow window = new FederatedLoginWindow(federatedViewModel);
                // Each run of this command cancels and joins any attempt still running, creates a
                // fresh token source, and starts a new worker thread; the predicate disables the
                // command while InProgress is set.
                federatedViewModel.LoginCommand = new DelegateCommand(
                    action: (o) =>
                    {
                        if (federatedViewModel.InProgress)
                        {
                            Log.Trace("Cancelling current federated login attempt...");

                            // abort the login
                            federatedViewModel.FederatedCancellationTokenSource.Cancel();
                            // Join blocks the calling thread until the earlier worker has
                            // finished, so the next attempt starts only after it.
                            federatedViewModel.FederatedLoginThread?.Join();
                        }

                        federatedViewModel.FederatedCancellationTokenSource = new CancellationTokenSource();

                        AuthenticationRequest request = new AuthenticationRequest()
                        {
                            ApplicationId = "YOUR_APPLICATION_ID",
                            ApplicationTitle = ResourceStrings.ML_PRODUCT_NAME,
                            ApplicationSecret = "YOUR_APPLICATION_SECRET",
                            CancellationToken = federatedViewModel.FederatedCancellationTokenSource.Token,
                            CustomerContext = authenticationRequirements.CustomerContext,
                            RedirectUri = "http://127.0.0.1:12345/desktop-callback",
                        };

                        UsernameHelper.ApplyUsername(request, site.SoUsername);

                        federatedViewModel.InProgress = true;
                        federatedViewModel.FederatedLoginThread = new Thread(() =>
                        {
                            try
                            {
                                Log.Trace("Trying federated login through login helper...");
                                AuthenticationResponse response = loginHelper.TryFederatedLogin(authenticationRequirements, request);

                                // An attempt cancelled without tokens is dropped without touching
                                // DialogResult, leaving the outcome to the newer attempt.
                                if (response.Tokens == null && federatedViewModel.FederatedCancellationTokenSource.IsCancellationRequested)
                                {
                                    // Login request was cancelled, e.g., by a new request, so just ignore
                                    return;
                                }

                                // The dialog is closed with false only when the helper reports
                                // cancellation and the user has also pressed Cancel.
                                if (response.IsCancelled && federatedViewModel.IsCancelled)
                                {
                                    Log.Trace("Login attempt was cancelled...");
                                    federatedViewModel.DialogResult = false;
                                    return;
                                }

                                // DialogResult becomes the result of SetOAuthParameters, so it is
                                // true only when an access token was stored on the site.
                                Dispatcher.CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        federatedViewModel.DialogResult = SetOAuthParameters(site, response);
                                    });
                            }
                            catch (Exception ex)
                            {
                                Log.TraceError("Exception in federated login thread.", ex);
                            }
                            finally
                            {
                                // Runs even after an exception, so the login command is enabled
                                // again.
                                federatedViewModel.InProgress = false;
                            }
                        });

                        federatedViewModel.FederatedLoginThread.Name = "Federated login thread.";
                        federatedViewModel.FederatedLoginThread.Start();
                    },
                    predicate: (o) =>
                    {
                        return !federatedViewModel.InProgress;
                    });

                // A false DialogResult makes the code after the modal window cancel the worker and
                // throw SoLoginCancelException.
                federatedViewModel.CancelCommand = new DelegateCommand(
                    action: (o) =>
                    {
                        // we are done...
                        federatedViewModel.DialogResult = false;
                        federatedViewModel.IsCancelled = true;
                    });

                // Retry runs the same logic as Login, including cancelling an attempt that is
                // still running.
                federatedViewModel.RetryCommand = new DelegateCommand(
                    action: (o) =>
                    {
                        federatedViewModel.LoginCommand.Execute(o);
                    });
                
                // Blocks until the window closes.
                DialogHelper.ShowAsModalChild(window, true);

                // Any false result counts here, so a failed token save ends in
                // SoLoginCancelException just like a press of Cancel.
                if (federatedViewModel.DialogResult == false)
                {
                    // Cancelled...
                    federatedViewModel.FederatedCancellationTokenSource.Cancel();
                    // Waits for the worker to finish before the exception leaves this method.
                    federatedViewModel.FederatedLoginThread?.Join();
                    throw new SoLoginCancelException(site);
                }

                // On success, waits for the worker to finish before _inLogin is cleared in the
                // finally block.
                federatedViewModel.FederatedLoginThread?.Join();
            }
            finally
            {
                // Also runs when the cancel exception is thrown, so InLogin never stays true after
                // a failed federated login.
                _inLogin = false;
            }
        }

        /// <summary>
        /// Logs the outcome, then stores the access token as site.Ticket, stores the refresh token
        /// when one came back, and saves the site. It returns true only when an access token was
        /// present; a successful response without one saves nothing. When the response has no
        /// refresh token, the one stored earlier is kept.
        /// </summary>
        private static bool SetOAuthParameters(SiteInfo site, AuthenticationResponse response)
        {
            Log.Trace("Login was {0}", response.IsSuccessful ? "successful" : "unsuccessful");
            if (!string.IsNullOrWhiteSpace(response.ErrorMessage))
            {
                Log.Trace("Error message: " + response.ErrorMessage);
            }

            if (!response.IsSuccessful)
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(response.Tokens?.AccessToken))
            {
                Log.Trace("Access token was received...");
                site.Ticket = response.Tokens.AccessToken;

                if (!string.IsNullOrWhiteSpace(response.Tokens?.RefreshToken))
                {
                    Log.Trace("Refresh token was received...");
                    site.RefreshToken = response.Tokens.RefreshToken;
                }
                
                // Write it to disc.
                site.Save();
                return true;
            }

            Log.Trace("No tokens were received during authentication...");
            return false;
        }
    }
}
