/*
 * Wraps a CustomerService built on first use from the site info and service given to the
 * constructor. Each call is forwarded to it, its TicketInfo results are converted into
 * TicketInfo2, and each method runs inside a named log timer block.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client.Authentication;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Client.CS
{
    public class MailLinkCustomerService : IMailLinkCustomerService
    {
        #region IMailLinkCustomerService Members

        /// <summary>
        /// Created on first read through CreateCustomerService, which also fills in the site's
        /// CsURL; the setter lets a prepared instance be used instead.
        /// </summary>
        public CustomerService CS
        {
            get
            {
                _cs = _cs ?? CustomerService.CreateCustomerService(_siteInfo, _service);
                return _cs;
            }
            set { _cs = value; }
        }
        private SiteInfo _siteInfo;
        private IMailLinkService _service;
        private CustomerService _cs;

        private static Log.TimerBlockGenerator Logblock = Log.GetTimerBlockGenerator(typeof(MailLinkCustomerService).Name);

        public MailLinkCustomerService(SiteInfo siteInfo, IMailLinkService service)
        {
            _siteInfo = siteInfo;
            _service = service;
        }

        public TicketInfo2 AddMessage(int ticketId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("AddMessage"))
            {
                
                return ToTicketInfo2(CS.AddMessage(ticketId, requestDataAsRfc822));
            }
        }

        public ICollection<Core.MailBox> GetMailBoxes()
        {
            using (Logblock.Invoke("GetMailBoxes"))
            {
                // Mailboxes come through the archive dialog state with an empty tag, which
                // CustomerService does not read.
                var state = CS.GetArchiveRequestDialogState("");
                if (state != null)
                {
                    return state.MailBoxes;
                }
                return null;
            }
        }

        public ICollection<TicketInfo2> GetTicketsByTitleOrId(string needle)
        {
            using (Logblock.Invoke("GetTicketsByTitleOrId"))
            {
                // Each found ticket is converted, so no matches give an empty list.
                return CS.GetTicketsByTitleOrId(needle).Select(ToTicketInfo2).ToList();
            }
        }

        public TicketInfo2 RegisterRequest(int filterId, byte[] requestDataAsRfc822)
        {
            using (Logblock.Invoke("RegisterRequest"))
            {
                return ToTicketInfo2(CS.RegisterRequest(filterId, requestDataAsRfc822));
            }
        }

        /// <summary>
        /// Null stays null. TicketUrl is copied from the _TicketUrl field and the rest from
        /// TicketInfo properties; search results leave Category, Owner, Priority and TicketUrl
        /// unset.
        /// </summary>
        private static TicketInfo2 ToTicketInfo2(TicketInfo ticketInfo)
        {
            if (ticketInfo == null)
                return null;

            return new TicketInfo2()
                       {
                           Category = ticketInfo.Category,
                           Company = ticketInfo.Company,
                           Customer = ticketInfo.Customer,
                           Owner = ticketInfo.Owner,
                           Priority = ticketInfo.Priority,
                           TicketId = ticketInfo.TicketId,
                           TicketUrl = ticketInfo._TicketUrl,
                           Title = ticketInfo.Title
                       };
        }

        #endregion
    }
}
