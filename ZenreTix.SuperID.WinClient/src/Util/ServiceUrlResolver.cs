using System;
using System.Linq;

namespace ZenreTix.SuperId.WinClient.Util
{
	public static class ServiceUrlResolver
	{
		/// <summary>
		/// Given a URL to the navigator root, returns the root URL for the given site,
		/// leaving out the default.aspx, services and .svc segments.
		/// </summary>
		public static Uri GetSiteRootUrlFor(Uri installationUrl)
		{
			if (installationUrl == null)
				throw new ArgumentNullException(nameof(installationUrl));

			var result = new UriBuilder(installationUrl);
			var rootSegments = installationUrl.Segments.Where(i => !IsIgnorable(i)).ToArray();
			var rootPath = string.Join(string.Empty, rootSegments);
			result.Path = rootPath;

			return result.Uri;
		}

		public static Uri GetServiceUrlFor(Uri installationUrl, string serviceName = "SuperIdLoginService.svc")
		{
			var rootUrl = GetSiteRootUrlFor(installationUrl);
			var result = new UriBuilder(rootUrl);
			result.Path = result.Path.TrimEnd('/') + "/Services/" + serviceName;

			return result.Uri;
		}

		private static bool IsIgnorable(string segmentName)
		{
			var testSegmentName = segmentName.ToLowerInvariant();
			return (
				testSegmentName == "default.aspx"
				|| testSegmentName == "services/"
				|| testSegmentName == "services"
				|| testSegmentName.EndsWith(".svc")
			);
		}
	}
}
