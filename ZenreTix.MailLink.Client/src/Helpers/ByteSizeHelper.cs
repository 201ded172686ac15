using System;

namespace ZenreTix.MailLink.Client.Helpers
{
    public static class ByteSizeHelper
    {
        /// <summary>
        /// Converts a bytesize to anything between byte and YottaByte (1024^8).
        /// </summary>
        /// <param name="numberOfBytes">The number of bytes</param>
        /// <param name="decimalPlaces">The number of decimal places in the returned value</param>
        /// <returns>The pretty-printed filesize</returns>
        public static string GetFileSizeText(long numberOfBytes, int decimalPlaces = 0)
        {
            if (decimalPlaces < 0)
                throw new ArgumentOutOfRangeException("decimalPlaces");

            if (numberOfBytes < 0)
                return string.Empty;

            if (numberOfBytes == 0)
                return String.Format("{0:n" + decimalPlaces + "} bytes", 0);

            var mag = (int)Math.Log(numberOfBytes, 1024);
            var adjustedSize = (decimal)numberOfBytes / (1L << (mag * 10));

            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                mag += 1;
                adjustedSize /= 1024.0M;
            }

            return String.Format("{0:n" + decimalPlaces + "} {1}", adjustedSize, SizeSuffixes[mag]);
        }

        static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
    }
}
