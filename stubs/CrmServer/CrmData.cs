// Stand-in for the CRM server: the in-memory CRM data (companies, persons, associates, documents,
// tasks, tickets...) that the stand-in's services read and change. Seeded from crmdata.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ZenreTix.MailLink.Core;
using Match = ZenreTix.MailLink.Core.Match;

namespace ZenreTix.Stubs.Crm
{
    public class Item { public int Id; public string Name; }

    public class Associate
    {
        public int Id, GroupId;
        public string User, Password, Name, Email;
        public bool CsLicense, ReadOnly;
    }

    public class Company
    {
        public int Id, Country, Business, Category, OurContact;
        public string Name, Department, Email;
    }

    public class Person
    {
        public int Id, CompanyId, Country, Business, Category, OurContact;
        public string First, Middle, Last, MrMrs, Title, Phone, Mobile;
        public List<string> Emails = new List<string>();
        public string FullName { get { return string.Join(" ", new[] { First, Middle, Last }.Where(s => !string.IsNullOrEmpty(s))); } }
    }

    public class Project { public int Id, CompanyId; public string Name; public List<int> PersonIds = new List<int>(); }
    public class Sale { public int Id, CompanyId, PersonId; public string Name; }
    public class Selection { public int Id; public string Name, Target; public List<int> PersonIds = new List<int>(); }
    public class DocType { public int Id; public string Name, Template, Direction; }

    public class Template
    {
        public int Id;
        public string Name, FileName;
        // Content per language code ("" = the default language), in the order of the data file.
        public List<KeyValuePair<string, string>> Contents = new List<KeyValuePair<string, string>>();
    }

    public class Document
    {
        public int Id, DocType, CompanyId, PersonId, ProjectId, SaleId, AuthorId;
        public string Title, FileName, ForeignKey, VisibleFor;
        public bool Completed;
        public DateTime Date, Registered;
        public byte[] Content;
    }

    public class Appointment
    {
        public int Id, TaskType, CompanyId, PersonId, ProjectId, SaleId, AuthorId;
        public string Description, ForeignKey, VisibleFor;
        public bool Completed;
        public DateTime Date, Registered;
        public Dictionary<string, string> Responses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public class Mailbox { public int Id; public string Name, Category, Priority, Owner; }

    public class Ticket
    {
        public int Id, MailboxId;
        public string Title, Owner, Category, Priority, Customer, Company;
        public List<byte[]> Messages = new List<byte[]>();
    }

    public class CrmData
    {
        public string CompanyName;
        public bool MiddleNameEnabled;
        public int DefaultCountry, DefaultBusiness, DefaultCategory;
        public string MailBody;
        public Dictionary<string, string> Config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<Item> Countries = new List<Item>(), Businesses = new List<Item>(), Categories = new List<Item>();
        public List<Item> Groups = new List<Item>(), VisibleFor = new List<Item>(), TaskTypes = new List<Item>();
        public List<string> MrMrs = new List<string>();
        public List<Associate> Associates = new List<Associate>();
        public List<Company> Companies = new List<Company>();
        public List<Person> Persons = new List<Person>();
        public List<Project> Projects = new List<Project>();
        public List<Sale> Sales = new List<Sale>();
        public List<Selection> Selections = new List<Selection>();
        public List<DocType> DocTypes = new List<DocType>();
        public List<Template> Templates = new List<Template>();
        public List<Document> Documents = new List<Document>();
        public List<Appointment> Appointments = new List<Appointment>();
        public List<Mailbox> Mailboxes = new List<Mailbox>();
        public List<Ticket> Tickets = new List<Ticket>();
        public Dictionary<string, string> DefaultPreferences = new Dictionary<string, string>();
        public Dictionary<int, Dictionary<string, string>> UserPreferences = new Dictionary<int, Dictionary<string, string>>();
        // Protocol-handler tasks by task id: the <zenretix> element GetTaskInfo returns.
        public Dictionary<string, XElement> Tasks = new Dictionary<string, XElement>();
        // What clients sent that has no other home: usage reports, imports, recently used entities.
        public Dictionary<string, long> UsageCounts = new Dictionary<string, long>();
        public Dictionary<int, int> ImportedRows = new Dictionary<int, int>();
        public Dictionary<int, List<KeyValuePair<MatchType, int>>> History = new Dictionary<int, List<KeyValuePair<MatchType, int>>>();

