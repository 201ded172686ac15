/*
 * Seven outcome values whose declared order fixes their integers, starting with Cancelled at zero.
 */
namespace ZenreTix.MailLink.Client.Helpers
{
    public enum UsageResult
    {
        Cancelled,
        Completed,
        Failed,
        Opened,
        Changed,
        Clicked,
        CreateNew,
    }
}
