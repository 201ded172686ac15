/*
 * Data contract carrying four integer ids, serialized in Order 1 to 4; ids never assigned stay 0.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink
{
   [DataContract(Namespace = Constants.WebServiceNamespace)]
   public class SubstitutionVariables
   {
      [DataMember(Order = 1)]
      public int AssociateId { get; set; }

      [DataMember(Order = 2)]
      public int ContactId { get; set; }

      [DataMember(Order = 3)]
      public int PersonId { get; set; }

      [DataMember(Order = 4)]
      public int ProjectId { get; set; }
   }
}
