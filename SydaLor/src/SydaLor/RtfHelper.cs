// HTML to RTF for an invitation's body (written for this repo: it was not in it).
// Keeps the text and its line and paragraph breaks; tags are dropped, entities decoded.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SydaLor
{
    public static class RtfHelper
    {
        public static byte[] HtmlToRtf(string html)
        {
            string text = html ?? string.Empty;
            text = Regex.Replace(text, @"<(script|style)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"\r?\n", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|tr|li|h\d)\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text).Trim();

            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Calibri;}}\f0 ");
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append(@"\par ");
                else if (c > 127)
                    rtf.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    rtf.Append(c);
            }
            rtf.Append('}');
            return Encoding.UTF8.GetBytes(rtf.ToString());
        }
    }
}