        public static CrmData Load(string path)
        {
            if (string.IsNullOrEmpty(path))
                using (var s = typeof(CrmData).Assembly.GetManifestResourceStream("crmdata.xml"))
                    return Load(XElement.Load(s));
            return Load(XElement.Load(path));
        }

        static CrmData Load(XElement root)
        {
            var d = new CrmData();
            d.CompanyName = Str(root, "company");
            d.MiddleNameEnabled = Int(root, "middleNames") != 0;
            d.MailBody = (string)root.Element("mailBody") ?? string.Empty;
            foreach (var e in root.Elements("config"))
                d.Config[Str(e, "key")] = Str(e, "value");
            foreach (var list in root.Elements("list"))
            {
                var items = list.Elements("item").Select(e => new Item { Id = Int(e, "id"), Name = Str(e, "name") }).ToList();
                switch (Str(list, "name"))
                {
                    case "country": d.Countries = items; d.DefaultCountry = Int(list, "default"); break;
                    case "business": d.Businesses = items; d.DefaultBusiness = Int(list, "default"); break;
                    case "category": d.Categories = items; d.DefaultCategory = Int(list, "default"); break;
                    case "group": d.Groups = items; break;
                    case "visibleFor": d.VisibleFor = items; break;
                    case "taskType": d.TaskTypes = items; break;
                    case "mrmrs": d.MrMrs = items.Select(i => i.Name).ToList(); break;
                }
            }
            foreach (var e in root.Elements("associate"))
                d.Associates.Add(new Associate { Id = Int(e, "id"), User = Str(e, "user"), Password = Str(e, "password"), Name = Str(e, "name"), Email = Str(e, "email"), GroupId = Int(e, "group"), CsLicense = Int(e, "cs") != 0, ReadOnly = Int(e, "readOnly") != 0 });
            foreach (var e in root.Elements("company"))
                d.Companies.Add(new Company { Id = Int(e, "id"), Name = Str(e, "name"), Department = Str(e, "department"), Email = Str(e, "email"), Country = Int(e, "country"), Business = Int(e, "business"), Category = Int(e, "category"), OurContact = Int(e, "ourContact") });
            foreach (var e in root.Elements("person"))
                d.Persons.Add(new Person { Id = Int(e, "id"), CompanyId = Int(e, "company"), First = Str(e, "first"), Middle = Str(e, "middle"), Last = Str(e, "last"), MrMrs = Str(e, "mrmrs"), Title = Str(e, "title"), Phone = Str(e, "phone"), Mobile = Str(e, "mobile"), Category = Int(e, "category"), Emails = Ids<string>(e, "email", s => s) });
            foreach (var e in root.Elements("project"))
                d.Projects.Add(new Project { Id = Int(e, "id"), Name = Str(e, "name"), CompanyId = Int(e, "company"), PersonIds = Ids(e, "persons", int.Parse) });
            foreach (var e in root.Elements("sale"))
                d.Sales.Add(new Sale { Id = Int(e, "id"), Name = Str(e, "name"), CompanyId = Int(e, "company"), PersonId = Int(e, "person") });
            foreach (var e in root.Elements("selection"))
                d.Selections.Add(new Selection { Id = Int(e, "id"), Name = Str(e, "name"), Target = Str(e, "target"), PersonIds = Ids(e, "persons", int.Parse) });
            foreach (var e in root.Elements("doctype"))
                d.DocTypes.Add(new DocType { Id = Int(e, "id"), Name = Str(e, "name"), Template = Str(e, "template"), Direction = Str(e, "direction") });
            foreach (var e in root.Elements("template"))
                d.Templates.Add(new Template { Id = Int(e, "id"), Name = Str(e, "name"), FileName = Str(e, "file"), Contents = e.Elements("content").Select(c => new KeyValuePair<string, string>(Str(c, "language"), Text(c))).ToList() });
            foreach (var e in root.Elements("document"))
                d.Documents.Add(new Document { Id = Int(e, "id"), Title = Str(e, "title"), FileName = Str(e, "file"), DocType = Int(e, "doctype"), CompanyId = Int(e, "company"), PersonId = Int(e, "person"), ProjectId = Int(e, "project"), SaleId = Int(e, "sale"), AuthorId = Int(e, "author"), VisibleFor = "-1", Completed = true, Date = (DateTime)e.Attribute("date"), Registered = (DateTime)e.Attribute("date"), ForeignKey = (string)e.Attribute("foreignKey"), Content = Encoding.UTF8.GetBytes(Text(e)) });
            foreach (var e in root.Elements("mailbox"))
                d.Mailboxes.Add(new Mailbox { Id = Int(e, "id"), Name = Str(e, "name"), Category = Str(e, "category"), Priority = Str(e, "priority"), Owner = Str(e, "owner") });
            foreach (var e in root.Elements("ticket"))
            {
                var p = d.PersonById(Int(e, "person"));
                var box = d.Mailboxes.First(m => m.Id == Int(e, "mailbox"));
                d.Tickets.Add(new Ticket { Id = Int(e, "id"), Title = Str(e, "title"), MailboxId = box.Id, Owner = Str(e, "owner"), Category = box.Category, Priority = box.Priority, Customer = p?.FullName, Company = d.CompanyById(p?.CompanyId ?? 0)?.Name });
            }
            foreach (var e in root.Elements("preference"))
                d.DefaultPreferences[Str(e, "key")] = Str(e, "value");
            foreach (var e in root.Elements("task"))
                d.Tasks[Str(e, "id")] = e.Element("zenretix");
            return d;
        }

