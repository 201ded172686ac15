/*
 * Defines the request and response message bodies exchanged with a SOAP web service through WCF
 * message contracts. The types only carry data, and their constructors just copy arguments into
 * body members. Each request derives from MailLinkRequest and each response from MailLinkResponse.
 * Every parameterised response constructor hands a response code, message and URL to the base
 * constructor before setting its own members. Every type is a wrapped contract in one shared XML
 * namespace, and the wrapper element names are fixed strings in the attributes. Document content
 * moves through begin, part and end message pairs for writing and for reading, linked by the
 * stream identifier string that the begin responses return.
 */
using ZenreTix.MailLink.Core;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ZenreTix.MailLink.MailLink2
{
    /// <summary>
    /// Request the state of the camapny dialog from WS
    /// </summary>
    [MessageContract(WrapperName = "GetCompanyDialogStateResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetCompanyDialogStateResponse : MailLinkResponse
    {
        /// <value>
        /// The state.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public CompanyDialogState State;

        /// <summary>
        /// Runs the MailLinkResponse constructor with code, message and URL before this body, so
        /// the base state is set by the time State is assigned; the state object is kept as passed,
        /// and null is accepted without a check.
        /// </summary>
        public GetCompanyDialogStateResponse(MailLinkResponseCode responseCode, string Message, string Url, CompanyDialogState state)
            : base(responseCode, Message, Url)
        {
            State = state;
        }

        /// <summary>
        /// Leaves State at null and runs the base parameterless constructor, so the message can be
        /// created empty and filled in member by member.
        /// </summary>
        public GetCompanyDialogStateResponse()
        {
        }
    }

    /// <summary>
    /// The outer XML element is named by the WrapperName string, not by the class, so renaming the
    /// class alone leaves the wire format unchanged, while editing the string changes it for both
    /// sides.
    /// </summary>
    [MessageContract(WrapperName = "CreateNewCompanyRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class CreateNewCompanyRequest : MailLinkRequest
    {
        /// <value>
        /// The new company.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public CompanyInfo NewCompany;

        /// <summary>
        /// The parameter has the same name as the field, so this. is needed to reach the field;
        /// without it the assignment would copy the parameter onto itself and NewCompany would stay
        /// null.
        /// </summary>
        public CreateNewCompanyRequest(CompanyInfo NewCompany)
        {
            this.NewCompany = NewCompany;
        }

        public CreateNewCompanyRequest()
        {
        }
    }

    /// <summary>
    /// The created company comes back as a Match, the same type that UpdatePersonInfoResponse
    /// returns and that GetEmailForTypeResponse and LookupPersonResponse return in collections.
    /// </summary>
    [MessageContract(WrapperName = "CreateNewCompanyResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class CreateNewCompanyResponse : MailLinkResponse
    {
        /// <value>
        /// The company created.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public Match CompanyCreated;

        /// <summary>
        /// The last parameter is named like the field it fills, so the body needs the this.
        /// qualifier to write the field rather than the parameter.
        /// </summary>
        public CreateNewCompanyResponse(MailLinkResponseCode responseCode, string Message, string Url, Match CompanyCreated)
            : base(responseCode, Message, Url)
        {
            this.CompanyCreated = CompanyCreated;
        }

        public CreateNewCompanyResponse()
        {
        }
    }

    /// <summary>
    /// Request the state of the document archived dialog from WS
    /// </summary>
    [MessageContract(WrapperName = "GetDocumentArchivedStateRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentArchivedStateRequest : MailLinkRequest
    {
        /// <value>
        /// The name of the unique email.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string UniqueEmailId;

        /// <summary>
        /// Keeps the identifier string exactly as given; a null or empty value is stored without
        /// any check.
        /// </summary>
        public GetDocumentArchivedStateRequest(string uniqueEmailId)
        {
            UniqueEmailId = uniqueEmailId;
        }

        public GetDocumentArchivedStateRequest()
        {
        }
    }

    /// <summary>
    /// Pairs with GetDocumentArchivedStateRequest; the reply's payload is the single
    /// DocumentArchivedState member beside the inherited code, message and URL.
    /// </summary>
    [MessageContract(WrapperName = "GetDocumentArchivedStateResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentArchivedStateResponse : MailLinkResponse
    {
        /// <value>
        /// The state.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DocumentArchivedState State;

        public GetDocumentArchivedStateResponse(MailLinkResponseCode responseCode, string Message, string Url, DocumentArchivedState state)
            : base(responseCode, Message, Url)
        {
            State = state;
        }

        public GetDocumentArchivedStateResponse()
        {
        }
    }

    /// <summary>
    /// First message of an upload. DocumentLength is a long, so values above int.MaxValue
    /// (2,147,483,647) fit, while each later part carries its bytes in one byte array.
    /// </summary>
    [MessageContract(WrapperName = "BeginWriteDocumentStreamRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginWriteDocumentStreamRequest : MailLinkRequest
    {
        /// <value>
        /// The length of the document.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public long DocumentLength;

        /// <summary>
        /// Stores the length as given; zero and negative values are accepted, since no check is
        /// made here.
        /// </summary>
        public BeginWriteDocumentStreamRequest(long documentLength)
        {
            DocumentLength = documentLength;
        }

        public BeginWriteDocumentStreamRequest()
        {
        }
    }

    /// <summary>
    /// Returns the DocumentStreamId string that WriteDocumentStreamPartRequest and
    /// EndWriteDocumentStreamRequest carry, so the begin, part and end messages can refer to the
    /// same stream.
    /// </summary>
    [MessageContract(WrapperName = "BeginWriteDocumentStreamResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginWriteDocumentStreamResponse : MailLinkResponse
    {
        /// <value>
        /// if set to <c>true</c> [is ok].
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool IsOk;

        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId;

        /// <summary>
        /// isOk and documentStreamId are separate arguments, and nothing here ties them to each
        /// other or to responseCode; each is stored exactly as passed.
        /// </summary>
        public BeginWriteDocumentStreamResponse(MailLinkResponseCode responseCode, string Message, string Url, bool isOk, string documentStreamId)
            : base(responseCode, Message, Url)
        {
            IsOk = isOk;
            DocumentStreamId = documentStreamId;
        }

        public BeginWriteDocumentStreamResponse()
        {
        }
    }

    /// <summary>
    /// One chunk of an upload. DocumentStreamId is an auto-property while Position and Data are
    /// fields, and both kinds become body elements named after the member, since the attributes set
    /// only a namespace.
    /// </summary>
    [MessageContract(WrapperName = "WriteDocumentStreamPartRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class WriteDocumentStreamPartRequest : MailLinkRequest
    {
        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId { get; set; }

        /// <value>
        /// The position.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public long Position;

        /// <value>
        /// The data.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public byte[] Data;

        /// <summary>
        /// Keeps the caller's array reference rather than a copy, so any later change to that
        /// array's contents also changes Data in this message.
        /// </summary>
        public WriteDocumentStreamPartRequest(string documentStreamId, long position, byte[] data)
        {
            DocumentStreamId = documentStreamId;
            Position = position;
            Data = data;
        }

        public WriteDocumentStreamPartRequest()
        {
        }
    }

    /// <summary>
    /// Reply to one chunk. It carries only IsOk beside the inherited code, message and URL, and
    /// returns no position or count.
    /// </summary>
    [MessageContract(WrapperName = "WriteDocumentStreamPartResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class WriteDocumentStreamPartResponse : MailLinkResponse
    {
        /// <value>
        /// if set to <c>true</c> [is ok].
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool IsOk;

        /// <summary>
        /// Stores isOk after the base constructor has run; the flag is independent of responseCode.
        /// </summary>
        public WriteDocumentStreamPartResponse(MailLinkResponseCode responseCode, string Message, string Url, bool isOk)
            : base(responseCode, Message, Url)
        {
            IsOk = isOk;
        }

        public WriteDocumentStreamPartResponse()
        {
        }
    }

    /// <summary>
    /// Ends an upload. Among the write messages only this one carries a DocumentInfo: the begin
    /// request holds just a length, and each part holds just an id, a position and bytes.
    /// </summary>
    [MessageContract(WrapperName = "EndWriteDocumentStreamRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class EndWriteDocumentStreamRequest : MailLinkRequest
    {
        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId { get; set; }

        /// <value>
        /// The document information.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DocumentInfo DocumentInfo { get; set; }

        /// <summary>
        /// The parameter is named docInfo while the property is DocumentInfo, so no qualifier is
        /// needed here; both values are stored as passed.
        /// </summary>
        public EndWriteDocumentStreamRequest(string documentStreamId, DocumentInfo docInfo)
        {
            DocumentStreamId = documentStreamId;
            DocumentInfo = docInfo;
        }
        /// <summary>
        /// Leaves both properties null so the message can be created empty and filled in
        /// afterwards.
        /// </summary>
        public EndWriteDocumentStreamRequest()
        {
        }
    }

    /// <summary>
    /// Unlike the begin and part responses, this one has no IsOk flag; the outcome travels in
    /// Result together with the inherited response code.
    /// </summary>
    [MessageContract(WrapperName = "EndWriteDocumentStreamResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class EndWriteDocumentStreamResponse : MailLinkResponse
    {
        /// <value>
        /// The result.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public EndWriteDocumentStreamResult Result;

        /// <summary>
        /// Base fields are set first, then Result is stored as the caller's object reference.
        /// </summary>
        public EndWriteDocumentStreamResponse(MailLinkResponseCode responseCode, string Message, string Url, EndWriteDocumentStreamResult result)
            : base(responseCode, Message, Url)
        {
            Result = result;
        }

        public EndWriteDocumentStreamResponse()
        {
        }
    }

    /// <summary>
    /// Starts a download for a document named by an int id, the same id type used by
    /// UpdateDocumentRequest and UpdateDocumentResponse.
    /// </summary>
    [MessageContract(WrapperName = "BeginReadDocumentStreamRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginReadDocumentStreamRequest : MailLinkRequest
    {
        /// <value>
        /// The document identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int DocumentId;

        /// <summary>
        /// Stores the id as given; the parameterless constructor leaves it at zero instead.
        /// </summary>
        public BeginReadDocumentStreamRequest(int documentId)
        {
            DocumentId = documentId;
        }

        public BeginReadDocumentStreamRequest()
        {
        }
    }

    /// <summary>
    /// Returns three things at once: IsOk, the stream id that ReadDocumentStreamPartRequest and
    /// EndReadDocumentStreamRequest carry, and a DocumentMetadataInfo. The metadata therefore
    /// arrives before any part request is made.
    /// </summary>
    [MessageContract(WrapperName = "BeginReadDocumentStreamResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class BeginReadDocumentStreamResponse : MailLinkResponse
    {
        /// <value>
        /// if set to <c>true</c> [is ok].
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool IsOk;

        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId;

        /// <value>
        /// The metadata.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DocumentMetadataInfo Metadata;

        /// <summary>
        /// Calls the base constructor, then stores the three body members in parameter order; each
        /// is kept as passed, including null for the id or the metadata.
        /// </summary>
        public BeginReadDocumentStreamResponse(MailLinkResponseCode responseCode, string Message, string Url, bool isOk, string documentStreamId, DocumentMetadataInfo metadata)
            : base(responseCode, Message, Url)
        {
            IsOk = isOk;
            DocumentStreamId = documentStreamId;
            Metadata = metadata;
        }

        public BeginReadDocumentStreamResponse()
        {
        }
    }

    /// <summary>
    /// Position is a long but Length is an int. One request can start at an offset such as
    /// 3,000,000,000, but it can ask for no more than 2,147,483,647 in one part; a Length of
    /// 3,000,000,000 cannot be expressed.
    /// </summary>
    [MessageContract(WrapperName = "ReadDocumentStreamPartRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ReadDocumentStreamPartRequest : MailLinkRequest
    {
        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId { get; set; }

        /// <value>
        /// The position.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public long Position;

        /// <value>
        /// The length.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int Length;

        /// <summary>
        /// Stores the stream id, position and length without range checks, so negative or zero
        /// values pass through to the message.
        /// </summary>
        public ReadDocumentStreamPartRequest(string documentStreamId, long position, int length)
        {
            DocumentStreamId = documentStreamId;
            Position = position;
            Length = length;
        }

        public ReadDocumentStreamPartRequest()
        {
        }
    }

    /// <summary>
    /// Carries the bytes read for one part. Nothing in this type ties Data.Length to the Length
    /// that the matching request asked for.
    /// </summary>
    [MessageContract(WrapperName = "ReadDocumentStreamPartResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ReadDocumentStreamPartResponse : MailLinkResponse
    {
        /// <value>
        /// if set to <c>true</c> [is ok].
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool IsOk;

        /// <value>
        /// The data.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public byte[] Data;

        /// <summary>
        /// Keeps the array reference it is given, so later changes to that array's contents show up
        /// in Data.
        /// </summary>
        public ReadDocumentStreamPartResponse(MailLinkResponseCode responseCode, string Message, string Url, bool isOk, byte[] data)
            : base(responseCode, Message, Url)
        {
            IsOk = isOk;
            Data = data;
        }

        public ReadDocumentStreamPartResponse()
        {
        }
    }

    /// <summary>
    /// Last message of a download; it carries only the stream id, with no position or length.
    /// </summary>
    [MessageContract(WrapperName = "EndReadDocumentStreamRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class EndReadDocumentStreamRequest : MailLinkRequest
    {
        /// <value>
        /// The document stream unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string DocumentStreamId { get; set; }

        /// <summary>
        /// Stores the id as passed; null is accepted because no check is made.
        /// </summary>
        public EndReadDocumentStreamRequest(string documentStreamId)
        {
            DocumentStreamId = documentStreamId;
        }

        public EndReadDocumentStreamRequest()
        {
        }
    }

    /// <summary>
    /// Reply to the end of a read. It has only IsOk beside the inherited code, message and URL.
    /// </summary>
    [MessageContract(WrapperName = "EndReadDocumentStreamResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class EndReadDocumentStreamResponse : MailLinkResponse
    {
        /// <value>
        /// if set to <c>true</c> [is ok].
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool IsOk;

        /// <summary>
        /// Base fields first, then the flag; the flag and responseCode are not checked against each
        /// other.
        /// </summary>
        public EndReadDocumentStreamResponse(MailLinkResponseCode responseCode, string Message, string Url, bool isOk)
            : base(responseCode, Message, Url)
        {
            IsOk = isOk;
        }

        public EndReadDocumentStreamResponse()
        {
        }
    }

    /// <summary>
    /// Update the information about a document
    /// </summary>
    [MessageContract(WrapperName = "UpdateDocumentRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdateDocumentRequest : MailLinkRequest
    {
        /// <value>
        /// The document identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int DocumentId;

        /// <value>
        /// The update.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DocumentUpdateInfo Update;

        /// <summary>
        /// Pairs an int document id with a DocumentUpdateInfo, and both are stored as passed; the
        /// response gives back an int DocumentId of its own.
        /// </summary>
        public UpdateDocumentRequest(int documentId, DocumentUpdateInfo update)
        {
            DocumentId = documentId;
            Update = update;
        }

        public UpdateDocumentRequest()
        {
        }
    }

    /// <summary>
    /// Update the information about a document
    /// </summary>
    [MessageContract(WrapperName = "UpdateDocumentResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdateDocumentResponse : MailLinkResponse
    {
        /// <value>
        /// The document identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int DocumentId;

        /// <summary>
        /// Stores the document id after the base constructor runs; the parameterless constructor
        /// leaves it at zero instead.
        /// </summary>
        public UpdateDocumentResponse(MailLinkResponseCode responseCode, string Message, string Url, int documentId)
            : base(responseCode, Message, Url)
        {
            DocumentId = documentId;
        }

        public UpdateDocumentResponse()
        {
        }
    }

    /// <summary>
    /// Asks for one contact by its int ContactId.
    /// </summary>
    [MessageContract(WrapperName = "GetContactRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetContactRequest : MailLinkRequest
    {
        /// <value>
        /// The contact identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int ContactId;

        /// <value>
        /// The update.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DocumentUpdateInfo Update;

        /// <summary>
        /// Stores the contact id as given; zero is a possible value, and it is also the default
        /// after the parameterless constructor.
        /// </summary>
        public GetContactRequest(int contactId)
        {
            ContactId = contactId;
        }

        public GetContactRequest()
        {
        }
    }

    /// <summary>
    /// Gets the contact.
    /// </summary>
    [MessageContract(WrapperName = "GetContactResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetContactResponse : MailLinkResponse
    {
        /// <value>
        /// The contact information.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ContactInfo ContactInfo;

        /// <summary>
        /// Stores the ContactInfo reference after the base fields are set; null is accepted.
        /// </summary>
        public GetContactResponse(MailLinkResponseCode responseCode, string Message, string Url, ContactInfo contactInfo)
            : base(responseCode, Message, Url)
        {
            ContactInfo = contactInfo;
        }

        public GetContactResponse()
        {
        }
    }

    /// <summary>
    /// Substitutes the template variables request.
    /// </summary>
    [MessageContract(WrapperName = "SubstituteTemplateVariablesRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class SubstituteTemplateVariablesRequest : MailLinkRequest
    {
        /// <value>
        /// The contact identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public int ContactId;

        /// <value>
        /// The template variables.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public TemplateVariablesInfo TemplateVariables;

        /// <summary>
        /// Stores the template variables object by reference, with no null check.
        /// </summary>
        public SubstituteTemplateVariablesRequest(TemplateVariablesInfo templateVariables)
        {
            TemplateVariables = templateVariables;
        }

        public SubstituteTemplateVariablesRequest()
        {
        }
    }

    /// <summary>
    /// Substitutes the template variables response.
    /// </summary>
    [MessageContract(WrapperName = "SubstituteTemplateVariablesResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class SubstituteTemplateVariablesResponse : MailLinkResponse
    {
        /// <value>
        /// The resulting string with variables applied
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public String Result;

        /// <summary>
        /// Result is the response's only body member besides the inherited ones, and the string is
        /// stored as passed.
        /// </summary>
        public SubstituteTemplateVariablesResponse(MailLinkResponseCode responseCode, string Message, string Url, string result)
            : base(responseCode, Message, Url)
        {
            Result = result;
        }

        public SubstituteTemplateVariablesResponse()
        {
        }
    }

    /// <summary>
    /// Gets the user preferences.
    /// </summary>
    [MessageContract(WrapperName = "GetUserPreferencesRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetUserPreferencesRequest : MailLinkRequest
    {
    }

    /// <summary>
    /// Gets the user preferences.
    /// </summary>
    [MessageContract(WrapperName = "GetUserPreferencesResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetUserPreferencesResponse : MailLinkResponse
    {
        /// <value>
        /// The user preferences.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<PreferenceValue> UserPreferences;

        /// <summary>
        /// Keeps the caller's collection reference rather than copying it, so items the caller adds
        /// or removes later also appear in UserPreferences.
        /// </summary>
        public GetUserPreferencesResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<PreferenceValue> userPreferences)
            : base(responseCode, Message, Url)
        {
            UserPreferences = userPreferences;
        }

        public GetUserPreferencesResponse()
        {
        }
    }

    /// <summary>
    /// Sets the user preferences.
    /// </summary>
    [MessageContract(WrapperName = "SetUserPreferencesRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class SetUserPreferencesRequest : MailLinkRequest
    {
        /// <value>
        /// The user preferences.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<PreferenceValue> UserPreferences;

        /// <summary>
        /// Stores the collection reference as given. A null collection and an empty one are both
        /// accepted and remain distinct values.
        /// </summary>
        public SetUserPreferencesRequest(ICollection<PreferenceValue> userPreferences)
        {
            UserPreferences = userPreferences;
        }

        public SetUserPreferencesRequest()
        {
        }
    }

    /// <summary>
    /// Sets the user preferences.
    /// </summary>
    [MessageContract(WrapperName = "SetUserPreferencesResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class SetUserPreferencesResponse : MailLinkResponse
    {
        /// <value>
        /// The user preferences.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<PreferenceValue> UserPreferences;

        /// <summary>
        /// The response carries the same element type as the request, kept by reference as passed
        /// after the base constructor has run.
        /// </summary>
        public SetUserPreferencesResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<PreferenceValue> userPreferences)
            : base(responseCode, Message, Url)
        {
            UserPreferences = userPreferences;
        }

        public SetUserPreferencesResponse()
        {
        }
    }

    /// <summary>
    /// Gets the server information.
    /// </summary>
    [MessageContract(WrapperName = "GetServerInfoRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetServerInfoRequest : MailLinkRequest
    {
    }

    /// <summary>
    /// Gets the server information.
    /// </summary>
    [MessageContract(WrapperName = "GetServerInfoResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetServerInfoResponse : MailLinkResponse
    {
        /// <value>
        /// The server information.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ServerInfo ServerInfo;

        /// <summary>
        /// Stores the ServerInfo reference after the base fields are set; null is accepted.
        /// </summary>
        public GetServerInfoResponse(MailLinkResponseCode responseCode, string Message, string Url, ServerInfo serverInfo)
            : base(responseCode, Message, Url)
        {
            ServerInfo = serverInfo;
        }

        public GetServerInfoResponse()
        {
        }
    }

    /// <summary>
    /// Wraps a single PersonUpdateInfo; unlike most types here it has no summary or value comments.
    /// </summary>
    [MessageContract(WrapperName = "UpdatePersonInfoRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdatePersonInfoRequest : MailLinkRequest
    {
        /// <summary>
        /// Only the namespace is set, so the element name is taken from the field name; renaming
        /// PersonInfo would rename the element on the wire.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public PersonUpdateInfo PersonInfo;

        public UpdatePersonInfoRequest(PersonUpdateInfo personInfo)
        {
            PersonInfo = personInfo;
        }

        public UpdatePersonInfoRequest()
        {
        }
    }

    /// <summary>
    /// Returns the result of a person update as a single Match, the same type
    /// CreateNewCompanyResponse uses for a created company.
    /// </summary>
    [MessageContract(WrapperName = "UpdatePersonInfoResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class UpdatePersonInfoResponse : MailLinkResponse
    {
        /// <summary>
        /// The field has the same name as its type, which C# allows; the name is resolved as the
        /// field or as the type depending on where it is used.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public Match Match;

        /// <summary>
        /// Calls the base constructor with the first three arguments, then keeps the match
        /// reference as passed.
        /// </summary>
        public UpdatePersonInfoResponse(MailLinkResponseCode responseCode, string Message, string Url, Match match)
            : base(responseCode, Message, Url)
        {
            Match = match;
        }

        public UpdatePersonInfoResponse()
        {
        }
    }

    /// <summary>
    /// The wrapper element here is GetEmailForType, without the Request suffix that the other
    /// request wrappers carry, so the XML element name differs from the class name; changing the
    /// string changes the wire format.
    /// </summary>
    [MessageContract(WrapperName = "GetEmailForType", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetEmailForTypeRequest : MailLinkRequest
    {
        /// <value>
        /// The type of the match.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public MatchType MatchType;

        /// <value>
        /// The search criteria.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public Match SearchCriteria;

        /// <value>
        ///   <c>true</c> if [get all emails]; otherwise, <c>false</c>.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public bool GetAllEmails;

        /// <summary>
        /// Stores all three arguments as given. GetAllEmails being false is also what the
        /// parameterless constructor leaves behind.
        /// </summary>
        public GetEmailForTypeRequest(MatchType type, Match searchCriteria, bool getAllEmails)
        {
            MatchType = type;
            SearchCriteria = searchCriteria;
            GetAllEmails = getAllEmails;
        }

        public GetEmailForTypeRequest()
        {
        }
    }

    /// <summary>
    /// Returns the found addresses as a collection of Match values rather than plain strings.
    /// </summary>
    [MessageContract(WrapperName = "GetEmailForTypeResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetEmailForTypeResponse : MailLinkResponse
    {
        /// <value>
        /// The emails.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<Match> Emails;

        /// <summary>
        /// Keeps the collection reference as passed; an empty collection and null are both possible
        /// results.
        /// </summary>
        public GetEmailForTypeResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<Match> emails)
            : base(responseCode, Message, Url)
        {
            Emails = emails;
        }

        public GetEmailForTypeResponse()
        {
        }
    }

    /// <summary>
    /// Searches by match type, criteria and a date range; StartDate and EndDate are value types, so
    /// they are never null.
    /// </summary>
    [MessageContract(WrapperName = "GetDocumentsForTypeRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentsForTypeRequest : MailLinkRequest
    {
        /// <value>
        /// The type of the match.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public MatchType MatchType;

        /// <value>
        /// The search criteria.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public Match SearchCriteria;

        /// <value>
        /// The start date.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DateTime StartDate;

        /// <value>
        /// The end date.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public DateTime EndDate;

        /// <summary>
        /// Stores the four values unchecked, so a StartDate later than EndDate is accepted. The
        /// parameterless constructor leaves both dates at DateTime.MinValue.
        /// </summary>
        public GetDocumentsForTypeRequest(MatchType type, Match searchCriteria, DateTime startDate, DateTime endDate)
        {
            MatchType = type;
            SearchCriteria = searchCriteria;
            StartDate = startDate;
            EndDate = endDate;
        }

        public GetDocumentsForTypeRequest()
        {
        }
    }

    /// <summary>
    /// Even though its request names documents, the reply is a collection of AttachmentInfo.
    /// </summary>
    [MessageContract(WrapperName = "GetDocumentsForTypeResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetDocumentsForTypeResponse : MailLinkResponse
    {
        /// <value>
        /// The attachments.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<AttachmentInfo> Attachments;

        /// <summary>
        /// Sets the base fields, then keeps the attachment collection reference as passed.
        /// </summary>
        public GetDocumentsForTypeResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<AttachmentInfo> attachments)
            : base(responseCode, Message, Url)
        {
            Attachments = attachments;
        }

        public GetDocumentsForTypeResponse()
        {
        }
    }

    /// <summary>
    /// Identifies the task dialog by sender email, sender name and a unique id. All three are free
    /// strings with no format, null or empty check.
    /// </summary>
    [MessageContract(WrapperName = "GetTaskDialogStateRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTaskDialogStateRequest : MailLinkRequest
    {
        /// <value>
        /// The sender email.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string SenderEmail;

        /// <value>
        /// The name of the sender.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string SenderName;

        /// <value>
        /// The unique identifier.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string UniqueId;

        /// <summary>
        /// Copies the three strings in order into SenderEmail, SenderName and UniqueId.
        /// </summary>
        public GetTaskDialogStateRequest(string senderEmail, string senderName, string uniqueId)
        {
            SenderEmail = senderEmail;
            SenderName = senderName;
            UniqueId = uniqueId;
        }

        public GetTaskDialogStateRequest()
        {
        }
    }

    /// <summary>
    /// Request the state of the task dialog from WS
    /// </summary>
    [MessageContract(WrapperName = "GetTaskDialogStateResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class GetTaskDialogStateResponse : MailLinkResponse
    {
        /// <value>
        /// The state.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public TaskDialogState State;

        /// <summary>
        /// Stores the TaskDialogState reference after the base constructor has run.
        /// </summary>
        public GetTaskDialogStateResponse(MailLinkResponseCode responseCode, string Message, string Url, TaskDialogState state)
            : base(responseCode, Message, Url)
        {
            State = state;
        }

        public GetTaskDialogStateResponse()
        {
        }
    }

    /// <summary>
    /// Request the task to archive
    /// </summary>
    [MessageContract(WrapperName = "ArchiveTaskRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ArchiveTaskRequest : MailLinkRequest
    {
        /// <value>
        /// The archive data.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ArchiveTaskData ArchiveData;

        /// <summary>
        /// Keeps the ArchiveTaskData reference as passed; null is accepted.
        /// </summary>
        public ArchiveTaskRequest(ArchiveTaskData data)
        {
            ArchiveData = data;
        }

        public ArchiveTaskRequest()
        {
        }
    }

    /// <summary>
    /// Request the task to archive
    /// </summary>
    [MessageContract(WrapperName = "ArchiveTaskResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class ArchiveTaskResponse : MailLinkResponse
    {
        /// <value>
        /// The result.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ArchiveTaskResult Result;

        /// <summary>
        /// Hands the first three arguments to the base constructor, and only result is stored among
        /// the rest.
        /// </summary>
        public ArchiveTaskResponse(
            MailLinkResponseCode responseCode,
            string Message,
            string Url,
            Boolean isOk,
            ArchiveTaskResult result)
            : base(responseCode, Message, Url)
        {
            Result = result;
        }

        public ArchiveTaskResponse()
        {
        }
    }

    /// <summary>
    /// Get person.
    /// </summary>
    [MessageContract(WrapperName = "LookupPersonRequest", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class LookupPersonRequest : MailLinkRequest
    {
        /// <value>
        /// The sender email.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string SenderEmail;

        /// <value>
        /// The name of the sender.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public string SenderName;

        /// <summary>
        /// Stores sender email and name as given; either may be null or empty.
        /// </summary>
        public LookupPersonRequest(string senderEmail, string senderName)
        {
            SenderEmail = senderEmail;
            SenderName = senderName;
        }

        public LookupPersonRequest()
        {
        }
    }

    /// <summary>
    /// Get person.
    /// </summary>
    [MessageContract(WrapperName = "LookupPersonResponse", WrapperNamespace = "http://www.zenretix.example/ws/crm/MailLink/0/", IsWrapped = true)]
    public class LookupPersonResponse : MailLinkResponse
    {
        /// <value>
        /// The matches.
        /// </value>
        [MessageBodyMember(Namespace = "http://www.zenretix.example/ws/crm/MailLink/0/")]
        public ICollection<Match> Matches;

        /// <summary>
        /// Returns every match as a collection kept by reference; zero, one or several entries are
        /// all representable.
        /// </summary>
        public LookupPersonResponse(MailLinkResponseCode responseCode, string Message, string Url, ICollection<Match> matches)
            : base(responseCode, Message, Url)
        {
            Matches = matches;
        }

        public LookupPersonResponse()
        {
        }
    }
}
