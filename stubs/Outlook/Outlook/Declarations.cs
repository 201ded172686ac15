/*
 * Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): the interfaces, enums,
 * event interfaces and delegates that the project calls, with the names and parameters its callers
 * use. Outlook can't run here; the classes in this folder implement these interfaces as a small
 * in-memory Outlook. `new Application()` creates an ApplicationClass through [CoClass].
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Declares the Outlook interop enums, event delegates, event interfaces and object interfaces
    /// that the project's Outlook calls go through. Each type holds only a subset of the library's
    /// members, and the enum values that are listed keep Outlook's numbers. The in-memory classes
    /// such as ApplicationClass implement these interfaces. The Application interface's CoClass
    /// attribute ties `new Application()` to ApplicationClass.
    /// </summary>
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderOutbox = 4,
        olFolderSentMail = 5,
        olFolderInbox = 6,
        olFolderCalendar = 9,
        olFolderDrafts = 16
    }

    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1
    }

    public enum OlSaveAsType
    {
        olMSG = 3,
        olMSGUnicode = 9
    }

    public enum OlMailRecipientType
    {
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2
    }

    public enum OlUserPropertyType
    {
        olText = 1
    }

    /// <summary>
    /// Outlook's enum also has olEas = 4, which is absent here, so an account of that kind has no
    /// named value.
    /// </summary>
    public enum OlAccountType
    {
        olExchange = 0,
        olImap = 1,
        olPop3 = 2,
        olHttp = 3,
        olOtherAccount = 5
    }

    public enum OlExchangeConnectionMode
    {
        olNoExchange = 0,
        olOffline = 100,
        olCachedOffline = 200,
        olDisconnected = 300,
        olCachedDisconnected = 400,
        olCachedConnectedHeaders = 500,
        olCachedConnectedDrizzle = 600,
        olCachedConnectedFull = 700,
        olOnline = 800
    }

    public enum OlAttachmentType
    {
        olByValue = 1,
        olByReference = 4,
        olEmbeddeditem = 5,
        olOLE = 6
    }

    #region Events

    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
    public delegate void ExplorerEvents_ActivateEventHandler();
    public delegate void ExplorerEvents_CloseEventHandler();
    public delegate void ExplorerEvents_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public delegate void InspectorEvents_ActivateEventHandler();
    public delegate void InspectorEvents_CloseEventHandler();
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_CustomPropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_BeforeDeleteEventHandler(object Item, ref bool Cancel);

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    public interface ExplorersEvents_Event
    {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    public interface ExplorerEvents_Event
    {
        event ExplorerEvents_ActivateEventHandler Activate;
        event ExplorerEvents_CloseEventHandler Close;
        event ExplorerEvents_SelectionChangeEventHandler SelectionChange;
    }

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public interface InspectorEvents_Event
    {
        event InspectorEvents_ActivateEventHandler Activate;
        event InspectorEvents_CloseEventHandler Close;
    }

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_SendEventHandler Send;
        event ItemEvents_10_WriteEventHandler Write;
        event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_CloseEventHandler Close;
        event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;
        event ItemEvents_10_BeforeDeleteEventHandler BeforeDelete;
    }

    #endregion

    #region Application, session, folders

    /// <summary>
    /// In the interop library this CoClass is a COM class, and `new Application()` starts Outlook
    /// or attaches to it through COM. Here CoClass names the managed ApplicationClass, so the C#
    /// compiler turns `new Application()` into a plain constructor call on that class and no COM
    /// server is reached.
    /// </summary>
    [ComImport, Guid("6F1E2D3C-4B5A-4978-8A1B-2C3D4E5F6A01"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    public interface _Application
    {
        string Version { get; }
        NameSpace Session { get; }
        Explorers Explorers { get; }
        Inspectors Inspectors { get; }
        NameSpace GetNamespace(string Type);
        object CreateItem(OlItemType ItemType);
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        object ActiveWindow();
        void Quit();
    }

    public interface NameSpace
    {
        Application Application { get; }
        object MAPIOBJECT { get; }
        OlExchangeConnectionMode ExchangeConnectionMode { get; }
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        MAPIFolder GetFolderFromID(string EntryIDFolder, [Optional] object EntryIDStore);
        object GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
        Recipient CreateRecipient(string RecipientName);
        object OpenSharedItem(string Path);
        void SendAndReceive(bool showProgressDialog);
    }

    public interface MAPIFolder
    {
        NameSpace Session { get; }
        string EntryID { get; }
        string Name { get; }
        Items Items { get; }
        void Display();
    }

    public interface Items : _Items, ItemsEvents_Event
    {
    }

    public interface _Items : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        object this[object Index] { get; }
    }

    #endregion

    #region Windows

    public interface Explorers : _Explorers, ExplorersEvents_Event
    {
    }

    public interface _Explorers : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        Explorer this[object Index] { get; }
    }

    /// <summary>
    /// Through ExplorerEvents_10_Event, this Explorer exposes only InlineResponse and
    /// InlineResponseClose. Activate, Close and SelectionChange sit in ExplorerEvents_Event, which
    /// no interface here inherits. In the interop library, ExplorerEvents_10_Event carries those
    /// events too.
    /// </summary>
    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }

    public interface _Explorer
    {
        Application Application { get; }
        string Caption { get; }
        MAPIFolder CurrentFolder { get; set; }
        Selection Selection { get; }
        object ActiveInlineResponse { get; }
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        void AddToSelection(object Item);
        void ClearSelection();
        void Activate();
        void Display();
        void Close();
    }

    public interface Selection : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        object this[object Index] { get; }
    }

    public interface Inspectors : _Inspectors, InspectorsEvents_Event
    {
    }

    public interface _Inspectors : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        Inspector this[object Index] { get; }
    }

    /// <summary>
    /// The interop Inspector also inherits InspectorEvents_10_Event, but this one has no events.
    /// InspectorEvents_Event is inherited by nothing here, so Activate and Close handlers can't be
    /// attached through an Inspector.
    /// </summary>
    public interface Inspector : _Inspector
    {
    }

    public interface _Inspector
    {
        Application Application { get; }
        string Caption { get; }
        object CurrentItem { get; }
        void Activate();
        void Display([Optional] object Modal);
        void Close(OlInspectorClose SaveMode);
    }

    #endregion

    #region Items

    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    public interface _MailItem
    {
        Application Application { get; }
        NameSpace Session { get; }
        object Parent { get; }
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        string To { get; set; }
        string CC { get; set; }
        string BCC { get; set; }
        string SenderName { get; }
        string SenderEmailAddress { get; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        System.DateTime ReceivedTime { get; }
        int Size { get; }
        bool Saved { get; }
        bool Sent { get; }
        bool UnRead { get; set; }
        MAPIFolder SaveSentMessageFolder { get; set; }
        UserProperties UserProperties { get; }
        Account SendUsingAccount { get; set; }
        Inspector GetInspector { get; }
        void Save();
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
        void Close(OlInspectorClose SaveMode);
        object Move(MAPIFolder DestFldr);
        void Delete();
        void Send();
        MailItem Reply();
        MailItem Forward();
    }

    public interface MeetingItem : _MeetingItem, ItemEvents_10_Event
    {
    }

    public interface _MeetingItem
    {
        Application Application { get; }
        NameSpace Session { get; }
        object Parent { get; }
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        object RTFBody { get; set; }
        string SenderName { get; }
        string SenderEmailAddress { get; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        System.DateTime ReceivedTime { get; }
        int Size { get; }
        bool Saved { get; }
        bool UnRead { get; set; }
        MAPIFolder SaveSentMessageFolder { get; set; }
        Inspector GetInspector { get; }
        AppointmentItem GetAssociatedAppointment(bool AddToCalendar);
        void Save();
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
        void Close(OlInspectorClose SaveMode);
        object Move(MAPIFolder DestFldr);
        void Delete();
        void Send();
    }

    public interface AppointmentItem : _AppointmentItem, ItemEvents_10_Event
    {
    }

    public interface _AppointmentItem
    {
        object Parent { get; }
        bool IsRecurring { get; }
        void Save();
    }

    public interface ReportItem : _ReportItem, ItemEvents_10_Event
    {
    }

    public interface _ReportItem
    {
        Application Application { get; }
        NameSpace Session { get; }
        object Parent { get; }
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        Attachments Attachments { get; }
        System.DateTime LastModificationTime { get; }
        int Size { get; }
        bool Saved { get; }
        bool UnRead { get; set; }
        Inspector GetInspector { get; }
        Conversation GetConversation();
        object Move(MAPIFolder DestFldr);
        void Delete();
        void Save();
        void SaveAs(string Path, [Optional] object Type);
        void Display([Optional] object Modal);
        void Close(OlInspectorClose SaveMode);
    }

    public interface Conversation
    {
        SimpleItems GetRootItems();
    }

    public interface SimpleItems : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        object this[object Index] { get; }
    }

    #endregion

    #region Recipients and attachments

    public interface Recipients : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        Recipient this[object Index] { get; }
        Recipient Add(string Name);
        void Remove(int Index);
        bool ResolveAll();
    }

    public interface Recipient
    {
        string Name { get; }
        string Address { get; }
        int Type { get; set; }
        bool Resolved { get; }
        AddressEntry AddressEntry { get; }
        bool Resolve();
    }

    public interface AddressEntry
    {
        string Name { get; }
        string Address { get; }
        string Type { get; }
        ExchangeUser GetExchangeUser();
    }

    public interface ExchangeUser
    {
        string Name { get; }
        string PrimarySmtpAddress { get; }
    }

    public interface UserProperties : IEnumerable
    {
        int Count { get; }
        UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat);
        UserProperty Find(string Name, [Optional] object Custom);
    }

    public interface UserProperty
    {
        string Name { get; }
        object Value { get; set; }
        void Delete();
    }

    public interface Account
    {
        string DisplayName { get; }
        string SmtpAddress { get; }
        OlAccountType AccountType { get; }
    }

    public interface Attachments : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        Attachment this[object Index] { get; }
        Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
        void Remove(int Index);
    }

    public interface Attachment
    {
        string DisplayName { get; set; }
        string FileName { get; }
        int Size { get; }
        void SaveAsFile(string Path);
    }

    #endregion
}