        static string Str(XElement e, string name) { return (string)e.Attribute(name); }
        static int Int(XElement e, string name) { return (int?)e.Attribute(name) ?? 0; }
        static List<T> Ids<T>(XElement e, string name, Func<string, T> parse)
        {
            return (Str(e, name) ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => parse(s.Trim())).ToList();
        }
        // Element text with the data file's indentation taken off each line.
        static string Text(XElement e)
        {
            var lines = e.Value.Replace("\r\n", "\n").Split('\n').SkipWhile(l => l.Trim().Length == 0).Reverse().SkipWhile(l => l.Trim().Length == 0).Reverse().ToArray();
            var indent = lines.Where(l => l.Trim().Length > 0).Select(l => l.Length - l.TrimStart().Length).DefaultIfEmpty(0).Min();
            return string.Join("\r\n", lines.Select(l => l.Length >= indent ? l.Substring(indent).TrimEnd() : l.Trim()));
        }

        public static int NewId(IEnumerable<int> ids) { return ids.DefaultIfEmpty(0).Max() + 1; }

        public Person PersonById(int id) { return Persons.FirstOrDefault(p => p.Id == id && id != 0); }
        public Company CompanyById(int id) { return Companies.FirstOrDefault(c => c.Id == id && id != 0); }
        public Project ProjectById(int id) { return Projects.FirstOrDefault(p => p.Id == id && id != 0); }
        public Sale SaleById(int id) { return Sales.FirstOrDefault(s => s.Id == id && id != 0); }
        public Associate AssociateById(int id) { return Associates.FirstOrDefault(a => a.Id == id); }

