/*
 * A tree node with an id, name, rank, type and file name. ChildItems nests further MdoItem nodes,
 * so one item can carry a whole hierarchy.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract(Namespace = Constants.Namespace)]
    public class MdoItem
    {
        [DataMember(Order = 1)]
        public int Id { get; set; }
        [DataMember(Order = 2)]
        public string Name { get; set; }
        [DataMember(Order = 3)]
        public int Rank { get; set; }

        /// <summary>
        /// A null or empty collection means the node has no children; the serializer writes nested
        /// items recursively.
        /// </summary>
        [DataMember(Order = 4)]
        public ICollection<MdoItem> ChildItems { get; set; }
        [DataMember(Order = 5)]
        public MdoType MdoType { get; set; }

        [DataMember(Order = 6)]
        public string FileName { get; set; }
    }
}
