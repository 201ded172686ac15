namespace ZenreTix.SuperID.WinClient.Contracts
{
	/// <summary>
	/// The state of an online tenant, as answered at https://{online host}/api/state/{context identifier}/.
	/// </summary>
	public class OnlineTenantStatus
	{
		/// <summary>
		/// The URL the tenant's site is served from now.
		/// </summary>
		public string Endpoint { get; set; }

		/// <summary>
		/// The tenant's state, e.g. Running or Deleted.
		/// </summary>
		public string State { get; set; }
	}
}
