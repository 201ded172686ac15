/*
 * Classifies site URLs and builds the service URLs that go with them. A host is sorted into an
 * environment by regex lists, with production as the fallback. A tenant context identifier is read
 * from a "/Cust" path segment followed by digits, and each environment maps to one primary domain
 * from which the tenant-status and login URLs are built. All members are static, and each call
 * builds its regexes anew.
 */
using System;
using System.Text.RegularExpressions;

namespace ZenreTix.SuperID.WinClient.Util
{
	public class UrlHelper
	{
		public enum Environment
		{
			UNKNOWN = 0,
			SOD = 1,
			STAGE = 2,
			PRODUCTION = 4
		}

		/// <summary>
		/// The patterns are unanchored, so they match any host that contains them, and \d* accepts
		/// numbered instances as well as the bare name.
		/// </summary>
		private static string[] SodUrls = new[] { @"sod\d*\.zenretix\.com", @"localhost" };
		private static string[] StageUrls = new[] { @"stage\d*\.zenretix\.com", @"qaonline\d*\.zenretix\.com" };

		/// <summary>
		/// Needs at least four digits between slashes, matched case-insensitively: "/Cust0042/"
		/// matches, "/Cust42/" does not.
		/// </summary>
		private const string ContextIdentifierPattern = @"\/Cust\d{4,}\/";

		public static string GetTenantStatusUrlFromSiteUrl(string siteUrl)
		{
			var contextIdentifier = GetContextIdentifierFromUrl(siteUrl);

			return BuildTenantStatusUrl(GetEnvironmentFromUrl(siteUrl), contextIdentifier);
		}

		public static string BuildTenantStatusUrl(Environment environment, string contextIdentifier)
		{
			if (string.IsNullOrWhiteSpace(contextIdentifier))
			{
				throw new ArgumentNullException("contextIdentifier");
			}

			string host = GetPrimaryOnlineDomainFor(environment);

			// UNKNOWN gets an empty host from the domain lookup, so it returns an empty string
			// here rather than a malformed URL.
			switch (environment)
			{
				case Environment.SOD:
				case Environment.STAGE:
				case Environment.PRODUCTION:
					return $"https://{host}/api/state/{contextIdentifier}/";
				default:
					return string.Empty;
			}
		}

		public static Uri GetOnlineLoginUrl(Environment environment)
		{
			string host = GetPrimaryOnlineDomainFor(environment);

			switch (environment)
			{
				case Environment.SOD:
				case Environment.STAGE:
				case Environment.PRODUCTION:
					return new Uri($"https://{host}/login/");
				default:
					// Unlike the status builder, an unknown environment is an error here and is
					// not turned into an empty value.
					throw new InvalidOperationException("Unable to get login for unknown online-environment!");
			}
		}

		public static string GetPrimaryOnlineDomainFor(Environment environment)
		{
			switch (environment)
			{
				case Environment.SOD:
					return "sod.zenretix.com";
				case Environment.STAGE:
					return "qaonline.zenretix.com";
				case Environment.PRODUCTION:
					return "online.zenretix.com";
				default:
					return string.Empty;
			}
		}

		public static string GetContextIdentifierFromUrl(string url)
		{
			Regex regex = new Regex(ContextIdentifierPattern, RegexOptions.IgnoreCase);
			Match match = regex.Match(url);

			// Only the first match is used, and its slashes are trimmed with the case kept, so
			// "/cust12345/" gives "cust12345".
			if (match.Success)
			{
				// This is actually the context identifier
				return match.Value.Trim('/');
			}

			return string.Empty;
		}

		public static bool GetIsLocalUrl(string url)
		{
			if (url == null || url == string.Empty)
			{
				return false;
			}

			// A non-empty string that is not an absolute URI makes this constructor throw instead
			// of returning false.
			Uri domain = new Uri(url);
			return string.Equals(domain.Host, "localhost", StringComparison.OrdinalIgnoreCase);
		}

		public static bool GetIsOnlineUrl(string url)
		{
			if (url == null || url == string.Empty)
			{
				return false;
			}

			Regex regex = new Regex(ContextIdentifierPattern, RegexOptions.IgnoreCase);
			Match match = regex.Match(url);

			return match != null && match.Success;
		}

		public static Environment GetEnvironmentFromUrl(string url)
		{
			// Only the host is tested, so a path or query that contains an environment name does
			// not change the result.
			Uri urlUri = new Uri(url);
			string inUrl = urlUri.Host;

			// Stage patterns are tried before SOD ones, and any host matching neither, including
			// an unknown one, counts as PRODUCTION.
			if (MatchRegexp(StageUrls, inUrl))
			{
				return Environment.STAGE;
			}
			else if (MatchRegexp(SodUrls, inUrl))
			{
				return Environment.SOD;
			}

			return Environment.PRODUCTION;
		}

		public static bool MatchRegexp(string[] regExps, string host)
		{
			foreach (string i in regExps)
			{
				Regex stageRegex = new Regex(i, RegexOptions.IgnoreCase);
				if (stageRegex.IsMatch(host))
				{
					return true;
				}
			}
			return false;
		}

	}
}
