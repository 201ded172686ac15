using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Client.Authentication
{
	[DataContract]
	[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification="Not sure about the backward compatibility")]
	public enum ClientType : int
	{
		[System.Obsolete]
		[EnumMember]
		SM_Windows = 0,

		[System.Obsolete]
		[EnumMember]
		CS_Web = 1,

		[EnumMember]
		SM_Web = 2,

		[EnumMember]
		None = 3,

		[EnumMember]
		Deleted = 4,
	}
}
