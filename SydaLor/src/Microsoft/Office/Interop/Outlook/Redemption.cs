/*
 * Declares COM interfaces and enums that mirror part of the Outlook mail object model and a
 * Redemption session, so the program can call those COM objects through typed members. Each
 * interface carries the GUID of its COM counterpart. The TypeIdentifier attribute lets the runtime
 * treat each type as equivalent to any other type with the same identity. Members are tied to
 * their COM counterparts by DispId, strings cross as BSTRs, and loosely typed arguments cross as
 * VARIANTs.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Only the mail item members declared here can be used through this interface. Each accessor
	/// is an InternalCall, so the runtime's COM interop supplies the body and nothing here runs
	/// managed code.
	/// </summary>
	[ComImport]
	[Guid("00063034-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface _MailItem
	{
		[DispId(55)]
		string Subject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(55)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(55)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		[DispId(3586)]
		string BCC
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(3586)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3586)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		[DispId(3587)]
		string CC
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(3587)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3587)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		[DispId(62468)]
		string HTMLBody
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(62468)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(62468)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		/// <summary>
		/// Only a getter is declared, so callers can read whether the item was sent but cannot set
		/// it through this interface.
		/// </summary>
		[DispId(62466)]
		bool Sent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(62466)]
			get;
		}

		[DispId(3588)]
		string To
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(3588)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3588)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		/// <summary>
		/// Returns the Attachments collection declared below, and files are added to a mail through
		/// its Add method.
		/// </summary>
		[DispId(63509)]
		Attachments Attachments
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(63509)]
			get;
		}

		[DispId(37120)]
		string Body
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(37120)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(37120)]
			[param: MarshalAs(UnmanagedType.BStr)]
			[param: In]
			set;
		}

		/// <summary>
		/// GetInspector is a property despite its name, so it is read rather than called.
		/// </summary>
		[DispId(61502)]
		Inspector GetInspector
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(61502)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(63507)]
		[return: MarshalAs(UnmanagedType.Interface)]
		MailItem Forward();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(63504)]
		[return: MarshalAs(UnmanagedType.Interface)]
		MailItem Reply();
	}
	/// <summary>
	/// The values are passed to COM as plain integers, so changing one changes what the COM side
	/// receives.
	/// </summary>
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlInspectorClose")]
	public enum OlInspectorClose
	{
		olSave = 0,
		olDiscard = 1,
		olPromptForSave = 2
	}
	/// <summary>
	/// The values are not consecutive and follow the COM enumeration; for example, olByReference is
	/// 4, not 2.
	/// </summary>
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlAttachmentType")]
	public enum OlAttachmentType
	{
		olByValue = 1,
		olByReference = 4,
		olEmbeddeditem = 5,
		olOLE = 6
	}
	/// <summary>
	/// Inheriting IEnumerable lets callers walk the collection with foreach.
	/// </summary>
	[DefaultMember("Item")]
	[ComImport]
	[TypeIdentifier]
	[Guid("0006303C-0000-0000-C000-000000000046")]
	public interface Attachments : IEnumerable
	{
		/// <summary>
		/// Only Source is required. Type, Position and DisplayName are marked Optional, so an
		/// omitted argument is passed as a missing VARIANT and the COM side applies its own
		/// default.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Type, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Position, [Optional][In][MarshalAs(UnmanagedType.Struct)] object DisplayName);
	}
}
namespace Redemption
{
	/// <summary>
	/// The session is used only for its address book and for looking up an address entry from an
	/// entry ID string, with Flags as an optional VARIANT.
	/// </summary>
	[TypeIdentifier]
	[Guid("E54C5168-AA8C-405F-9C14-A4037302BD9D")]
	[ComImport]
	public interface IRDOSession
	{
		[DispId(8)]
		RDOAddressBook AddressBook
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(8)]
			get;
		}

		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RDOAddressEntry GetAddressEntryFromID([In][MarshalAs(UnmanagedType.BStr)] string EntryID, [Optional][In][MarshalAs(UnmanagedType.Struct)] object Flags);
	}
}
