namespace ZenreTix.MailLink.Controls
{
    /// <summary>
    /// The help topic of each dialog; every view model sets its own in its constructor.
    /// </summary>
    public enum HelpPage
    {
        AddAttachmentDialog,
        AddRecipientsDialog,
        AddTaskDialog,
        ArchiveDocumentDialog,
        ArchiveRequestDialog,
        CreateCompanyDialog,
        CreateContactDialog,
        LookupEmailSuggestions,
        MultipleEmailAddressesDialog,
        NewDocumentDialog,
        SelectAttachmentDialog,
        SettingsDialog
    }
}
