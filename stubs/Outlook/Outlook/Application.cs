/*
 * Stand-in for Outlook: the Application and its MAPI session, held in memory. Every
 * `new Application()` in a process reaches the same running Outlook, as it does on Windows, until
 * Quit; the session has the default folders Inbox, Sent Items, Outbox, Drafts, Deleted Items and
 * Calendar. "Outlook:" lines on the console tell what Outlook shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class ApplicationClass : Application
    {
        private static readonly object RunningLock = new object();
        private static Running _running;
        private readonly Running _state;

        /// <summary>The one Outlook of this process; every ApplicationClass made before Quit shares it.</summary>
        private sealed class Running
        {
            public ApplicationClass First;
            public NameSpaceClass Session;
            public ExplorersClass Explorers;
            public InspectorsClass Inspectors;
            public object ActiveWindow;
            public string Version = "16.0.0.0";
            public ApplicationEvents_11_QuitEventHandler Quit;
        }

        public ApplicationClass()
        {
            lock (RunningLock)
            {
                if (_running == null)
                {
                    _running = new Running { First = this };
                    _running.Session = new NameSpaceClass(this);
                    _running.Explorers = new ExplorersClass(this);
                    _running.Inspectors = new InspectorsClass(this);
                }
                _state = _running;
            }
        }

        /// <summary>Outlook's version ("16.0.0.0"); a host may set e.g. "12.0.0.0" to be Outlook 2007.</summary>
        public string Version { get { return _state.Version; } set { _state.Version = value; } }

        public NameSpace Session { get { return _state.Session; } }
        public Explorers Explorers { get { return _state.Explorers; } }
        public Inspectors Inspectors { get { return _state.Inspectors; } }

        internal Application Main { get { return _state.First; } }
        internal NameSpaceClass SessionImpl { get { return _state.Session; } }
        internal ExplorersClass ExplorersImpl { get { return _state.Explorers; } }
        internal InspectorsClass InspectorsImpl { get { return _state.Inspectors; } }

        public NameSpace GetNamespace(string Type)
        {
            if (!string.Equals(Type, "MAPI", StringComparison.OrdinalIgnoreCase))
                throw new COMException("The namespace \"" + Type + "\" is not supported.");
            return _state.Session;
        }

        public object CreateItem(OlItemType ItemType)
        {
            switch (ItemType)
            {
                case OlItemType.olMailItem: return new MailItemClass(_state.Session);
                case OlItemType.olAppointmentItem: return new AppointmentItemClass(_state.Session);
                default: throw new COMException("Items of type " + ItemType + " can't be created.");
            }
        }

        public Explorer ActiveExplorer()
        {
            var active = _state.ActiveWindow as Explorer;
            return active ?? _state.Explorers.Open.LastOrDefault();
        }

        public Inspector ActiveInspector()
        {
            var active = _state.ActiveWindow as Inspector;
            return active ?? _state.Inspectors.Open.LastOrDefault();
        }

        public object ActiveWindow()
        {
            return _state.ActiveWindow ?? (object)ActiveInspector() ?? ActiveExplorer();
        }

        internal void SetActiveWindow(object window)
        {
            _state.ActiveWindow = window;
        }

        internal void WindowClosed(object window)
        {
            if (_state.ActiveWindow == window)
                _state.ActiveWindow = null;
        }

        /// <summary>Closes every inspector and explorer, raises Quit, and ends this Outlook.</summary>
        public void Quit()
        {
            foreach (var inspector in _state.Inspectors.Open.ToArray())
                inspector.Close(OlInspectorClose.olSave);
            foreach (var explorer in _state.Explorers.Open.ToArray())
                explorer.Close();

            Console.WriteLine("Outlook: quit");
            Sinks.Raise(_state.Quit, "Quit");

            lock (RunningLock)
            {
                if (_running == _state)
                    _running = null;
            }
        }

        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit
        {
            add { _state.Quit += value; }
            remove { _state.Quit -= value; }
        }
    }

    /// <summary>
    /// Calls each handler of an event as Outlook calls an add-in's event sink: a handler that throws
    /// is reported on the console and stops neither the other handlers nor Outlook.
    /// </summary>
    internal static class Sinks
    {
        internal static object[] Raise(Delegate handler, string name, params object[] args)
        {
            if (handler == null)
                return args;
            foreach (var sink in handler.GetInvocationList())
            {
                try
                {
                    sink.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    Console.Error.WriteLine("Outlook: a handler of " + name + " failed: " + ex.InnerException);
                }
            }
            return args;
        }

        /// <summary>Raises an event whose last parameter is "ref bool Cancel"; true when no handler cancelled.</summary>
        internal static bool RaiseCancelable(Delegate handler, string name, params object[] args)
        {
            args = Raise(handler, name, args);
            return !(bool)args[args.Length - 1];
        }
    }

    public class NameSpaceClass : NameSpace
    {
        private readonly ApplicationClass _application;
        private readonly Dictionary<OlDefaultFolders, MAPIFolderClass> _defaultFolders = new Dictionary<OlDefaultFolders, MAPIFolderClass>();
        private readonly Dictionary<string, ExchangeUserClass> _exchangeUsers = new Dictionary<string, ExchangeUserClass>(StringComparer.OrdinalIgnoreCase);

        internal NameSpaceClass(ApplicationClass application)
        {
            _application = application;
            CurrentUserName = Environment.UserName;
            CurrentUserAddress = Environment.UserName + "@" + Environment.MachineName.ToLowerInvariant();

            AddFolder(OlDefaultFolders.olFolderInbox, "Inbox");
            AddFolder(OlDefaultFolders.olFolderSentMail, "Sent Items");
            AddFolder(OlDefaultFolders.olFolderOutbox, "Outbox");
            AddFolder(OlDefaultFolders.olFolderDrafts, "Drafts");
            AddFolder(OlDefaultFolders.olFolderDeletedItems, "Deleted Items");
            AddFolder(OlDefaultFolders.olFolderCalendar, "Calendar");
        }

        private void AddFolder(OlDefaultFolders type, string name)
        {
            _defaultFolders[type] = new MAPIFolderClass(this, name);
        }

        /// <summary>The account's owner: the sender of what this Outlook sends.</summary>
        public string CurrentUserName { get; set; }
        public string CurrentUserAddress { get; set; }

        public Application Application { get { return _application.Main; } }
        /// <summary>The session's MAPI object, which Redemption's RDOSession takes over.</summary>
        public object MAPIOBJECT { get { return this; } }
        /// <summary>How the session reaches an Exchange server (olNoExchange: a plain account); a host may set it.</summary>
        public OlExchangeConnectionMode ExchangeConnectionMode { get; set; }
        internal ApplicationClass ApplicationImpl { get { return _application; } }

        internal IEnumerable<MAPIFolderClass> Folders { get { return _defaultFolders.Values; } }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return Folder(FolderType);
        }

        internal MAPIFolderClass Folder(OlDefaultFolders type)
        {
            MAPIFolderClass folder;
            if (!_defaultFolders.TryGetValue(type, out folder))
                throw new COMException("The folder " + type + " does not exist.");
            return folder;
        }

        public MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore)
        {
            var folder = Folders.FirstOrDefault(f => string.Equals(f.EntryID, EntryIDFolder, StringComparison.OrdinalIgnoreCase));
            if (folder == null)
                throw new COMException("The operation failed. An object could not be found.");
            return folder;
        }

        public object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore)
        {
            var item = FindItem(i => string.Equals(i.EntryID, EntryIDItem, StringComparison.OrdinalIgnoreCase));
            if (item == null)
                throw new COMException("The operation failed. An object could not be found.");
            return item;
        }

        internal OutlookItem FindItem(Func<OutlookItem, bool> match)
        {
            return Folders.SelectMany(f => f.ItemsImpl.List).FirstOrDefault(match);
        }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new RecipientClass(this, RecipientName, (int)OlMailRecipientType.olTo);
        }

        /// <summary>Makes an Exchange user known, so that its X500 address resolves to its SMTP address.</summary>
        public void AddExchangeUser(string name, string x500Address, string primarySmtpAddress)
        {
            _exchangeUsers[x500Address] = new ExchangeUserClass(name, x500Address, primarySmtpAddress);
        }

        internal ExchangeUserClass FindExchangeUser(string x500Address)
        {
            ExchangeUserClass user;
            return x500Address != null && _exchangeUsers.TryGetValue(x500Address, out user) ? user : null;
        }

        /// <summary>
        /// Opens a file as an item that is in no folder: .eml/.somail (RFC822) as a mail, or as a report
        /// for a delivery report; .ics as a meeting request (METHOD:REQUEST) or else an appointment.
        /// </summary>
        public object OpenSharedItem(string Path)
        {
            if (!File.Exists(Path))
                throw new COMException("Cannot open file: " + Path);

            var extension = System.IO.Path.GetExtension(Path).ToLowerInvariant();
            if (extension == ".ics" || extension == ".vcs")
                return ItemFormats.LoadCalendar(this, File.ReadAllText(Path));
            if (extension == ".eml" || extension == ".somail")
                return ItemFormats.LoadMime(this, Path);

            throw new COMException("Cannot open file: " + Path + ". The file format is not supported.");
        }

        /// <summary>Sends what waits in the Outbox.</summary>
        public void SendAndReceive(bool showProgressDialog)
        {
            foreach (var mail in Folder(OlDefaultFolders.olFolderOutbox).ItemsImpl.List.OfType<MailItemClass>().ToArray())
                mail.CompleteSend();
        }

        internal static string NewEntryID()
        {
            return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
        }
    }

    public class MAPIFolderClass : MAPIFolder
    {
        private readonly NameSpaceClass _session;

        internal MAPIFolderClass(NameSpaceClass session, string name)
        {
            _session = session;
            Name = name;
            EntryID = NameSpaceClass.NewEntryID();
            ItemsImpl = new ItemsClass();
        }

        public NameSpace Session { get { return _session; } }
        public string EntryID { get; private set; }
        public string Name { get; private set; }
        public Items Items { get { return ItemsImpl; } }
        internal ItemsClass ItemsImpl { get; private set; }

        /// <summary>Opens a new explorer on this folder.</summary>
        public void Display()
        {
            _session.ApplicationImpl.ExplorersImpl.Add(this).Display();
        }

        /// <summary>
        /// Loads an .eml file (RFC822) and puts it into this folder as a received item: a mail, or a
        /// report for a delivery report. Raises ItemAdd.
        /// </summary>
        public object AddFromFile(string emlPath)
        {
            var item = ItemFormats.LoadMime(_session, emlPath);
            item.UnRead = true;
            item.MoveTo(this);
            return item;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ItemsClass : Items
    {
        internal readonly List<OutlookItem> List = new List<OutlookItem>();

        public event ItemsEvents_ItemAddEventHandler ItemAdd;

        public int Count { get { lock (List) return List.Count; } }

        public object this[object Index]
        {
            get
            {
                lock (List)
                {
                    int index = Convert.ToInt32(Index);
                    if (index < 1 || index > List.Count)
                        throw new COMException("Array index out of bounds.");
                    return List[index - 1];
                }
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            lock (List)
                return List.ToArray().GetEnumerator();
        }

        internal void Add(OutlookItem item)
        {
            lock (List)
                List.Add(item);
            Sinks.Raise(ItemAdd, "ItemAdd", item);
        }

        internal void Remove(OutlookItem item)
        {
            lock (List)
                List.Remove(item);
        }
    }
}
