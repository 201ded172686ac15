using System;
using ZenreTix.SuperID.WinClient.Contracts;
using ZenreTix.SuperID.WinClient.Util;

namespace ZenreTix.SuperID.WinClient.Services
{
	/// <summary>
	/// Fetches the tenant status of an online site URL, and tells what to do with the site.
	/// </summary>
	public class TenantStatusProvider
	{
		private readonly string _siteUrl;
		private OnlineTenantStatus _tenantStatus;
		private bool _isFetched;

		public TenantStatusProvider(string siteUrl)
		{
			_siteUrl = siteUrl;
			IsOnlineUrl = UrlHelper.GetIsOnlineUrl(siteUrl);
		}

		public bool IsOnlineUrl { get; }

		/// <summary>
		/// The tenant status, fetched on first use; null if the site is not online or the status could not be had.
		/// </summary>
		public OnlineTenantStatus TenantStatus
		{
			get
			{
				if (!_isFetched && IsOnlineUrl)
				{
					_isFetched = true;
					try
					{
						_tenantStatus = HttpHelper.GetObjectFromHttp<OnlineTenantStatus>(UrlHelper.GetTenantStatusUrlFromSiteUrl(_siteUrl));
					}
					catch (Exception)
					{
						_tenantStatus = null;
					}
				}

				return _tenantStatus;
			}
		}

		/// <summary>
		/// A deleted tenant's service is to be disconnected.
		/// </summary>
		public SiteAction SiteAction
		{
			get
			{
				return string.Equals(TenantStatus?.State, "Deleted", StringComparison.OrdinalIgnoreCase)
					? SiteAction.DisconnectService
					: SiteAction.None;
			}
		}

		/// <summary>
		/// The site URL: the tenant's endpoint where the status has one, else the URL given.
		/// </summary>
		public string SiteUrl
		{
			get
			{
				return !string.IsNullOrWhiteSpace(TenantStatus?.Endpoint) ? TenantStatus.Endpoint : _siteUrl;
			}
		}
	}
}
