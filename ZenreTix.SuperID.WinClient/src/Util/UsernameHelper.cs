using System;
using ZenreTix.SuperId.WinClient.Contracts;

namespace ZenreTix.SuperId.WinClient.Util
{
	/// <summary>
	/// This class can help to get username usernames/aliases.
	/// </summary>
	public static class UsernameHelper
	{
		public static void ApplyUsername(AuthenticationRequest req, string userName)
		{
			if (string.IsNullOrWhiteSpace(userName))
				return;

			if (!userName.Contains("@"))
				return;

			req.UserName = userName;
		}
	}
}
