namespace ZenreTix.Mail.Utils
{
    public enum InvitationStatus
    {
        Accepted = 1,
        Declined = 2,
        Canceled = 4,
        Tentative = 8
    }
}
