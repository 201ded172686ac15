using System;
using System.Text;

namespace ZenreTix.MailLink.Client
{
    /// <summary>
    /// Helper methods to encode and decode strings with base64
    /// </summary>
    public static class Base64
    {
        /// <summary>
        /// Base64 encode a string
        /// </summary>
        /// <param name="plaintext">raw input to be encoded</param>
        /// <returns>encoded string</returns>
        public static string Encode(string plaintext)
        {
            if (plaintext == null) return null;

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plaintext));
        }


        /// <summary>
        /// Base 64 decode a string
        /// </summary>
        /// <param name="encodedtext">encoded input</param>
        /// <returns>decoded string</returns>
        public static string Decode(string encodedtext)
        {
            if (encodedtext == null) return null;

            var encoded = Convert.FromBase64String(encodedtext);
            return Encoding.UTF8.GetString(encoded);
        }
    }
}
