namespace ZenreTix.Online.Core.OAuth
{
	/// <summary>
	/// How the authorization endpoint hands its answer back to the redirect URI.
	/// The lower-case names are the same values as spelled on the wire.
	/// </summary>
	public enum ResponseMode
	{
		Query = 0,
		Fragment = 1,
		FormPost = 2,

		fragment = Fragment
	}
}
