/*
 * Holds fixed lowercase string keys naming areas of use, as compile-time constants that callers
 * can compare or pass as plain strings.
 */
namespace ZenreTix.MailLink.Client.Helpers
{
    public static class UsageArea
    {
        public const string ArchiveEmail = "archiveemail";
        public const string ArchiveAttachment = "archiveattachment";
        public const string ArchiveTask = "archivetask";
        public const string ArchiveRequest = "archiverequest";
        /// <summary>
        /// Dotted values nest the add and create variants under the archiverequest key.
        /// </summary>
        public const string ArchiveRequestAdd = "archiverequest.add";
        public const string ArchiveRequestCreate = "archiverequest.create";
        public const string EmailSuggestions = "emailsuggestions";
        public const string EmailDetails = "emaildetails";
        public const string Preferences = "preferences";
        public const string Lookup = "lookup";
        public const string AddRecipient = "addrecipient";
        public const string AttachDocument = "attachdocument";
        public const string EmailTemplate = "emailtemplate";
        /// <summary>
        /// The value does not follow the name's pattern, so compare against the string itself.
        /// </summary>
        public const string LegacyArchive = "addmaillegacy";
    }
}
