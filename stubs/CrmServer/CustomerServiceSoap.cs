// Stand-in for the CRM server: the customer-service SOAP endpoints (soapTicket, soapCustomer) the
// client uses when the MailLink service lacks the NetserverFacade feature. One message-level
// operation takes every request and dispatches on the body element, as three of the client's
// operations send an empty SOAPAction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Linq;

namespace ZenreTix.Stubs.Crm
{
    [ServiceContract(Namespace = "http://tempuri.org/message/")]
    public interface ICustomerServiceSoap
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Process(Message request);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class CustomerServiceSoap : ICustomerServiceSoap
    {
        const string MessageNamespace = "http://tempuri.org/message/";
        // The client's codes: 0 success, 2 wrong user name or password, 5 invalid session; others are errors.
        const string Ok = "0", IncorrectLogin = "2", NotFound = "3", InvalidSession = "5";

        readonly CrmServer _server;
        readonly CrmData _data;

        public CustomerServiceSoap(CrmServer server)
        {
            _server = server;
            _data = server.Data;
        }

        public Message Process(Message request)
        {
            var reader = request.GetReaderAtBodyContents();
            reader.MoveToContent();
            var body = (XElement)XNode.ReadFrom(reader);
            var operation = body.Name.LocalName;
            Func<string, string> arg = name => (string)body.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            List<XElement> fields;
            lock (_data)
                fields = Dispatch(operation, arg);
            _server.Trace(string.Format("CS {0} -> {1}", operation, fields == null ? "unknown operation" : (string)fields[0]));
            if (fields == null)
                return Message.CreateMessage(request.Version, MessageFault.CreateFault(new FaultCode("Client", "http://schemas.xmlsoap.org/soap/envelope/"), "Unknown operation " + operation), null);
            // Members are unqualified, as the client's XmlSerializer message classes read them.
            var reply = new XElement(XName.Get(operation + "ResponseStruct", MessageNamespace), fields);
            return Message.CreateMessage(request.Version, null, reply.CreateReader());
        }

        List<XElement> Dispatch(string operation, Func<string, string> arg)
        {
            switch (operation)
            {
                case "login":
                    var key = _server.Login(arg("username"), arg("password"), true);
                    return Fields(key == null ? IncorrectLogin : Ok, new XElement("sessionKey", key));
                case "getMailboxes":
                    return Fields(Ok, new XElement("mailboxes", _data.Mailboxes.Select(m => new XElement("item",
                        new XElement("id", m.Id), new XElement("name", m.Name), new XElement("categoryName", m.Category), new XElement("priorityName", m.Priority)))));
                case "newTicketAsMail":
                    var box = _data.Mailboxes.FirstOrDefault(m => m.Id.ToString() == arg("filterId"));
                    var mail = Base64(arg("data"));
                    return box == null || mail == null ? Fields(NotFound) : TicketFields(_data.RegisterTicket(box, mail));
                case "findTicketsByTitleOrId":
                    if (_server.UserOf(arg("sessionKey"), true) == null)
                        return Fields(InvalidSession);
                    int max;
                    var found = _data.FindTickets(arg("title"), int.TryParse(arg("maxRows"), out max) && max > 0 ? max : 20);
                    return Fields(Ok, new XElement("searchResult", found.Select(t => new XElement("item",
                        new XElement("ticketId", t.Id), new XElement("title", t.Title), new XElement("customer", t.Customer), new XElement("company", t.Company)))));
                case "addMessageAsMail":
                    if (_server.UserOf(arg("sessionKey"), true) == null)
                        return Fields(InvalidSession);
                    var ticket = _data.Tickets.FirstOrDefault(t => t.Id.ToString() == arg("ticketId"));
                    var message = Base64(arg("data"));
                    if (ticket == null || message == null)
                        return Fields(NotFound);
                    ticket.Messages.Add(message);
                    return TicketFields(ticket);
                default:
                    return null;
            }
        }

        static List<XElement> Fields(string errorCode, params XElement[] rest)
        {
            return new[] { new XElement("errorCode", errorCode) }.Concat(rest).ToList();
        }

        List<XElement> TicketFields(Ticket t)
        {
            return Fields(Ok, new XElement("ticketId", t.Id), new XElement("title", t.Title), new XElement("owner", t.Owner),
                new XElement("category", t.Category), new XElement("priority", t.Priority), new XElement("ticketUrl", _server.TicketUrl(t)));
        }

        static byte[] Base64(string data)
        {
            try
            {
                return data == null ? null : Convert.FromBase64String(data);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
