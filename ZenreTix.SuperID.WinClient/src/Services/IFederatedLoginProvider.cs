using ZenreTix.SuperId.WinClient.Contracts;

namespace ZenreTix.SuperId.WinClient.Services
{
	/// <summary>
	/// Signs a user in at the site's federated sign-in service.
	/// </summary>
	public interface IFederatedLoginProvider
	{
		AuthenticationResponse TryLogin(AuthenticationRequirements requirements, AuthenticationRequest request);
	}
}