        public List<Person> PersonsByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return new List<Person>();
            return Persons.Where(p => p.Emails.Any(m => string.Equals(m, email.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
        }

        public Dictionary<string, string> PreferencesOf(Associate user)
        {
            Dictionary<string, string> prefs;
            if (!UserPreferences.TryGetValue(user.Id, out prefs))
                UserPreferences[user.Id] = prefs = new Dictionary<string, string>(DefaultPreferences);
            return prefs;
        }

        public int IntPreference(Associate user, string key)
        {
            string value;
            int result;
            return PreferencesOf(user).TryGetValue(key, out value) && int.TryParse(value, out result) ? result : 0;
        }

        // Remembers an entity the user has just worked with, for GetHistoryMatchesByType.
        public void Remember(Associate user, MatchType type, int id)
        {
            if (id == 0)
                return;
            List<KeyValuePair<MatchType, int>> list;
            if (!History.TryGetValue(user.Id, out list))
                History[user.Id] = list = new List<KeyValuePair<MatchType, int>>();
            var entry = new KeyValuePair<MatchType, int>(type, id);
            list.Remove(entry);
            list.Insert(0, entry);
        }

        // Fills {placeholders} with the fields of the given contact, person, project, sale and user;
        // unknown placeholders stay as they are.
        public string Merge(string text, int companyId, int personId, int projectId, int saleId, string subject, Associate user)
        {
            var person = PersonById(personId);
            var company = CompanyById(companyId) ?? CompanyById(person?.CompanyId ?? 0);
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "firstName", person?.First }, { "middleName", person?.Middle }, { "lastName", person?.Last },
                { "fullName", person?.FullName }, { "mrmrs", person?.MrMrs }, { "title", person?.Title },
                { "email", person?.Emails.FirstOrDefault() }, { "company", company?.Name },
                { "department", company?.Department }, { "companyEmail", company?.Email },
                { "project", ProjectById(projectId)?.Name }, { "sale", SaleById(saleId)?.Name },
                { "subject", subject }, { "ourName", user?.Name }, { "ourEmail", user?.Email },
                { "ourCompany", CompanyName }, { "date", DateTime.Today.ToString("yyyy-MM-dd") },
            };
            return Regex.Replace(text ?? string.Empty, @"\{(\w+)\}", m => fields.ContainsKey(m.Groups[1].Value) ? fields[m.Groups[1].Value] ?? string.Empty : m.Value);
        }

        public Match PersonMatch(Person p)
        {
            if (p == null)
                return null;
            var company = CompanyById(p.CompanyId);
            return new Match { Id = p.Id.ToString(), ParentId = p.CompanyId.ToString(), Text = p.FullName, ParentText = company?.Name, DisplayValue = p.Emails.FirstOrDefault() };
        }

        public Match CompanyMatch(Company c)
        {
            return c == null ? null : new Match { Id = c.Id.ToString(), ParentId = "0", Text = c.Name, ParentText = c.Department, DisplayValue = c.Name };
        }

        public Match SaleMatch(Sale s)
        {
            return s == null ? null : new Match { Id = s.Id.ToString(), ParentId = s.CompanyId.ToString(), Text = s.Name, ParentText = CompanyById(s.CompanyId)?.Name, DisplayValue = s.Name };
        }

        public Match ProjectMatch(Project p)
        {
            return p == null ? null : new Match { Id = p.Id.ToString(), ParentId = p.CompanyId.ToString(), Text = p.Name, ParentText = CompanyById(p.CompanyId)?.Name, DisplayValue = p.Name };
        }

        public static Match ItemMatch(Item i)
        {
            return i == null ? null : new Match { Id = i.Id.ToString(), Text = i.Name, DisplayValue = i.Name };
        }

        public static Match DocTypeMatch(DocType t)
        {
            return t == null ? null : new Match { Id = t.Id.ToString(), Text = t.Name, DisplayValue = t.Template };
        }

        public static MdoItem MdoItem(int id, string name, string fileName, int rank)
        {
            return new MdoItem { Id = id, Name = name, FileName = fileName, Rank = rank, MdoType = MdoType.Item, ChildItems = new List<MdoItem>() };
        }

        // The latest sale and project of the person or the person's company: the hints the dialogs offer.
        public Sale SaleHint(Person p)
        {
            return p == null ? null : Sales.LastOrDefault(s => s.PersonId == p.Id || (p.CompanyId != 0 && s.CompanyId == p.CompanyId));
        }

