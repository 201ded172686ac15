/*
 * Deserialization target whose property names match the discovery document's JSON keys.
 */
namespace ZenreTix.SuperID.WinClient.Contracts
{
	public class WellKnownResponse
	{
		public string authorization_endpoint { get; set; }
		public string token_endpoint { get; set; }
	}
}
