// Stand-in for the CRM server: the MailLink WCF service (ZenreTix.MailLink's IMailLinkWcfService5 with ZenreTix.MailLink's
// message classes), answering from the in-memory CrmData and from what clients sent before.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ZenreTix.MailLink;
using ZenreTix.MailLink.Core;
using Match = ZenreTix.MailLink.Core.Match;
using ZenreTix.MailLink.MailLink2;
using ZenreTix.MailLink.Utils;

namespace ZenreTix.Stubs.Crm
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MailLinkService : IMailLinkWcfService5
    {
        readonly CrmServer _server;
        readonly CrmData _data;
        readonly Dictionary<string, MemoryStream> _writeStreams = new Dictionary<string, MemoryStream>();
        readonly Dictionary<string, byte[]> _readStreams = new Dictionary<string, byte[]>();

        public MailLinkService(CrmServer server)
        {
            _server = server;
            _data = server.Data;
        }

        // Every operation but the sign-in ones needs a ticket Authenticate handed out; an unknown
        // ticket gets AuthenticationFailed, so that the client renews it. Every response carries
        // ServerFeatures.
        TResponse Run<TResponse>(MailLinkRequest request, Func<Associate, TResponse> body, [CallerMemberName] string operation = null)
            where TResponse : MailLinkResponse, new()
        {
            lock (_data)
            {
                var user = _server.UserOf(request == null ? null : request.Ticket, false);
                var response = user == null
                    ? new TResponse { ResponseCode = MailLinkResponseCode.AuthenticationFailed, Message = "Unknown or expired ticket" }
                    : body(user);
                return Reply(response, user == null ? null : user.User, operation);
            }
        }

        TResponse Reply<TResponse>(TResponse response, string user, string operation) where TResponse : MailLinkResponse
        {
            response.ServerFeatures = _server.ServerFeatures;
            _server.Trace(string.Format("MailLink {0} user={1} -> {2}", operation, user ?? "-", response.ResponseCode));
            return response;
        }

        static int ParseId(string id)
        {
            int result;
            int.TryParse(id, out result);
            return result;
        }

        static bool Contains(string text, string part)
        {
            return string.IsNullOrEmpty(part) || (text ?? string.Empty).IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        List<Match> VisibleFor() { return _data.VisibleFor.Select(CrmData.ItemMatch).ToList(); }
        List<Match> DocTypes() { return _data.DocTypes.Select(CrmData.DocTypeMatch).ToList(); }
        List<MdoItem> MdoDocTypes() { return _data.DocTypes.Select((t, i) => CrmData.MdoItem(t.Id, t.Name, t.Template, i)).ToList(); }
        static Match TemplateMatch(Template t) { return t == null ? null : new Match { Id = t.Id.ToString(), Text = t.Name, ParentText = t.FileName, DisplayValue = t.Name }; }
        // The person first: Id company, ParentId person, as the company-and-person auto-completer reads it.
        Match CompanyFirst(Person p) { return new Match { Id = p.CompanyId.ToString(), ParentId = p.Id.ToString(), Text = p.FullName, ParentText = _data.CompanyById(p.CompanyId)?.Name, DisplayValue = p.FullName }; }

        // The document type a new document gets: the user's preference, else the one for its direction.
        DocType DefaultDocType(Associate user, bool isMail, bool isOutgoing)
        {
            var key = !isMail ? PreferenceKeys.DefaultDocumentType : isOutgoing ? PreferenceKeys.DefaultOutgoingEmailTypeID : PreferenceKeys.DefaultIncomingEmailTypeID;
            var preferred = _data.DocTypes.FirstOrDefault(t => t.Id == _data.IntPreference(user, key));
            var direction = !isMail ? "" : isOutgoing ? "out" : "in";
            return preferred ?? _data.DocTypes.FirstOrDefault(t => (t.Direction ?? "") == direction) ?? _data.DocTypes.FirstOrDefault();
        }

        public HelloResponse Hello(HelloRequest request)
        {
            _server.Trace(string.Format("MailLink Hello from {0} {1}, client {2} ({3})", request.MailClientName, request.MailClientVersion, request.AssemblyVersion, request.FileVersion));
            return Run(request, user => new HelloResponse { SoUsername = user.User, SiteUrl = _server.BaseUrl });
        }

        public AuthenticateResponse Authenticate(AuthenticateRequest request)
        {
            lock (_data)
            {
                var ticket = _server.Login(request.Username, request.Password, false);
                var response = ticket == null
                    ? new AuthenticateResponse { ResponseCode = MailLinkResponseCode.AuthenticationFailed, Message = "Wrong user name or password" }
                    : new AuthenticateResponse { Ticket = ticket };
                return Reply(response, request.Username, "Authenticate");
            }
        }

        public AuthenticateResponse AuthenticateImplicit()
        {
            // The stand-in has no Windows sign-on, so there is nobody to sign in implicitly.
            return Reply(new AuthenticateResponse { ResponseCode = MailLinkResponseCode.AuthenticationFailed, Message = "No implicit sign-on here" }, null, "AuthenticateImplicit");
        }

        public GetConfigurationResponse GetConfiguration(GetConfigurationRequest request)
        {
            return Run(request, user =>
            {
                string value;
                if (request.Option == MailLinkHelper.CSTicketUrl)
                    value = _server.CsTicketUrl;
                else if (request.Option == MailLinkHelper.HasUserCsLicense)
                    value = user.CsLicense.ToString();
                else
                    _data.Config.TryGetValue(request.Option ?? string.Empty, out value);
                return new GetConfigurationResponse { Value = value };
            });
        }

        public GetMatchesByTypeResponse GetMatchesByType(GetMatchesByTypeRequest request)
        {
            return Run(request, user => new GetMatchesByTypeResponse { Matches = Matches(request.Type, request.SearchText, request.RestrictionId) });
        }

        List<Match> Matches(MatchType type, string text, string restriction)
        {
            var restrictionId = ParseId(restriction);
            switch (type)
            {
                case MatchType.Contact:
                case MatchType.ContactOnly:
                    return _data.Companies.Where(c => Contains(c.Name, text)).Select(_data.CompanyMatch).ToList();
                case MatchType.Person:
                    return _data.Persons.Where(p => Contains(p.FullName, text) && (restrictionId == 0 || p.CompanyId == restrictionId)).Select(_data.PersonMatch).ToList();
                case MatchType.ContactAndPerson:
                    return _data.Companies.Where(c => Contains(c.Name, text)).Select(_data.CompanyMatch)
                        .Concat(_data.Persons.Where(p => Contains(p.FullName, text)).Select(CompanyFirst)).ToList();
                case MatchType.Sale:
                    return _data.Sales.Where(s => Contains(s.Name, text) && (restrictionId == 0 || s.CompanyId == restrictionId)).Select(_data.SaleMatch).ToList();
                case MatchType.Project:
                    return _data.Projects.Where(p => Contains(p.Name, text) && (restrictionId == 0 || p.CompanyId == restrictionId)).Select(_data.ProjectMatch).ToList();
                case MatchType.Template:
                    return _data.Templates.Where(t => Contains(t.Name, text)).Select(TemplateMatch).ToList();
                case MatchType.EmailTemplate:
                    return _data.Templates.Where(t => Contains(t.Name, text) && FilenameExtensionHelper.IsMail(t.FileName)).Select(TemplateMatch).ToList();
                case MatchType.Selection:
                    return _data.Selections.Where(s => Contains(s.Name, text) && (string.IsNullOrEmpty(restriction) || string.Equals(s.Target, restriction, StringComparison.OrdinalIgnoreCase)))
                        .Select(s => new Match { Id = s.Id.ToString(), Text = s.Name, ParentText = s.Target, DisplayValue = s.Name }).ToList();
                case MatchType.UserGroup:
                    return _data.Groups.Where(g => Contains(g.Name, text)).Select(CrmData.ItemMatch).ToList();
                case MatchType.User:
                    return _data.Associates.Where(a => Contains(a.Name, text)).Select(a => new Match { Id = a.Id.ToString(), Text = a.Name, ParentText = a.User, DisplayValue = a.Email }).ToList();
                case MatchType.DocumentTemplateLanguage:
                    // SearchText holds the template id; ParentText carries the language code back.
                    var template = _data.Templates.FirstOrDefault(t => t.Id == ParseId(text));
                    return template == null ? new List<Match>() : template.Contents.Select((c, i) => new Match { Id = i.ToString(), ParentId = template.Id.ToString(), Text = LanguageName(c.Key), ParentText = c.Key, DisplayValue = LanguageName(c.Key) }).ToList();
                default:
                    return new List<Match>();
            }
        }

        static string LanguageName(string code)
        {
            if (string.IsNullOrEmpty(code))
                return "[SR_DD_DEFAULT]";
            try
            {
                return CultureInfo.GetCultureInfo(code).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                return code;
            }
        }

        public GetHistoryMatchesByTypeResponse GetHistoryMatchesByType(GetHistoryMatchesByTypeRequest request)
        {
            return Run(request, user =>
            {
                List<KeyValuePair<MatchType, int>> history;
                _data.History.TryGetValue(user.Id, out history);
                var restrictionId = ParseId(request.RestrictionId);
                var matches = new List<Match>();
                foreach (var entry in history ?? new List<KeyValuePair<MatchType, int>>())
                {
                    Match match = null;
                    var type = request.Type;
                    if (entry.Key == MatchType.Contact && (type == MatchType.Contact || type == MatchType.ContactOnly || type == MatchType.ContactAndPerson))
                        match = _data.CompanyMatch(_data.CompanyById(entry.Value));
                    else if (entry.Key == MatchType.Person && type == MatchType.ContactAndPerson && _data.PersonById(entry.Value) != null)
                        match = CompanyFirst(_data.PersonById(entry.Value));
                    else if (entry.Key == MatchType.Person && type == MatchType.Person)
                        match = _data.PersonMatch(_data.PersonById(entry.Value));
                    else if (entry.Key == type && type == MatchType.Project)
                        match = _data.ProjectMatch(_data.ProjectById(entry.Value));
                    else if (entry.Key == type && type == MatchType.Sale)
                        match = _data.SaleMatch(_data.SaleById(entry.Value));
                    else if (entry.Key == MatchType.Template && (type == MatchType.Template || type == MatchType.EmailTemplate))
                        match = TemplateMatch(_data.Templates.FirstOrDefault(t => t.Id == entry.Value));
                    if (match != null && (restrictionId == 0 || type == MatchType.ContactAndPerson || ParseId(match.ParentId) == restrictionId))
                        matches.Add(match);
                }
                return new GetHistoryMatchesByTypeResponse { Matches = matches };
            });
        }

        public GetItemsResponse GetItems(GetItemsRequest request)
        {
            return Run(request, user =>
            {
                switch (request.Type)
                {
                    case ItemType.Task:
                        return new GetItemsResponse { Matches = _data.TaskTypes.Select(CrmData.ItemMatch).ToList() };
                    case ItemType.DocumentTemplate:
                        return new GetItemsResponse { Matches = _data.Templates.Select(TemplateMatch).ToList() };
                    case ItemType.VisibleFor:
                        return new GetItemsResponse { Matches = VisibleFor() };
                    default:
                        // Mail types and the other document types ("first class objects").
                        return new GetItemsResponse { Matches = DocTypes() };
                }
            });
        }

        public GetDocumentDialogStateResponse GetDocumentDialogState(GetDocumentDialogStateRequest request)
        {
            return Run(request, user =>
            {
                var persons = _data.PersonsByEmail(request.SenderEmail);
                var state = new DocumentDialogState
                {
                    Persons = persons.Select(_data.PersonMatch).ToList(),
                    ArchivedState = _data.ArchivedState(request.UniqueEmailId),
                    DocumentTypes = DocTypes(),
                    MdoDocumentTypes = MdoDocTypes(),
                    DefaultDocumentType = CrmData.DocTypeMatch(DefaultDocType(user, FilenameExtensionHelper.IsMail(request.FileExtension), request.IsOutgoing)),
                    VisibleFor = VisibleFor(),
                };
                if (request.Query != null)
                {
                    state.Person = _data.PersonMatch(_data.PersonById(request.Query.PersonId));
                    state.Contact = _data.CompanyMatch(_data.CompanyById(request.Query.ContactId));
                    state.Project = _data.ProjectMatch(_data.ProjectById(request.Query.ProjectId));
                    state.Sale = _data.SaleMatch(_data.SaleById(request.Query.SaleId));
                }
                else if (persons.Count == 1)
                {
                    state.Project = _data.ProjectMatch(_data.ProjectHint(persons[0]));
                    state.Sale = _data.SaleMatch(_data.SaleHint(persons[0]));
                }
                return new GetDocumentDialogStateResponse { State = state };
            });
        }

        public GetNewDocumentDialogStateResponse GetNewDocumentDialogState(GetNewDocumentDialogStateRequest request)
        {
            return Run(request, user =>
            {
                // The id may name a document made for a contact (a mail to write from the CRM).
                var doc = _data.Documents.FirstOrDefault(d => d.Id == request.TemplateId);
                var state = new NewDocumentDialogState
                {
                    DocumentTypes = DocTypes(),
                    DefaultDocumentType = CrmData.DocTypeMatch(DefaultDocType(user, true, true)),
                    VisibleFor = VisibleFor(),
                };
                if (doc != null)
                {
                    state.Person = _data.PersonMatch(_data.PersonById(doc.PersonId));
                    state.Company = _data.CompanyMatch(_data.CompanyById(doc.CompanyId));
                    state.Project = _data.ProjectMatch(_data.ProjectById(doc.ProjectId));
                    state.Sale = _data.SaleMatch(_data.SaleById(doc.SaleId));
                }
                return new GetNewDocumentDialogStateResponse { State = state };
            });
        }

        public GetDocumentArchivedStateResponse GetDocumentArchivedState(GetDocumentArchivedStateRequest request)
        {
            return Run(request, user => new GetDocumentArchivedStateResponse { State = _data.ArchivedState(request.UniqueEmailId) });
        }

        public GetContactDialogStateResponse GetContactDialogState(GetContactDialogStateRequest request)
        {
            return Run(request, user =>
            {
                var person = _data.PersonsByEmail(request.SenderEmail).FirstOrDefault();
                var names = person != null ? new[] { person.First, person.Middle, person.Last } : SplitName(request.SenderName);
                return new GetContactDialogStateResponse
                {
                    State = new ContactDialogState
                    {
                        IsContactFound = person != null,
                        Person = _data.PersonMatch(person),
                        Contact = person == null ? null : _data.CompanyMatch(_data.CompanyById(person.CompanyId)),
                        MrMrs = _data.MrMrs.ToList(),
                        FirstName = names[0],
                        MiddleName = names[1],
                        LastName = names[2],
                        IsMiddleNameEnabled = _data.MiddleNameEnabled,
                    }
                };
            });
        }

        // "Last, First" or "First [Middle] Last" into first, middle and last name.
        string[] SplitName(string name)
        {
            name = (name ?? string.Empty).Trim();
            var comma = name.IndexOf(',');
            if (comma > 0)
                name = name.Substring(comma + 1).Trim() + " " + name.Substring(0, comma).Trim();
            var parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return new[] { parts.FirstOrDefault() ?? string.Empty, string.Empty, string.Empty };
            var last = parts[parts.Length - 1];
            if (_data.MiddleNameEnabled && parts.Length > 2)
                return new[] { parts[0], string.Join(" ", parts.Skip(1).Take(parts.Length - 2)), last };
            return new[] { string.Join(" ", parts.Take(parts.Length - 1)), string.Empty, last };
        }

        public GetCompanyDialogStateResponse GetCompanyDialogState(GetCompanyDialogStateRequest request)
        {
            return Run(request, user => new GetCompanyDialogStateResponse
            {
                State = new CompanyDialogState
                {
                    OurContacts = _data.Associates.Select(a => new Match { Id = a.Id.ToString(), Text = a.Name, DisplayValue = a.Name }).ToList(),
                    Countries = _data.Countries.Select(CrmData.ItemMatch).ToList(),
                    Businesses = _data.Businesses.Select(CrmData.ItemMatch).ToList(),
                    Categories = _data.Categories.Select(CrmData.ItemMatch).ToList(),
                    DefaultContact = user.Id,
                    DefaultCountry = _data.DefaultCountry,
                    DefaultBusiness = _data.DefaultBusiness,
                    DefaultCategory = _data.DefaultCategory,
                    HasPermissionProblems = user.ReadOnly,
                }
            });
        }

        static Match PermissionProblem() { return new Match { ParentId = MailLinkHelper.ExceptionId, Id = MailLinkHelper.PermissionProblemId, Text = "Insufficient rights" }; }
        static Match Failure(string text) { return new Match { ParentId = MailLinkHelper.ExceptionId, Id = MailLinkHelper.ExceptionId, Text = text }; }

        public CreateNewCompanyResponse CreateNewCompany(CreateNewCompanyRequest request)
        {
            return Run(request, user =>
            {
                var info = request.NewCompany;
                if (user.ReadOnly)
                    return new CreateNewCompanyResponse { CompanyCreated = PermissionProblem() };
                if (info == null || string.IsNullOrWhiteSpace(info.CompanyName))
                    return new CreateNewCompanyResponse { CompanyCreated = Failure("A company needs a name") };
                var company = new Company { Id = CrmData.NewId(_data.Companies.Select(c => c.Id)), Name = info.CompanyName.Trim(), Department = info.Department, Country = info.CountryId, Business = info.BusinessId, Category = info.CategoryId, OurContact = info.OurContactId };
                _data.Companies.Add(company);
                _data.Remember(user, MatchType.Contact, company.Id);
                return new CreateNewCompanyResponse { CompanyCreated = _data.CompanyMatch(company) };
            });
        }

        public BeginWriteDocumentStreamResponse BeginWriteDocumentStream(BeginWriteDocumentStreamRequest request)
        {
            return Run(request, user =>
            {
                var id = Guid.NewGuid().ToString("N");
                _writeStreams[id] = new MemoryStream((int)Math.Min(Math.Max(request.DocumentLength, 0), 64 * 1024 * 1024));
                return new BeginWriteDocumentStreamResponse { IsOk = true, DocumentStreamId = id };
            });
        }

        public WriteDocumentStreamPartResponse WriteDocumentStreamPart(WriteDocumentStreamPartRequest request)
        {
            return Run(request, user =>
            {
                MemoryStream stream;
                if (!_writeStreams.TryGetValue(request.DocumentStreamId ?? string.Empty, out stream) || request.Position < 0 || request.Data == null)
                    return new WriteDocumentStreamPartResponse { IsOk = false };
                stream.Position = request.Position;
                stream.Write(request.Data, 0, request.Data.Length);
                return new WriteDocumentStreamPartResponse { IsOk = true };
            });
        }

        public EndWriteDocumentStreamResponse EndWriteDocumentStream(EndWriteDocumentStreamRequest request)
        {
            return Run(request, user =>
            {
                MemoryStream stream;
                var info = request.DocumentInfo;
                if (info == null || !_writeStreams.TryGetValue(request.DocumentStreamId ?? string.Empty, out stream))
                    return new EndWriteDocumentStreamResponse();
                _writeStreams.Remove(request.DocumentStreamId);
                var person = _data.PersonById(info.Person);
                var doc = new Document
                {
                    Id = CrmData.NewId(_data.Documents.Select(d => d.Id)),
                    Title = string.IsNullOrEmpty(info.Title) ? info.Description : info.Title,
                    FileName = info.FileName,
                    DocType = info.Template,
                    CompanyId = info.Contact != 0 ? info.Contact : person?.CompanyId ?? 0,
                    PersonId = info.Person,
                    ProjectId = info.Project,
                    SaleId = info.Sale,
                    ForeignKey = info.ForeignKey,
                    VisibleFor = info.VisibleFor?.Id,
                    Completed = info.Completed,
                    Date = info.Date == DateTime.MinValue ? DateTime.Now : info.Date,
                    Registered = DateTime.Now,
                    AuthorId = user.Id,
                    Content = stream.ToArray(),
                };
                _data.Documents.Add(doc);
                RememberLinks(user, doc.CompanyId, doc.PersonId, doc.ProjectId, doc.SaleId);
                return new EndWriteDocumentStreamResponse { Result = new EndWriteDocumentStreamResult { DocumentId = doc.Id } };
            });
        }

        void RememberLinks(Associate user, int companyId, int personId, int projectId, int saleId)
        {
            _data.Remember(user, MatchType.Contact, companyId);
            _data.Remember(user, MatchType.Person, personId);
            _data.Remember(user, MatchType.Project, projectId);
            _data.Remember(user, MatchType.Sale, saleId);
        }

        public BeginReadDocumentStreamResponse BeginReadDocumentStream(BeginReadDocumentStreamRequest request)
        {
            return Run(request, user =>
            {
                var doc = _data.Documents.FirstOrDefault(d => d.Id == request.DocumentId);
                if (doc == null)
                    return new BeginReadDocumentStreamResponse { IsOk = false };
                var id = Guid.NewGuid().ToString("N");
                _readStreams[id] = doc.Content;
                var person = _data.PersonById(doc.PersonId);
                var company = _data.CompanyById(doc.CompanyId);
                var metadata = new DocumentMetadataInfo
                {
                    FileName = doc.FileName,
                    DocumentLength = doc.Content.Length,
                    Title = doc.Title,
                    ExternalRef = doc.ForeignKey,
                    PersonId = doc.PersonId,
                    PersonName = person?.FullName,
                    PersonEmail = person?.Emails.FirstOrDefault(),
                    ContactId = doc.CompanyId,
                    ContactName = company?.Name,
                    ContactEmail = company?.Email,
                };
                return new BeginReadDocumentStreamResponse { IsOk = true, DocumentStreamId = id, Metadata = metadata };
            });
        }

        public ReadDocumentStreamPartResponse ReadDocumentStreamPart(ReadDocumentStreamPartRequest request)
        {
            return Run(request, user =>
            {
                byte[] content;
                if (!_readStreams.TryGetValue(request.DocumentStreamId ?? string.Empty, out content) || request.Position < 0 || request.Position > content.Length || request.Length < 0)
                    return new ReadDocumentStreamPartResponse { IsOk = false };
                var data = new byte[Math.Min(request.Length, content.Length - (int)request.Position)];
                Array.Copy(content, request.Position, data, 0, data.Length);
                return new ReadDocumentStreamPartResponse { IsOk = true, Data = data };
            });
        }

        public EndReadDocumentStreamResponse EndReadDocumentStream(EndReadDocumentStreamRequest request)
        {
            return Run(request, user => new EndReadDocumentStreamResponse { IsOk = _readStreams.Remove(request.DocumentStreamId ?? string.Empty) });
        }

        public GetUserPreferencesResponse GetUserPreferences(GetUserPreferencesRequest request)
        {
            return Run(request, user => new GetUserPreferencesResponse { UserPreferences = Preferences(user) });
        }

        public SetUserPreferencesResponse SetUserPreferences(SetUserPreferencesRequest request)
        {
            return Run(request, user =>
            {
                var prefs = _data.PreferencesOf(user);
                foreach (var value in request.UserPreferences ?? new List<PreferenceValue>())
                    if (!string.IsNullOrEmpty(value.Key))
                        prefs[value.Key] = value.Value;
                return new SetUserPreferencesResponse { UserPreferences = Preferences(user) };
            });
        }

        List<PreferenceValue> Preferences(Associate user)
        {
            return _data.PreferencesOf(user).Select(p => new PreferenceValue { Key = p.Key, Value = p.Value }).ToList();
        }

        public GetServerInfoResponse GetServerInfo(GetServerInfoRequest request)
        {
            return Run(request, user => new GetServerInfoResponse { ServerInfo = new ServerInfo { Username = user.User, CompanyName = _data.CompanyName, Name = user.Name } });
        }

        public UpdatePersonInfoResponse UpdatePersonInfo(UpdatePersonInfoRequest request)
        {
            return Run(request, user =>
            {
                var info = request.PersonInfo;
                if (info == null)
                    return new UpdatePersonInfoResponse { Match = Failure("No person") };
                return new UpdatePersonInfoResponse { Match = UpdatePerson(user, info.PersonID, info.ContactID, info.FirstName, info.MiddleName, info.LastName, info.MrMs, info.Title, info.Email, info.SetAsPrimaryEmail, info.DirectPhone, info.MobilePhone, null) };
            });
        }

        // Creates the person (PersonID 0) or adds to an existing one; a new person needs a company
        // unless it comes with categories (a stand-alone contact).
        Match UpdatePerson(Associate user, int personId, int companyId, string first, string middle, string last, string mrMs, string title, string email, bool primary, string phone, string mobile, PersonWithCategoriesInfo categories)
        {
            if (user.ReadOnly)
                return PermissionProblem();
            Person person;
            if (personId == 0)
            {
                if (companyId != 0 ? _data.CompanyById(companyId) == null : categories == null)
                    return Failure("Unknown company " + companyId);
                if (string.IsNullOrWhiteSpace(first) && string.IsNullOrWhiteSpace(last))
                    return Failure("A person needs a name");
                person = new Person { Id = CrmData.NewId(_data.Persons.Select(p => p.Id)), CompanyId = companyId };
                _data.Persons.Add(person);
            }
            else if ((person = _data.PersonById(personId)) == null)
                return Failure("Unknown person " + personId);
            if (!string.IsNullOrWhiteSpace(first)) person.First = first.Trim();
            if (!string.IsNullOrWhiteSpace(middle)) person.Middle = middle.Trim();
            if (!string.IsNullOrWhiteSpace(last)) person.Last = last.Trim();
            if (!string.IsNullOrWhiteSpace(mrMs)) person.MrMrs = mrMs;
            if (!string.IsNullOrWhiteSpace(title)) person.Title = title;
            if (!string.IsNullOrWhiteSpace(phone)) person.Phone = phone;
            if (!string.IsNullOrWhiteSpace(mobile)) person.Mobile = mobile;
            if (categories != null)
            {
                person.Category = categories.CategoryId;
                person.Business = categories.BusinessId;
                person.Country = categories.CountryId;
                person.OurContact = categories.OurContactId;
            }
            if (!string.IsNullOrWhiteSpace(email))
            {
                email = email.Trim();
                var known = person.Emails.FirstOrDefault(m => string.Equals(m, email, StringComparison.OrdinalIgnoreCase));
                if (primary || known == null)
                {
                    person.Emails.Remove(known);
                    person.Emails.Insert(primary ? 0 : person.Emails.Count, email);
                }
            }
            _data.Remember(user, MatchType.Person, person.Id);
            return _data.PersonMatch(person);
        }

        public GetEmailForTypeResponse GetEmailForType(GetEmailForTypeRequest request)
        {
            return Run(request, user =>
            {
                var criteria = request.SearchCriteria ?? new Match();
                var id = ParseId(criteria.Id);
                var emails = new List<Match>();
                IEnumerable<Person> persons = new Person[0];
                switch (request.MatchType)
                {
                    case MatchType.Contact:
                    case MatchType.ContactOnly:
                    case MatchType.ContactAndPerson:
                        var company = _data.CompanyById(id);
                        if (!string.IsNullOrEmpty(company?.Email))
                            emails.Add(new Match { Id = "0", ParentId = company.Id.ToString(), Text = company.Email, ParentText = company.Name, DisplayValue = company.Name + " <" + company.Email + ">" });
                        persons = id != 0 ? _data.Persons.Where(p => p.CompanyId == id)
                            : _data.Persons.Where(p => !string.IsNullOrEmpty(criteria.Text) && (Contains(p.FullName, criteria.Text) || p.Emails.Any(m => Contains(m, criteria.Text))));
                        break;
                    case MatchType.Person:
                        persons = _data.Persons.Where(p => p.Id == id);
                        break;
                    case MatchType.Project:
                        persons = (_data.ProjectById(id)?.PersonIds ?? new List<int>()).Select(_data.PersonById).Where(p => p != null);
                        break;
                    case MatchType.Sale:
                        persons = _data.Persons.Where(p => p.Id == (_data.SaleById(id)?.PersonId ?? -1));
                        break;
                    case MatchType.Selection:
                        persons = (_data.Selections.FirstOrDefault(s => s.Id == id)?.PersonIds ?? new List<int>()).Select(_data.PersonById).Where(p => p != null);
                        break;
                    case MatchType.User:
                        emails.AddRange(_data.Associates.Where(a => a.Id == id && !string.IsNullOrEmpty(a.Email)).Select(a => new Match { Id = a.Id.ToString(), Text = a.Email, ParentText = a.Name, DisplayValue = a.Name + " <" + a.Email + ">" }));
                        break;
                }
                foreach (var p in persons)
                    foreach (var address in request.GetAllEmails ? p.Emails : p.Emails.Take(1))
                        emails.Add(new Match { Id = p.Id.ToString(), ParentId = p.CompanyId.ToString(), Text = address, ParentText = p.FullName, DisplayValue = p.FullName + " <" + address + ">" });
                return new GetEmailForTypeResponse { Emails = emails };
            });
        }

        public GetDocumentsForTypeResponse GetDocumentsForType(GetDocumentsForTypeRequest request)
        {
            return Run(request, user =>
            {
                var id = ParseId(request.SearchCriteria?.Id);
                var selection = _data.Selections.FirstOrDefault(s => s.Id == id);
                Func<Document, bool> belongs;
                switch (request.MatchType)
                {
                    case MatchType.Contact: case MatchType.ContactOnly: belongs = d => d.CompanyId == id; break;
                    case MatchType.Person: belongs = d => d.PersonId == id; break;
                    case MatchType.Project: belongs = d => d.ProjectId == id; break;
                    case MatchType.Sale: belongs = d => d.SaleId == id; break;
                    case MatchType.Selection: belongs = d => selection != null && selection.PersonIds.Contains(d.PersonId); break;
                    case MatchType.User: belongs = d => d.AuthorId == id; break;
                    default: belongs = d => false; break;
                }
                var to = request.EndDate == DateTime.MinValue || request.EndDate.Date >= DateTime.MaxValue.Date ? DateTime.MaxValue : request.EndDate.Date.AddDays(1);
                var docs = _data.Documents.Where(d => id != 0 && belongs(d) && d.Date >= request.StartDate.Date && d.Date < to);
                return new GetDocumentsForTypeResponse
                {
                    Attachments = docs.Select(d => new AttachmentInfo
                    {
                        DocumentID = d.Id,
                        Description = d.Title,
                        RegisteredDate = d.Date,
                        FileName = d.FileName,
                        TemplateName = _data.DocTypes.FirstOrDefault(t => t.Id == d.DocType)?.Name,
                        Author = _data.AssociateById(d.AuthorId)?.Name,
                    }).ToList()
                };
            });
        }

        public GetTaskDialogStateResponse GetTaskDialogState(GetTaskDialogStateRequest request)
        {
            return Run(request, user =>
            {
                var persons = _data.PersonsByEmail(request.SenderEmail);
                var defaultTask = _data.TaskTypes.FirstOrDefault(t => t.Id == _data.IntPreference(user, PreferenceKeys.DefaultTaskTypeID));
                var state = new TaskDialogState
                {
                    Persons = persons.Select(_data.PersonMatch).ToList(),
                    TaskTypes = _data.TaskTypes.Select(CrmData.ItemMatch).ToList(),
                    MdoTaskTypes = _data.TaskTypes.Select((t, i) => CrmData.MdoItem(t.Id, t.Name, null, i)).ToList(),
                    DefaultTaskId = CrmData.ItemMatch(defaultTask),
                    VisibleFor = VisibleFor(),
                    ArchivedState = _data.ArchivedState(request.UniqueId),
                };
                if (persons.Count == 1)
                {
                    state.Sale = _data.SaleMatch(_data.SaleHint(persons[0]));
                    state.Project = _data.ProjectMatch(_data.ProjectHint(persons[0]));
                }
                return new GetTaskDialogStateResponse { State = state };
            });
        }

        public ArchiveTaskResponse ArchiveTask(ArchiveTaskRequest request)
        {
            return Run(request, user =>
            {
                var data = request.ArchiveData;
                if (data == null || !_data.TaskTypes.Any(t => t.Id == data.TaskId))
                    return new ArchiveTaskResponse();
                var person = _data.PersonById(data.Person);
                var appointment = new Appointment
                {
                    Id = CrmData.NewId(_data.Appointments.Select(a => a.Id)),
                    TaskType = data.TaskId,
                    CompanyId = data.Contact != 0 ? data.Contact : person?.CompanyId ?? 0,
                    PersonId = data.Person,
                    ProjectId = data.Project,
                    SaleId = data.Sale,
                    Date = data.DoDate,
                    Description = data.Description,
                    ForeignKey = data.ForeignKey,
                    Completed = data.Completed,
                    VisibleFor = data.VisibleFor?.Id,
                    AuthorId = user.Id,
                    Registered = DateTime.Now,
                };
                _data.Appointments.Add(appointment);
                RememberLinks(user, appointment.CompanyId, appointment.PersonId, appointment.ProjectId, appointment.SaleId);
                return new ArchiveTaskResponse { Result = new ArchiveTaskResult { AppointmentId = appointment.Id } };
            });
        }

        public LookupPersonResponse LookupPerson(LookupPersonRequest request)
        {
            return Run(request, user =>
            {
                var persons = !string.IsNullOrWhiteSpace(request.SenderEmail) ? _data.PersonsByEmail(request.SenderEmail)
                    : _data.Persons.Where(p => !string.IsNullOrWhiteSpace(request.SenderName) && string.Equals(p.FullName, request.SenderName.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
                return new LookupPersonResponse { Matches = persons.Select(_data.PersonMatch).ToList() };
            });
        }

        public GetSoMailBodyResponse GetSoMailBody(GetSoMailBodyRequest request)
        {
            return Run(request, user => new GetSoMailBodyResponse { SoMailBody = _data.Merge(_data.MailBody, 0, 0, 0, 0, null, user) });
        }

        public GetSoMailBodyWithVariablesResponse GetSoMailBodyWithVariables(GetSoMailBodyWithVariablesRequest request)
        {
            return Run(request, user =>
            {
                var v = request.Variables ?? new SubstitutionVariables();
                var sender = _data.AssociateById(v.AssociateId) ?? user;
                return new GetSoMailBodyWithVariablesResponse { SoMailBody = _data.Merge(_data.MailBody, v.ContactId, v.PersonId, v.ProjectId, 0, null, sender) };
            });
        }

        public GetTaskInfoResponse GetTaskInfo(GetTaskInfoRequest request)
        {
            return Run(request, user =>
            {
                XElement task;
                if (!_data.Tasks.TryGetValue(request.TaskId ?? string.Empty, out task))
                    return new GetTaskInfoResponse();
                // Recipients given by person id get that person's name, address and company.
                task = new XElement(task);
                foreach (var recipient in task.Descendants().Where(e => (e.Name == "to" || e.Name == "cc" || e.Name == "bcc") && e.Element("personid") != null && e.Element("address") == null))
                {
                    var person = _data.PersonById((int)recipient.Element("personid"));
                    if (person != null)
                        recipient.Add(new XElement("name", person.FullName), new XElement("address", person.Emails.FirstOrDefault()), new XElement("contactid", person.CompanyId));
                }
                return new GetTaskInfoResponse { TaskXml = task.ToString() };
            });
        }

        public DeleteTaskInfoResponse DeleteTaskInfo(DeleteTaskInfoRequest request)
        {
            return Run(request, user =>
            {
                _data.Tasks.Remove(request.TaskId ?? string.Empty);
                return new DeleteTaskInfoResponse();
            });
        }

        // The text to merge: a template in the wanted (else its first) language, or a document.
        string MergeSource(Associate user, int id, string language)
        {
            var template = _data.Templates.FirstOrDefault(t => t.Id == id);
            if (template != null && template.Contents.Count > 0)
            {
                _data.Remember(user, MatchType.Template, id);
                return template.Contents.FirstOrDefault(c => string.Equals(c.Key, language ?? string.Empty, StringComparison.OrdinalIgnoreCase)).Value ?? template.Contents[0].Value;
            }
            var doc = _data.Documents.FirstOrDefault(d => d.Id == id);
            return doc == null ? null : Encoding.UTF8.GetString(doc.Content);
        }

        byte[] Merged(Associate user, int id, string language, int companyId, int personId, int projectId, int saleId, string subject)
        {
            var source = MergeSource(user, id, language);
            return source == null ? null : Encoding.UTF8.GetBytes(_data.Merge(source, companyId, personId, projectId, saleId, subject, user));
        }

        public CreateMergedDocumentResponse CreateMergedDocument(CreateMergedDocumentRequest request)
        {
            return Run(request, user =>
            {
                var data = Merged(user, request.DocumentId, null, request.ContactId, request.PersonId, request.ProjectId, request.SaleId, request.Subject);
                return new CreateMergedDocumentResponse { Success = data != null, Data = data };
            });
        }

        public GetMergedDocumentResponse GetMergedDocument(GetMergedDocumentRequest request)
        {
            return Run(request, user =>
            {
                var data = Merged(user, request.DocumentId, null, request.ContactId, request.PersonId, 0, 0, null);
                return new GetMergedDocumentResponse { Success = data != null, Data = data };
            });
        }

        public GetDocumentTemplatesResponse GetDocumentTemplates(GetDocumentTemplatesRequest request)
        {
            return Run(request, user =>
            {
                var extensions = request.Extensions ?? new string[0];
                var templates = _data.Templates.Where(t => extensions.Length == 0 || extensions.Any(x => string.Equals(Path.GetExtension(t.FileName), x, StringComparison.OrdinalIgnoreCase)));
                return new GetDocumentTemplatesResponse { Templates = templates.Select(t => new DocumentTemplateInfo { DocumentTemplateId = t.Id, FileName = t.FileName, Name = t.Name, Tooltip = t.Name }).ToArray() };
            });
        }

        public IsAssociateResponse IsAssociate(IsAssociateRequest request)
        {
            return Run(request, user => new IsAssociateResponse { IsAssociate = _data.Associates.Any(a => string.Equals(a.Email, (request.Email ?? "").Trim(), StringComparison.OrdinalIgnoreCase)) });
        }

        public UpdateDocumentResponse UpdateDocument(UpdateDocumentRequest request)
        {
            return Run(request, user =>
            {
                var doc = _data.Documents.FirstOrDefault(d => d.Id == request.DocumentId);
                if (doc == null || request.Update == null)
                    return new UpdateDocumentResponse();
                if (request.Update.DocumentBytes != null)
                    doc.Content = request.Update.DocumentBytes;
                if (request.Update.ExternalRef != null)
                    doc.ForeignKey = request.Update.ExternalRef;
                return new UpdateDocumentResponse { DocumentId = doc.Id };
            });
        }

        public GetContactResponse GetContact(GetContactRequest request)
        {
            return Run(request, user =>
            {
                var company = _data.CompanyById(request.ContactId);
                return new GetContactResponse { ContactInfo = company == null ? null : new ContactInfo { ContactId = company.Id, Name = company.Name, Email = company.Email } };
            });
        }

        public SubstituteTemplateVariablesResponse SubstituteTemplateVariables(SubstituteTemplateVariablesRequest request)
        {
            return Run(request, user =>
            {
                var v = request.TemplateVariables ?? new TemplateVariablesInfo();
                return new SubstituteTemplateVariablesResponse { Result = _data.Merge(v.InputText, v.ContactId, v.PersonId, v.ProjectId, v.SaleId, null, user) };
            });
        }

        // An address-book export: each selected row becomes a person (found by e-mail address or
        // created) at the company its contact.name column names (found by name or created).
        public UploadImportDataResponse UploadImportData(UploadImportDataRequest request)
        {
            return Run(request, user =>
            {
                var columns = request.columnDefs ?? new string[0];
                var imported = 0;
                foreach (var row in (request.rows ?? new ImportLine[0]).Where(r => r.Selected && r.Values != null))
                {
                    Func<string, List<string>> column = name => columns.Select((c, i) => c == name && i < row.Values.Length ? row.Values[i] : null).Where(v => !string.IsNullOrWhiteSpace(v)).Select(v => v.Trim()).ToList();
                    var emails = column("person.email");
                    var companyName = column("contact.name").FirstOrDefault();
                    var company = companyName == null ? null : _data.Companies.FirstOrDefault(c => string.Equals(c.Name, companyName, StringComparison.OrdinalIgnoreCase));
                    if (company == null && companyName != null)
                    {
                        company = new Company { Id = CrmData.NewId(_data.Companies.Select(c => c.Id)), Name = companyName, Country = _data.DefaultCountry, Business = _data.DefaultBusiness, Category = _data.DefaultCategory, OurContact = user.Id };
                        _data.Companies.Add(company);
                    }
                    var person = emails.SelectMany(_data.PersonsByEmail).FirstOrDefault();
                    if (person == null)
                    {
                        var names = column("person.firstname").Concat(column("person.lastname")).Any() ? null : SplitName(column("person.fullname").FirstOrDefault());
                        person = new Person { Id = CrmData.NewId(_data.Persons.Select(p => p.Id)), CompanyId = company?.Id ?? 0, First = names?[0] ?? column("person.firstname").FirstOrDefault(), Middle = column("person.middlename").FirstOrDefault(), Last = names?[2] ?? column("person.lastname").FirstOrDefault() };
                        if (string.IsNullOrEmpty(person.FullName) && emails.Count == 0)
                            continue;
                        _data.Persons.Add(person);
                    }
                    person.Title = column("person.title").FirstOrDefault() ?? person.Title;
                    person.Mobile = column("person.mobilephones").FirstOrDefault() ?? person.Mobile;
                    person.Phone = column("person.officephones").FirstOrDefault() ?? person.Phone;
                    person.Emails.AddRange(emails.Where(m => !person.Emails.Contains(m, StringComparer.OrdinalIgnoreCase)).Distinct(StringComparer.OrdinalIgnoreCase));
                    imported++;
                }
                int before;
                _data.ImportedRows.TryGetValue(request.batchTaskId, out before);
                _data.ImportedRows[request.batchTaskId] = before + imported;
                return new UploadImportDataResponse();
            });
        }

        public GetMdoListResponse GetMdoList(GetMdoListRequest request)
        {
            return Run(request, user =>
            {
                switch (request.List)
                {
                    case "docTmpl":
                        return new GetMdoListResponse { Items = MdoDocTypes() };
                    case "task":
                        return new GetMdoListResponse { Items = _data.TaskTypes.Select((t, i) => CrmData.MdoItem(t.Id, t.Name, null, i)).ToList() };
                    default:
                        return new GetMdoListResponse { Items = new List<MdoItem>() };
                }
            });
        }

        // Persons and companies the sender may belong to: the same e-mail domain, or the same name.
        public GetCompanyOrPersonSuggestionsResponse GetCompanyOrPersonSuggestions(GetCompanyOrPersonSuggestionsRequest req)
        {
            return Run(req, user =>
            {
                var email = req.Email ?? string.Empty;
                var domain = email.Contains("@") ? email.Substring(email.LastIndexOf('@')) : null;
                Func<string, bool> sameDomain = m => domain != null && (m ?? "").EndsWith(domain, StringComparison.OrdinalIgnoreCase);
                var persons = _data.Persons.Where(p => p.Emails.Any(sameDomain) || (!string.IsNullOrWhiteSpace(req.SenderName) && string.Equals(p.FullName, req.SenderName.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
                var companies = _data.Companies.Where(c => sameDomain(c.Email) || persons.Any(p => p.CompanyId == c.Id && p.Emails.Any(sameDomain)));
                var items = companies.Select(c => new Match { Id = "0", ParentId = c.Id.ToString(), ParentText = c.Name, Text = c.Department, DisplayValue = c.Email })
                    .Concat(persons.Select(_data.PersonMatch)).ToList();
                return new GetCompanyOrPersonSuggestionsResponse { Items = items };
            });
        }

        public GetCreateCompanyOrPersonDialogStateResponse GetCreateCompanyOrPersonDialogState(GetCreateCompanyOrPersonDialogStateRequest req)
        {
            return Run(req, user =>
            {
                var person = _data.PersonById(req.PersonId);
                var company = _data.CompanyById(req.CompanyId) ?? _data.CompanyById(person?.CompanyId ?? 0);
                var names = person != null ? new[] { person.First, person.Middle, person.Last } : SplitName(req.SenderName);
                var state = new CreateCompanyOrPersonDialogState
                {
                    CompanyId = company?.Id ?? 0,
                    CompanyName = company?.Name,
                    CompanyDepartment = company?.Department,
                    PersonId = person?.Id ?? 0,
                    PersonFirstName = names[0],
                    PersonMiddleName = names[1],
                    PersonLastName = names[2],
                    PersonEmailAddresses = person != null ? person.Emails.ToArray() : string.IsNullOrEmpty(req.Email) ? new string[0] : new[] { req.Email },
                    IsMiddleNameEnabled = _data.MiddleNameEnabled,
                    OurContacts = _data.Associates.Select(a => new Match { Id = a.Id.ToString(), Text = a.Name, DisplayValue = a.Name }).ToList(),
                    Businesses = _data.Businesses.Select(CrmData.ItemMatch).ToList(),
                    Countries = _data.Countries.Select(CrmData.ItemMatch).ToList(),
                    Categories = _data.Categories.Select(CrmData.ItemMatch).ToList(),
                    DefaultContact = company != null && company.OurContact != 0 ? company.OurContact : user.Id,
                    DefaultCountry = company != null && company.Country != 0 ? company.Country : _data.DefaultCountry,
                    DefaultBusiness = company != null && company.Business != 0 ? company.Business : _data.DefaultBusiness,
                    DefaultCategory = company != null && company.Category != 0 ? company.Category : _data.DefaultCategory,
                    CanEditPerson = person == null && !user.ReadOnly,
                    CanEditCompany = company == null && !user.ReadOnly,
                };
                return new GetCreateCompanyOrPersonDialogStateResponse { Value = state };
            });
        }

        public UpdatePersonWithCategoriesResponse UpdatePersonWithCategories(UpdatePersonWithCategoriesRequest req)
        {
            return Run(req, user =>
            {
                var info = req.PersonInfo;
                if (info == null)
                    return new UpdatePersonWithCategoriesResponse { Value = Failure("No person") };
                return new UpdatePersonWithCategoriesResponse { Value = UpdatePerson(user, info.PersonID, info.ContactID, info.FirstName, info.MiddleName, info.LastName, info.MrMs, info.Title, info.Email, info.SetAsPrimaryEmail, info.DirectPhone, info.MobilePhone, info) };
            });
        }

        internal TicketInfo2 TicketInfo(Ticket t)
        {
            return t == null ? null : new TicketInfo2 { TicketId = t.Id.ToString(), Title = t.Title, Owner = t.Owner, Category = t.Category, Priority = t.Priority, Company = t.Company, Customer = t.Customer, TicketUrl = _server.TicketUrl(t) };
        }

        public RegisterRequestResponse RegisterRequest(RegisterRequestRequest request)
        {
            return Run(request, user =>
            {
                var box = _data.Mailboxes.FirstOrDefault(m => m.Id == request.FilterId);
                return new RegisterRequestResponse { TicketInfo = box == null ? null : TicketInfo(_data.RegisterTicket(box, request.RequestDataAsRfc822)) };
            });
        }

        public AddMessageResponse AddMessage(AddMessageRequest request)
        {
            return Run(request, user =>
            {
                var ticket = _data.Tickets.FirstOrDefault(t => t.Id == request.TicketId);
                if (ticket != null)
                    ticket.Messages.Add(request.RequestDataAsRfc822);
                return new AddMessageResponse { TicketInfo = TicketInfo(ticket) };
            });
        }

        public GetMailBoxesResponse GetMailBoxes(GetMailBoxesRequest request)
        {
            return Run(request, user => new GetMailBoxesResponse { MailBoxes = _data.Mailboxes.Select(m => new MailBox { FilterId = m.Id, Name = m.Name, Category = m.Category, Priority = m.Priority }).ToList() });
        }

        public GetTicketsByTitleOrIdResponse GetTicketsByTitleOrId(GetTicketsByTitleOrIdRequest request)
        {
            return Run(request, user => new GetTicketsByTitleOrIdResponse { Tickets = _data.FindTickets(request.Needle, int.MaxValue).Select(TicketInfo).ToList() });
        }

        public ReportUsageDataResponse ReportUsageData(ReportUsageDataRequest request)
        {
            return Run(request, user =>
            {
                foreach (var item in request.UsageStatReport?.Items ?? new List<UsageStatReportItem>())
                {
                    long count;
                    _data.UsageCounts.TryGetValue(item.Name ?? string.Empty, out count);
                    _data.UsageCounts[item.Name ?? string.Empty] = count + item.Count;
                }
                return new ReportUsageDataResponse();
            });
        }

        public BeginCreateMergedDocumentExResponse BeginCreateMergedDocumentEx(BeginCreateMergedDocumentExRequest req)
        {
            return Run(req, user =>
            {
                var s = req.Settings ?? new DocumentMergeSettings();
                var data = Merged(user, s.TemplateId, s.Language, s.ContactId, s.PersonId, s.ProjectId, s.SaleId, s.Subject);
                if (data == null)
                    return new BeginCreateMergedDocumentExResponse { Success = false };
                var id = Guid.NewGuid().ToString("N");
                _readStreams[id] = data;
                return new BeginCreateMergedDocumentExResponse { Success = true, DocumentStreamId = id, DocumentLength = data.Length };
            });
        }

        public GetAppointmentIdFromUidResponse GetAppointmentIdFromUid(GetAppointmentIdFromUidRequest req)
        {
            return Run(req, user => new GetAppointmentIdFromUidResponse { AppointmentId = _data.Appointments.LastOrDefault(a => !string.IsNullOrEmpty(req.UID) && a.ForeignKey == req.UID)?.Id ?? 0 });
        }

        // An iCalendar reply: the appointment named by its UID records the attendee's PARTSTAT.
        public AddEmailResponseToAppointmentResponse AddEmailResponseToAppointment(AddEmailResponseToAppointmentRequest req)
        {
            return Run(req, user =>
            {
                var ics = Regex.Replace(Encoding.UTF8.GetString(req.IcsResponseData ?? new byte[0]), @"\r?\n[ \t]", "");
                var uid = Regex.Match(ics, @"^UID:(.+?)\r?$", RegexOptions.Multiline).Groups[1].Value.Trim();
                var status = Regex.Match(ics, @"PARTSTAT=([A-Za-z-]+)").Groups[1].Value;
                var appointment = _data.Appointments.LastOrDefault(a => uid.Length > 0 && a.ForeignKey == uid);
                if (appointment == null || string.IsNullOrEmpty(req.EmailAddress) || status.Length == 0)
                    return new AddEmailResponseToAppointmentResponse { Success = false };
                appointment.Responses[req.EmailAddress] = status.ToUpperInvariant();
                return new AddEmailResponseToAppointmentResponse { Success = true };
            });
        }
    }
}
