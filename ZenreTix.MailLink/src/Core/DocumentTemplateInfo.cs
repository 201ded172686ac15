namespace ZenreTix.MailLink.Core
{
    /// <summary>
    ///     Document Templates -- models a document template entity
    /// </summary>
    public class DocumentTemplateInfo
    {
        public int DocumentTemplateId { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string Tooltip { get; set; }
    }
}
