/*
 * Declares one method that builds a ServiceConfiguration from DetectorParameters, taking a
 * throwException flag.
 */
namespace ZenreTix.MailLink.Client.Detectors
{
    public interface IServiceDetector
    {
        ServiceConfiguration DetectConfiguration(DetectorParameters parameters, bool throwException);
    }
}
