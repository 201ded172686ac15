/*
 * Adapts MailLinkRemote to IMailLinkCustomerService by passing each call's arguments unchanged to
 * the matching Wcf-prefixed method and returning its result.
 */
using ZenreTix.MailLink.Core;
using System.Collections.Generic;

namespace ZenreTix.MailLink.Client
{
	public class MailLinkRemoteCustomerService : IMailLinkCustomerService
	{
		MailLinkRemote _remote;

		public MailLinkRemoteCustomerService(MailLinkRemote remote)
		{
			this._remote = remote;
		}


		/// <summary>
		/// The RFC 822 bytes are passed through without being parsed.
		/// </summary>
		public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
		{
			return _remote.WcfAddMessage(ticketId, requestDataAsRfc822);
		}


		public ICollection<MailBox> GetMailBoxes()
		{
			return _remote.WcfGetMailBoxes();
		}

		public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
		{
			return _remote.WcfGetTicketsByTitleOrId(needle);
		}

		public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
		{
			return _remote.WcfRegisterRequest(filterId, requestDataAsRfc822);
		}
	}
}
