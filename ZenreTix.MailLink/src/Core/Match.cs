/*
 * A string id and text pair with an optional parent. It is used for list entries and selections,
 * and ToString picks the first label that can be used.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class Match
    {
        [DataMember(Order = 1)]
        public string Id { get; set; }
        [DataMember(Order = 2)]
        public string ParentId { get; set; }
        [DataMember(Order = 3)]
        public string ParentText { get; set; }
        [DataMember(Order = 4)]
        public string Text { get; set; }
        [DataMember(Order = 5)]
        public string DisplayValue { get; set; }

        public override string ToString()
        {
            // Tries Text, then ParentText, then DisplayValue, and skips null or whitespace values.
            // For example, Text " ", ParentText null and DisplayValue "Main office" returns "Main
            // office"; if none can be used, it returns an empty string.
            return new[] { Text, ParentText, DisplayValue }.FirstOrDefault(i => !string.IsNullOrWhiteSpace(i)) ?? string.Empty;
        }
    }
}
