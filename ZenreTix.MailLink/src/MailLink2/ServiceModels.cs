/*
 * Defines the WCF message contracts for the MailLink web service. Two abstract bases supply the
 * common SOAP headers: requests carry assembly and file version, a Ticket and a ClientFeatures
 * string, while responses carry a MailLinkResponseCode, Message, Url and ServerFeatures. Each
 * concrete request or response inherits those headers and adds its own members, mostly as body
 * members wrapped in an element named by its WrapperName. Every header, body member and wrapper
 * uses Constants.WebServiceNamespace, so changing that constant or any WrapperName changes the XML
 * on the wire for both ends.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Serialization;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.MailLink2
{
   /// <summary>
   /// Abstract base for all requests; its four members travel as SOAP headers with MustUnderstand
   /// false, so a receiver that does not recognise one of them may ignore it instead of faulting.
   /// </summary>
   [MessageContract(WrapperName = "MailLinkRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public abstract class MailLinkRequest
   {
      public MailLinkRequest() { }
      public MailLinkRequest(string AssemblyVersion, string FileVersion, string Ticket)
      {
         this.AssemblyVersion = AssemblyVersion;
         this.FileVersion = FileVersion;
         this.Ticket = Ticket;
      }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string AssemblyVersion;

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string FileVersion;

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string Ticket { get; set; }

      /// <summary>
      /// ClientFeatures, like ServerFeatures on responses, is a plain string that no constructor
      /// sets; nothing in these contracts gives it a structure.
      /// </summary>
      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string ClientFeatures { get; set; }
   }

   /// <summary>
   /// Abstract base for all responses; the status fields ride in headers, so every operation
   /// reports ResponseCode, Message, Url and ServerFeatures the same way whatever its body holds.
   /// </summary>
   [MessageContract(WrapperName = "MailLinkResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public abstract class MailLinkResponse
   {
      public MailLinkResponse() { }
      public MailLinkResponse(MailLinkResponseCode ResponseCode, string Message, string Url)
      {
         this.ResponseCode = ResponseCode;
         this.Message = Message;
         this.Url = Url;
      }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public MailLinkResponseCode ResponseCode { get; set; }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string Message { get; set; }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string Url { get; set; }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string ServerFeatures { get; set; }
   }

   /// <summary>
   /// Hello has no body members: the mail client's name and version go only as headers, added to
   /// the inherited ones. Its wrapper is "Hello", not "HelloRequest"; wrapper names are the wire
   /// element names and must stay exactly as written.
   /// </summary>
   [MessageContract(WrapperName = "Hello", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class HelloRequest : MailLinkRequest
   {
      public HelloRequest() { }
      /// <summary>
      /// HelloRequest is the only request here with a constructor that fills the version headers
      /// and Ticket; the other requests use the parameterless base constructor and need those
      /// assigned after construction.
      /// </summary>
      public HelloRequest(string AssemblyVersion, string FileVersion, string Ticket) : base(AssemblyVersion, FileVersion, Ticket) { }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string MailClientVersion { get; set; }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string MailClientName { get; set; }
   }

   /// <summary>
   /// Both extra values come back as headers, so the wrapped body of this response is empty.
   /// </summary>
   [MessageContract(WrapperName = "HelloResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class HelloResponse : MailLinkResponse
   {
      public HelloResponse() { }
      /// <summary>
      /// The three-argument base constructor sets ResponseCode, Message and Url only;
      /// ServerFeatures has to be assigned separately.
      /// </summary>
      public HelloResponse(MailLinkResponseCode ResponseCode, string Message, string Url) : base(ResponseCode, Message, Url) { }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string SoUsername { get; set; }

      [MessageHeader(Namespace = Constants.WebServiceNamespace, MustUnderstand = false)]
      public string SiteUrl { get; set; }
   }

   /// <summary>
   /// Credentials travel in the wrapped body rather than in headers; body members without an Order
   /// are serialized alphabetically, so Password precedes Username on the wire.
   /// </summary>
   [MessageContract(WrapperName = "AuthenticateRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class AuthenticateRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string Username;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string Password;

      /// <summary>
      /// Sets only the body fields; AssemblyVersion, FileVersion and Ticket stay null unless
      /// assigned afterwards.
      /// </summary>
      public AuthenticateRequest(string username, string password)
      {
         Username = username;
         Password = password;
      }

      public AuthenticateRequest() { }
   }

   [MessageContract(WrapperName = "AuthenticateResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class AuthenticateResponse : MailLinkResponse
   {
      /// <summary>
      /// The ticket returned here is a body member, whereas every request type exposes Ticket as a
      /// header.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string Ticket;

      public AuthenticateResponse(MailLinkResponseCode responseCode, string Message, string Url, string ticket) : base(responseCode, Message, Url)
      {
         Ticket = ticket;
      }
      public AuthenticateResponse() { }
   }

   /// <summary>
   /// Sends only the inherited headers inside an empty AuthenticateImplicitRequest wrapper.
   /// </summary>
   [MessageContract(WrapperName = "AuthenticateImplicitRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class AuthenticateImplicitRequest : MailLinkRequest
   {
      public AuthenticateImplicitRequest() { }
   }

   [MessageContract(WrapperName = "GetConfigurationRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetConfigurationRequest : MailLinkRequest
   {
      /// <summary>
      /// One option string goes in; the matching response returns a single string Value.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string Option;

      public GetConfigurationRequest(string option)
      {
         Option = option;
      }

      public GetConfigurationRequest() { }
   }

   [MessageContract(WrapperName = "GetConfigurationResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetConfigurationResponse : MailLinkResponse
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string Value;

      public GetConfigurationResponse(MailLinkResponseCode responseCode, string Message, string Url, string value) : base(responseCode, Message, Url)
      {
         Value = value;
      }
      public GetConfigurationResponse() { }
   }

   /// <summary>
   /// Wrapper is named "GetMatchesByType" without a Request suffix, while its response uses
   /// "GetMatchesByTypeResponse".
   /// </summary>
   [MessageContract(WrapperName = "GetMatchesByType", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetMatchesByTypeRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public MatchType Type;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string SearchText;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string RestrictionId;

      public GetMatchesByTypeRequest(MatchType type, string searchText, string restrictionId)
      {
         Type = type;
         SearchText = searchText;
         RestrictionId = restrictionId;
      }

      public GetMatchesByTypeRequest() { }
   }

   [MessageContract(WrapperName = "GetMatchesByTypeResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetMatchesByTypeResponse : MailLinkResponse
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public ICollection<Match> Matches;

      public GetMatchesByTypeResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<Match> matches) : base(responseCode, Message, Url)
      {
         Matches = matches;
      }

      public GetMatchesByTypeResponse() { }
   }

   /// <summary>
   /// Same shape as GetMatchesByTypeRequest minus SearchText, so only the MatchType and
   /// RestrictionId are sent.
   /// </summary>
   [MessageContract(WrapperName = "GetHistoryMatchesByTypeRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetHistoryMatchesByTypeRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public MatchType Type;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string RestrictionId;

      public GetHistoryMatchesByTypeRequest(MatchType type, string restrictionId)
      {
         Type = type;
         RestrictionId = restrictionId;
      }

      public GetHistoryMatchesByTypeRequest() { }
   }

   [MessageContract(WrapperName = "GetHistoryMatchesByTypeResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetHistoryMatchesByTypeResponse : MailLinkResponse
   {
      /// <summary>
      /// Identical in shape to GetMatchesByTypeResponse; only the wrapper name differs.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public ICollection<Match> Matches;

      public GetHistoryMatchesByTypeResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<Match> matches) : base(responseCode, Message, Url)
      {
         Matches = matches;
      }

      public GetHistoryMatchesByTypeResponse() { }
   }

   /// <summary>
   /// Takes only an ItemType; the response returns its items as the same Match type used by the
   /// search responses.
   /// </summary>
   [MessageContract(WrapperName = "GetItemsRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetItemsRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public ItemType Type;

      public GetItemsRequest(ItemType type)
      {
         Type = type;
      }

      public GetItemsRequest() { }
   }

   [MessageContract(WrapperName = "GetItemsResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetItemsResponse : MailLinkResponse
   {
      /// <summary>
      /// Match collection again, so item lists and search results share one element type.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public ICollection<Match> Matches;

      public GetItemsResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<Match> matches) : base(responseCode, Message, Url)
      {
         Matches = matches;
      }

      public GetItemsResponse() { }
   }

   [MessageContract(WrapperName = "GetDocumentDialogStateRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetDocumentDialogStateRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string SenderEmail;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string SenderName;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string UniqueEmailId;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public bool IsOutgoing;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string FileExtension;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public QueryInfo Query;

      /// <summary>
      /// Takes email before name; both are strings, so swapped arguments would compile and silently
      /// exchange SenderEmail and SenderName.
      /// </summary>
      public GetDocumentDialogStateRequest(string email, string name, string uniqueEmailId, bool isOutgoing, string fileExtension, QueryInfo query)
      {
         SenderName = name;
         SenderEmail = email;
         UniqueEmailId = uniqueEmailId;
         IsOutgoing = isOutgoing;
         FileExtension = fileExtension;
         Query = query;
      }

      public GetDocumentDialogStateRequest() { }
   }

   [MessageContract(WrapperName = "GetDocumentDialogStateResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetDocumentDialogStateResponse : MailLinkResponse
   {
      /// <summary>
      /// Each dialog-state response adds a single State body member of its own state type to the
      /// common headers.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public DocumentDialogState State;

      public GetDocumentDialogStateResponse(MailLinkResponseCode responseCode, string Message, string Url, DocumentDialogState state) : base(responseCode, Message, Url)
      {
         State = state;
      }

      public GetDocumentDialogStateResponse() { }
   }

   [MessageContract(WrapperName = "GetNewDocumentDialogStateRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetNewDocumentDialogStateRequest : MailLinkRequest
   {
      /// <summary>
      /// The only body member; it is 0 when built with the parameterless constructor.
      /// </summary>
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public int TemplateId;
      public GetNewDocumentDialogStateRequest(int TemplateId)
      {
         this.TemplateId = TemplateId;
      }
      public GetNewDocumentDialogStateRequest() { }
   }

   [MessageContract(WrapperName = "GetNewDocumentDialogStateResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetNewDocumentDialogStateResponse : MailLinkResponse
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public NewDocumentDialogState State;

      public GetNewDocumentDialogStateResponse(MailLinkResponseCode responseCode, string Message, string Url, NewDocumentDialogState state) : base(responseCode, Message, Url)
      {
         State = state;
      }

      public GetNewDocumentDialogStateResponse() { }
   }

   /// <summary>
   /// Sends the sender's e-mail and name in the body; the response returns a ContactDialogState.
   /// </summary>
   [MessageContract(WrapperName = "GetContactDialogStateRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetContactDialogStateRequest : MailLinkRequest
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string SenderEmail;
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public string SenderName;

      public GetContactDialogStateRequest(string senderEmail, string senderName)
      {
         SenderEmail = senderEmail;
         SenderName = senderName;
      }

      public GetContactDialogStateRequest() { }
   }

   [MessageContract(WrapperName = "GetContactDialogStateResponse", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetContactDialogStateResponse : MailLinkResponse
   {
      [MessageBodyMember(Namespace = Constants.WebServiceNamespace)]
      public ContactDialogState State;

      public GetContactDialogStateResponse(MailLinkResponseCode responseCode, string Message, string Url, ContactDialogState state) : base(responseCode, Message, Url)
      {
         State = state;
      }

      public GetContactDialogStateResponse() { }
   }

   /// <summary>
   /// No body members, only the inherited headers inside a GetCompanyDialogStateRequest wrapper.
   /// </summary>
   [MessageContract(WrapperName = "GetCompanyDialogStateRequest", WrapperNamespace = Constants.WebServiceNamespace, IsWrapped = true)]
   public class GetCompanyDialogStateRequest : MailLinkRequest
   {
      public GetCompanyDialogStateRequest() { }
   }
}
