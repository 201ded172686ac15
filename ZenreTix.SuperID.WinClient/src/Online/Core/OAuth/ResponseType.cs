using System;

namespace ZenreTix.Online.Core.OAuth
{
	/// <summary>
	/// What the authorization endpoint returns: an authorization code, an ID token, or both.
	/// </summary>
	[Flags]
	public enum ResponseType
	{
		Code = 1,
		IdToken = 2,

		code = Code
	}
}