        public Project ProjectHint(Person p)
        {
            return p == null ? null : Projects.LastOrDefault(x => x.PersonIds.Contains(p.Id) || (p.CompanyId != 0 && x.CompanyId == p.CompanyId));
        }

        public DocumentArchivedState ArchivedState(string foreignKey)
        {
            var state = new DocumentArchivedState();
            if (string.IsNullOrEmpty(foreignKey))
                return state;
            var doc = Documents.LastOrDefault(x => x.ForeignKey == foreignKey);
            var app = Appointments.LastOrDefault(x => x.ForeignKey == foreignKey);
            if (doc == null && app == null)
                return state;
            state.IsArchived = true;
            state.DocumentId = doc?.Id ?? 0;
            state.AppointmentId = app?.Id ?? 0;
            var author = AssociateById(doc?.AuthorId ?? app.AuthorId);
            state.ArchivedBy = author?.Name;
            state.ArchivedAt = doc?.Registered ?? app.Registered;
            var companyId = doc?.CompanyId ?? app.CompanyId;
            // A positive contact id is a company; a person without company is sent as minus its id.
            state.ContactId = companyId != 0 ? companyId : -(doc?.PersonId ?? app.PersonId);
            return state;
        }

        public Ticket RegisterTicket(Mailbox box, byte[] rfc822)
        {
            var headers = MailHeaders(rfc822);
            var from = FromAddress(headers);
            var person = PersonsByEmail(from?.Address).FirstOrDefault();
            var ticket = new Ticket
            {
                Id = NewId(Tickets.Select(t => t.Id)),
                MailboxId = box.Id,
                Title = headers.ContainsKey("subject") ? headers["subject"] : "(no subject)",
                Owner = box.Owner,
                Category = box.Category,
                Priority = box.Priority,
                Customer = person?.FullName ?? (string.IsNullOrEmpty(from?.DisplayName) ? from?.Address : from.DisplayName),
                Company = CompanyById(person?.CompanyId ?? 0)?.Name,
            };
            ticket.Messages.Add(rfc822);
            Tickets.Add(ticket);
            return ticket;
        }

        public List<Ticket> FindTickets(string needle, int max)
        {
            needle = (needle ?? string.Empty).Trim();
            return Tickets.Where(t => t.Id.ToString() == needle || (t.Title ?? "").IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0).Take(max).ToList();
        }

        // The header fields of an RFC 822 message (unfolded, encoded words decoded), by lower-case name.
        public static Dictionary<string, string> MailHeaders(byte[] rfc822)
        {
            var result = new Dictionary<string, string>();
            var text = Encoding.UTF8.GetString(rfc822 ?? new byte[0]).Replace("\r\n", "\n");
            var end = text.IndexOf("\n\n", StringComparison.Ordinal);
            var head = Regex.Replace(end < 0 ? text : text.Substring(0, end), @"\n[ \t]+", " ");
            foreach (var line in head.Split('\n'))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && !result.ContainsKey(line.Substring(0, colon).Trim().ToLowerInvariant()))
                    result[line.Substring(0, colon).Trim().ToLowerInvariant()] = DecodeWords(line.Substring(colon + 1).Trim());
            }
            return result;
        }

        static string DecodeWords(string value)
        {
            return Regex.Replace(value, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
            {
                var encoding = Encoding.GetEncoding(m.Groups[1].Value);
                if (m.Groups[2].Value.ToUpperInvariant() == "B")
                    return encoding.GetString(Convert.FromBase64String(m.Groups[3].Value));
                var bytes = Regex.Replace(m.Groups[3].Value.Replace('_', ' '), "=([0-9A-Fa-f]{2})", h => ((char)Convert.ToByte(h.Groups[1].Value, 16)).ToString());
                return encoding.GetString(bytes.Select(c => (byte)c).ToArray());
            });
        }

        static System.Net.Mail.MailAddress FromAddress(Dictionary<string, string> headers)
        {
            try
            {
                return headers.ContainsKey("from") ? new System.Net.Mail.MailAddress(headers["from"]) : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
