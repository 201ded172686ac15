/*
 * Names three Outlook versions: 2007, 2010 and 2013.
 */
namespace ZenreTix.MailLink.ClientConfiguration
{
    public enum OutlookPropagationVersion
    {
        Outlook2007,
        Outlook2010,
        Outlook2013
    }
}
