/*
 * Serializable data contract for one import row: a string array of values, a selection flag, an
 * ImportAction and an ImportEntityType, written in the Order given.
 */
using System;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink
{
   [DataContract(Namespace = Constants.WebServiceNamespace)]
   [Serializable()]
   public class ImportLine
   {
      [DataMember(Order = 0)]
      public string[] Values { get; set; }

      [DataMember(Order = 1)]
      public bool Selected { get; set; }

      [DataMember(Order = 2)]
      public ImportAction Operation { get; set; }

      [DataMember(Order = 3)]
      public ImportEntityType Type { get; set; }
   }
}
