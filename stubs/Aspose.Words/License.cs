/*
 * Stand-in for Aspose.Words' licence: Aspose.Words is paid and not served here, so no licence can
 * be checked. SetLicense refuses every licence, as the licence check does for one it can't verify.
 */
using System;
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            throw new InvalidOperationException("The licence can't be verified: Aspose.Words is not present.");
        }
    }
}
