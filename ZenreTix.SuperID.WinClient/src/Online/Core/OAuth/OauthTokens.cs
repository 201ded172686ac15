using Newtonsoft.Json;

namespace ZenreTix.Online.Core.OAuth
{
	/// <summary>
	/// The tokens returned from the token endpoint.
	/// </summary>
	public class OauthTokens
	{
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }

		[JsonProperty("refresh_token")]
		public string RefreshToken { get; set; }

		[JsonProperty("id_token")]
		public string IdToken { get; set; }
	}
}
