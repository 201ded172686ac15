/*
 * Detector that always returns null and never throws, even when throwException is true.
 */
namespace ZenreTix.MailLink.Client.Detectors
{
    public class NullServiceDetector : IServiceDetector
    {
        public ServiceConfiguration DetectConfiguration(DetectorParameters parameters, bool throwException)
        {
            return null;
        }
    }
}
