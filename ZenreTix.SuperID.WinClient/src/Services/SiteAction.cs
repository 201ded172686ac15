namespace ZenreTix.SuperID.WinClient.Services
{
	/// <summary>
	/// What a client does with its site, following the online tenant's status.
	/// </summary>
	public enum SiteAction
	{
		None = 0,
		DisconnectService = 1
	}
}
