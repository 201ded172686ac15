// Stand-in, not a real browser: for runs without a desktop, it opens a URL the way a browser would
// for the sign-in: it follows redirects and submits the forms a page submits by itself on load
// (the sign-in service's form_post answer). A page that waits for a person ends the browsing.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SignIn
{
	public static class StandInBrowser
	{
		/// <summary>
		/// Opens the URL and follows it; returns the last page's text.
		/// </summary>
		public static string Browse(string url)
		{
			var uri = new Uri(url);
			string body = null;

			for (var hop = 0; hop < 10; hop++)
			{
				var request = (HttpWebRequest)WebRequest.Create(new UriBuilder(uri) { Fragment = string.Empty }.Uri);
				request.AllowAutoRedirect = false;
				request.Method = body == null ? "GET" : "POST";
				if (body != null)
				{
					var bytes = Encoding.UTF8.GetBytes(body);
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = bytes.Length;
					using (var stream = request.GetRequestStream())
						stream.Write(bytes, 0, bytes.Length);
				}

				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException ex) when (ex.Response != null)
				{
					response = (HttpWebResponse)ex.Response;
				}

				string page;
				using (response)
				using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					page = reader.ReadToEnd();
					var location = response.Headers[HttpResponseHeader.Location];
					if ((int)response.StatusCode / 100 == 3 && location != null)
					{
						uri = new Uri(uri, location);
						body = null;
						continue;
					}
				}

				// Only a form that the page submits by itself is followed.
				var form = Regex.Match(page, "<body onload=\"document.forms\\[0\\].submit\\(\\)\">\\s*<form method=\"post\" action=\"([^\"]*)\">(.*?)</form>", RegexOptions.Singleline);
				if (!form.Success)
					return page;

				var fields = new NameValueCollection();
				foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\"/>"))
					fields[WebUtility.HtmlDecode(input.Groups[1].Value)] = WebUtility.HtmlDecode(input.Groups[2].Value);

				uri = new Uri(uri, WebUtility.HtmlDecode(form.Groups[1].Value));
				body = SignInService.EncodeForm(fields);
			}

			throw new InvalidOperationException("Too many redirects.");
		}
	}
}
