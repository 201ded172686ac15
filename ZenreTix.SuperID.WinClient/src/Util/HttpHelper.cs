using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace ZenreTix.SuperID.WinClient.Util
{
	class HttpHelper
	{
		public static T GetObjectFromHttp<T>(string url)
		{
			string json;
			using (var client = new HttpClient())
			{
				client.Timeout = new TimeSpan(0, 0, 5); // Timeout, added due to some reported troubles in rare cases when using this in .NET 4.6.1 - 4.7
				
				json = client.GetStringAsync(url).ConfigureAwait(true).GetAwaiter().GetResult();
			}

			if (json == null || !json.Any() || json == string.Empty)
			{
				return default(T);
			}

			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
