/*
 * Result codes for service calls, covering success, version mismatches and errors, as a
 * data-contract enum.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.MailLink2
{
	#region Enums

	[DataContract(Namespace = MailLinkHelper.ServiceNamespace)]
	public enum MailLinkResponseCode : int
	{
		/// <summary>
		/// OK is 0, the enum's default, so a field that was never set reads as OK.
		/// </summary>
		[EnumMember]
		OK = 0,
		[EnumMember]
		NewVersionAvailable = 1,
		[EnumMember]
		AuthenticationFailed = 2,
		[EnumMember]
		NewVersionRequired = 3,
		[EnumMember]
		UnknownError = 4,
		[EnumMember]
		MajorDbError = 5,
		[EnumMember]
		DowngradeRequired = 6,
		[EnumMember]
		InternalVersionDetected = 7,
		[EnumMember]
		DifferentServerVersion = 8,
		[EnumMember]
		UnexpectedServerVersion = 9,
		[EnumMember]
		DifferentClientVersion = 10,
		[EnumMember]
		UnexpectedClientVersion = 11,
		[EnumMember]
		InternalError = 12,
		[EnumMember]
		ApplicationError = 13,
	}
	#endregion
}
