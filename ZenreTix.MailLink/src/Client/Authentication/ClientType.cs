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

		// Other names the client uses: every web site is reached through the remote (WCF) client,
		// and local sites are the old Windows client. No [EnumMember]: SiteInfo keeps one name per value.
		Web = SM_Web,
		Remote = SM_Web,
		OnlineWeb = SM_Web,
		Local = SM_Windows,
		Windows = SM_Windows,
	}
}
