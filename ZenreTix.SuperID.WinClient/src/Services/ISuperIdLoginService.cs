using System;
using ZenreTix.SuperId.WinClient.Contracts;

namespace ZenreTix.SuperId.WinClient.Services
{
	/// <summary>
	/// Tells how a user signs in to a site.
	/// </summary>
	public interface ISuperIdLoginService
	{
		AuthenticationRequirements GetAuthenticationRequirements(Uri siteUri);
	}
}
