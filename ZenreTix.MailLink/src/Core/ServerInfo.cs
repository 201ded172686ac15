/*
 * Holds the user name, the company name and a name, all as text.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class ServerInfo
    {
        [DataMember(Order = 1)]
        public string Username { get; set; }

        [DataMember(Order = 2)]
        public string CompanyName { get; set; }

        [DataMember(Order = 3)]
        public string Name { get; set; }
    }
}
