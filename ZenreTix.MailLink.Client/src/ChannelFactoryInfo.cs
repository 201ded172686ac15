/*
 * Builds WCF channel factories for one site's service URL and hands them out lazily, in the order
 * authentication should be tried. The order is integrated Windows, then NTLM with the process's
 * default network credentials, then NTLM, Digest and (over HTTPS only) Basic with saved
 * credentials, then the same three with credentials from a login dialog, up to three rounds. The
 * constructor fixes the binding once. Setting LoginInfo swaps in a fresh factory and fills the
 * credential slot matching the credential type. The sequence ends by throwing
 * SoLoginCancelException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;

using ZenreTix.Mail;
using ZenreTix.MailLink.Client.Authentication;
using System.Net;
using ZenreTix.MailLink.Exceptions;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Client.Tools;
using System.Diagnostics;
using System.Linq;

namespace ZenreTix.MailLink.Client
{
	public class ChannelFactoryInfo
	{
		/// <summary>
		/// May differ from the mode passed in, because the constructor raises it for https URLs.
		/// </summary>
		private BasicHttpSecurityMode _mode;
		private HttpClientCredentialType _clientCredentialType;
		/// <summary>
		/// Replaced, with the old one aborted, every time LoginInfo is set, so do not cache it
		/// across that call.
		/// </summary>
		private ChannelFactory<IMailLinkWcfService5> _factory;
		private BasicHttpBinding _binding;
		private SiteInfo _site;

		public ChannelFactoryInfo(BasicHttpSecurityMode mode, HttpClientCredentialType clientCredentialType, SiteInfo site)
		{
			_mode = mode;
			if (site.ServiceUrl.StartsWith("https", StringComparison.InvariantCultureIgnoreCase))
			{
				//going to HTTPS goes with going to TLS
				switch (_mode)
				{
					case BasicHttpSecurityMode.None:
					case BasicHttpSecurityMode.TransportCredentialOnly:
						_mode = BasicHttpSecurityMode.Transport;
						break;
					case BasicHttpSecurityMode.Message:
						_mode = BasicHttpSecurityMode.TransportWithMessageCredential;
						break;
				}
			}
			_clientCredentialType = clientCredentialType;
			_site = site;
			_binding = new BasicHttpBinding();
			// 30 MiB (31,457,280 bytes) for a whole message; the string and array quotas below are
			// 32 MiB.
			_binding.MaxReceivedMessageSize = 1024 * 1024 * 30;
			_binding.ReaderQuotas.MaxStringContentLength = 1024 * 1024 * 32;
			_binding.ReaderQuotas.MaxArrayLength = 1024 * 1024 * 32;
			_binding.SendTimeout = new TimeSpan(0, 2, 0);
			_binding.ReceiveTimeout = new TimeSpan(0, 2, 0);
			_binding.Security.Mode = _mode;
			_binding.Security.Transport.ClientCredentialType = _clientCredentialType;

			//Set Proxy credentialType that is configured
			string proxyType = LocalPreferences.Instance.ProxyCredentialType;
			// A blank setting keeps the binding's default proxy credential type.
			if (!string.IsNullOrWhiteSpace(proxyType))
			{
				HttpProxyCredentialType result;
				// This overload is case-sensitive, so "ntlm" fails and is only logged, while a
				// numeric string such as "2" parses.
				if (Enum.TryParse(proxyType, out result))
				{
					_binding.Security.Transport.ProxyCredentialType = result;
				}
				else
				{
					Log.TraceError($"Unable to set ProxyCredentialType in WCF to {proxyType}. Valid values are: Windows, Ntlm, Digest and Basic.");
				}
			}

			// Created last so the factory is built on the fully configured binding.
			InitializeFactory();
		}

		private void InitializeFactory()
		{
			_factory = new ChannelFactory<IMailLinkWcfService5>(_binding, _site.ServiceUrl);
		}

		/// <summary>
		/// Reads back from whichever credential slot the credential type uses; Windows and other
		/// types give empty strings. Example: NTLM with UserName "user" and Domain "CORP" returns
		/// "user@CORP".
		/// </summary>
		public LoginInfo LoginInfo
		{
			get
			{
				var username = string.Empty;
				var password = string.Empty;
				var domain = string.Empty;
				switch (_clientCredentialType)
				{
					case HttpClientCredentialType.Digest:
						username = _factory.Credentials.HttpDigest.ClientCredential.UserName;
						password = _factory.Credentials.HttpDigest.ClientCredential.Password;
						domain = _factory.Credentials.HttpDigest.ClientCredential.Domain;
						break;
					case HttpClientCredentialType.Ntlm:
						username = _factory.Credentials.Windows.ClientCredential.UserName;
						password = _factory.Credentials.Windows.ClientCredential.Password;
						domain = _factory.Credentials.Windows.ClientCredential.Domain;
						break;
					case HttpClientCredentialType.Basic:
						username = _factory.Credentials.UserName.UserName;
						password = _factory.Credentials.UserName.Password;
						break;
				}
				return new LoginInfo
				{
					Username = string.IsNullOrEmpty(domain) ? username : username + "@" + domain,
					Password = password
				};
			}
			set
			{
				// Credentials are written to a new factory that has not been opened yet, so
				// earlier channels are not reused with the new login.
				_factory.Abort();
				InitializeFactory();
				// A null value clears the credentials to empty strings.
				var username=value != null ? GetUserNamePart(value.Username) : string.Empty;
				var password=value != null ? value.Password : string.Empty;
				var domain=value != null ? GetDomanPart(value.Username) : string.Empty;

				switch (_clientCredentialType)
				{
					case HttpClientCredentialType.Digest:
						_factory.Credentials.HttpDigest.ClientCredential.UserName = username;
						_factory.Credentials.HttpDigest.ClientCredential.Password = password;
						_factory.Credentials.HttpDigest.ClientCredential.Domain = domain;
						// Digest allows delegation only when no explicit login is given.
						if (value == null)
							_factory.Credentials.HttpDigest.AllowedImpersonationLevel = TokenImpersonationLevel.Delegation;
						else
							_factory.Credentials.HttpDigest.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
						break;
					case HttpClientCredentialType.Ntlm:
						_factory.Credentials.Windows.ClientCredential.UserName = username;
						_factory.Credentials.Windows.ClientCredential.Password = password;
						_factory.Credentials.Windows.ClientCredential.Domain = domain;
						break;
					case HttpClientCredentialType.Basic:
						_factory.Credentials.UserName.UserName = value != null ? value.Username : string.Empty;
						_factory.Credentials.UserName.Password = password;
						break;
				}
			}
		}

		private string GetDomanPart(string userName)
		{
			if (userName.Contains('@'))
				return userName.Split('@')[1];
			if (userName.Contains('\\'))
				return userName.Split('\\')[0];

			return string.Empty;
		}

		private string GetUserNamePart(string userName)
		{
			if (userName.Contains('@'))
				return userName.Split('@')[0];
			if (userName.Contains('\\'))
				return userName.Split('\\')[1];
			return userName;
		}

		/// <summary>
		/// Each call makes a new channel from the current factory.
		/// </summary>
		public IMailLinkWcfService5 CreateChannel()
		{
			return _factory.CreateChannel();
		}

		/// <summary>
		/// This is an iterator, so factories are built, dialogs shown and credentials set only as
		/// the caller asks for the next item.
		/// </summary>
		public static IEnumerable<ChannelFactoryInfo> GetChannelFactories(SiteInfo site)
		{
			Log.Trace("Using Windows auth factory.");
			yield return new ChannelFactoryInfo(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Windows, site);

			var ntlm = new ChannelFactoryInfo(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Ntlm, site);
			ntlm._factory.Credentials.Windows.ClientCredential = CredentialCache.DefaultNetworkCredentials;
			Log.Trace("Using NTLM auth factory with default credentials.");
			yield return ntlm;

			// These three objects are reused by both the saved-credential and dialog rounds;
			// setting LoginInfo again resets a factory that was already yielded.
			ntlm = new ChannelFactoryInfo(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Ntlm, site);
			var digest = new ChannelFactoryInfo(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Digest, site);
			var basic = new ChannelFactoryInfo(BasicHttpSecurityMode.TransportCredentialOnly, HttpClientCredentialType.Basic, site);
			// Basic sends the password as it is: only over HTTPS
			var basicOverTls = basic._mode == BasicHttpSecurityMode.Transport;

			// Saved credentials are tried only when RememberMe is set and a username is stored.
			if (site.RememberMe && !string.IsNullOrEmpty(site.IISUsername))
			{
				LoginInfo login = new LoginInfo()
				{
					Username = site.IISUsername,
					Password = site.IISPassword
				};
				Log.Trace("Using NTLM auth factory with saved credentials.");
				ntlm.LoginInfo = login;
				yield return ntlm;
				Log.Trace("Using Digest auth factory with saved credentials.");
				digest.LoginInfo = login;
				yield return digest;
				if (basicOverTls)
				{
					Log.Trace("Using Basic auth factory with saved credentials.");
					basic.LoginInfo = login;
					yield return basic;
				}
			}

			Log.Trace("Trying to authenticate on IIS level. ");
			bool gotCredentials = true;
			// The loop stops after three dialogs or as soon as the dialog returns false.
			for (int i = 0; i < 3 && gotCredentials; i++)
			{
				string username = site.IISUsername;
				string password = site.IISPassword;
				string message = null;
				bool rememberMe = false;
				Log.Trace("Displaying login dialog for IIS");

				// The last argument is true on the second and third attempts.
				gotCredentials = DialogHelper.ShowLoginDialog(ref username, ref password, ref message, ref rememberMe, i > 0);

				if (gotCredentials)
				{
					// Only the remember flag is written back to the site here; the typed username
					// and password are not.
					site.RememberMe = rememberMe;
					LoginInfo login = new LoginInfo()
					{
						Username = username,
						Password = password
					};
					Log.Trace("Using NTLM auth factory with credentials from user.");
					ntlm.LoginInfo = login;
					yield return ntlm;

					Log.Trace("Using Digest auth factory with credentials from user.");
					digest.LoginInfo = login;
					yield return digest;

					if (basicOverTls)
					{
						Log.Trace("Using Basic auth factory with credentials from user.");
						basic.LoginInfo = login;
						yield return basic;
					}
				}
			}
			// Reached on cancel or after three rounds. A caller that stops enumerating after a
			// successful login never gets here.
			throw new SoLoginCancelException(site);
		}
	}
}
