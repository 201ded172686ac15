/*
 * Stand-in for Outlook's windows: explorers (a folder and its selection) and inspectors (one
 * item). Opening a window raises NewExplorer/NewInspector and writes one "Outlook:" line that tells
 * what it shows; Activate, Close, SelectionChange and the inline-response events are raised as
 * Outlook raises them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class ExplorersClass : Explorers
    {
        private readonly ApplicationClass _application;
        internal readonly List<ExplorerClass> Open = new List<ExplorerClass>();

        internal ExplorersClass(ApplicationClass application)
        {
            _application = application;
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        public int Count { get { return Open.Count; } }
        /// <summary>
        /// An index outside 1 to Count throws ArgumentOutOfRangeException here, where Outlook
        /// raises a COM error.
        /// </summary>
        public Explorer this[object Index] { get { return Open[Convert.ToInt32(Index) - 1]; } }
        public IEnumerator GetEnumerator() { return Open.ToArray().GetEnumerator(); }

        internal ExplorerClass Add(MAPIFolderClass folder)
        {
            var explorer = new ExplorerClass(_application, folder);
            Open.Add(explorer);
            Sinks.Raise(NewExplorer, "NewExplorer", explorer);
            return explorer;
        }
    }

    public class ExplorerClass : Explorer, ExplorerEvents_Event
    {
        private readonly ApplicationClass _application;
        private readonly List<OutlookItem> _selection = new List<OutlookItem>();
        private MAPIFolderClass _folder;
        private Microsoft.Office.Core.CommandBarsClass _commandBars;

        private ExplorerEvents_ActivateEventHandler _activate;
        private ExplorerEvents_CloseEventHandler _close;
        private ExplorerEvents_SelectionChangeEventHandler _selectionChange;

        internal ExplorerClass(ApplicationClass application, MAPIFolderClass folder)
        {
            _application = application;
            _folder = folder;
        }

        public Application Application { get { return _application.Main; } }
        public string Caption { get { return _folder.Name + " - Outlook"; } }

        /// <summary>Switching the folder clears the selection.</summary>
        public MAPIFolder CurrentFolder
        {
            get { return _folder; }
            set
            {
                var folder = value as MAPIFolderClass;
                if (folder == null)
                    throw new COMException("The folder is not a folder of this Outlook.");
                _folder = folder;
                lock (_selection)
                    _selection.Clear();
                RaiseSelectionChange();
            }
        }

        /// <summary>The selected items that are still in the explorer's folder.</summary>
        public Selection Selection
        {
            get
            {
                lock (_selection)
                    return new SelectionClass(_selection.Where(i => i.Folder == _folder).ToArray());
            }
        }

        public void AddToSelection(object Item)
        {
            var item = Item as OutlookItem;
            if (item == null || item.Folder != _folder)
                throw new COMException("The item is not in the folder that the explorer shows.");
            lock (_selection)
            {
                if (_selection.Contains(item))
                    return;
                _selection.Add(item);
            }
            RaiseSelectionChange();
        }

        public void ClearSelection()
        {
            lock (_selection)
                _selection.Clear();
            RaiseSelectionChange();
        }

        private void RaiseSelectionChange()
        {
            Sinks.Raise(_selectionChange, "SelectionChange");
        }

        /// <summary>The reply being written in the reading pane (Outlook 2013 and later), else null.</summary>
        public object ActiveInlineResponse { get; private set; }

        /// <summary>Starts a reply in the reading pane, as the user does, and raises InlineResponse.</summary>
        public void StartInlineResponse(MailItem response)
        {
            ActiveInlineResponse = response;
            Sinks.Raise(InlineResponse, "InlineResponse", response);
        }

        /// <summary>Raises InlineResponseClose, then ends the reply in the reading pane.</summary>
        public void EndInlineResponse()
        {
            Sinks.Raise(InlineResponseClose, "InlineResponseClose");
            ActiveInlineResponse = null;
        }

        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;

        /// <summary>The explorer's menu bar and toolbars (Outlook 2007 and earlier).</summary>
        public Microsoft.Office.Core.CommandBars CommandBars
        {
            get { return _commandBars ?? (_commandBars = new Microsoft.Office.Core.CommandBarsClass()); }
        }

        public void Display()
        {
            // No window is shown, unlike Outlook: the only visible effect is this console line.
            Console.WriteLine("Outlook: explorer shows folder \"" + _folder.Name + "\" with " + _folder.Items.Count + " item(s)");
            Activate();
        }

        public void Activate()
        {
            _application.SetActiveWindow(this);
            Sinks.Raise(_activate, "Activate");
        }

        public void Close()
        {
            Sinks.Raise(_close, "Close");
            _application.ExplorersImpl.Open.Remove(this);
            _application.WindowClosed(this);
        }

        event ExplorerEvents_ActivateEventHandler ExplorerEvents_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
        event ExplorerEvents_CloseEventHandler ExplorerEvents_Event.Close { add { _close += value; } remove { _close -= value; } }
        event ExplorerEvents_SelectionChangeEventHandler ExplorerEvents_Event.SelectionChange { add { _selectionChange += value; } remove { _selectionChange -= value; } }
    }

    public class SelectionClass : Selection
    {
        private readonly object[] _items;

        internal SelectionClass(object[] items)
        {
            _items = items;
        }

        public int Count { get { return _items.Length; } }

        public object this[object Index]
        {
            get
            {
                int index = Convert.ToInt32(Index);
                if (index < 1 || index > _items.Length)
                    throw new COMException("Array index out of bounds.");
                return _items[index - 1];
            }
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class InspectorsClass : Inspectors
    {
        internal readonly List<InspectorClass> Open = new List<InspectorClass>();

        internal InspectorsClass(ApplicationClass application)
        {
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count { get { return Open.Count; } }
        /// <summary>
        /// An index outside 1 to Count throws ArgumentOutOfRangeException here, where Outlook
        /// raises a COM error.
        /// </summary>
        public Inspector this[object Index] { get { return Open[Convert.ToInt32(Index) - 1]; } }
        public IEnumerator GetEnumerator() { return Open.ToArray().GetEnumerator(); }

        internal void RaiseNewInspector(InspectorClass inspector)
        {
            Sinks.Raise(NewInspector, "NewInspector", inspector);
        }
    }

    public class InspectorClass : Inspector, InspectorEvents_Event
    {
        private readonly ApplicationClass _application;
        private readonly OutlookItem _item;

        private InspectorEvents_ActivateEventHandler _activate;
        private InspectorEvents_CloseEventHandler _close;

        internal InspectorClass(ApplicationClass application, OutlookItem item)
        {
            _application = application;
            _item = item;
        }

        public Application Application { get { return _application.Main; } }
        /// <summary>
        /// The kind is the item's class name less "ItemClass", so a MailItemClass with subject "Hi"
        /// gives "Hi - Mail", unlike Outlook, whose caption names the item's form, such as Message.
        /// </summary>
        public string Caption { get { return (_item.Subject.Length == 0 ? "Untitled" : _item.Subject) + " - " + _item.GetType().Name.Replace("ItemClass", ""); } }
        public object CurrentItem { get { return _item; } }
        internal bool Visible { get; private set; }

        /// <summary>Shows the item: raises NewInspector and the item's Open (which may cancel), tells what it shows, then activates.</summary>
        public void Display([Optional] object Modal)
        {
            // Modal is ignored: the call returns at once, whereas Outlook with Modal true does not
            // return until the window is closed.
            if (!Visible)
            {
                Visible = true;
                var inspectors = _application.InspectorsImpl;
                inspectors.Open.Add(this);
                inspectors.RaiseNewInspector(this);
                if (!_item.RaiseOpen())
                {
                    CloseWindow();
                    return;
                }
                // No window is shown, unlike Outlook: the only visible effect is this console
                // line.
                Console.WriteLine("Outlook: inspector shows " + _item.Describe());
            }
            Activate();
        }

        public void Activate()
        {
            _application.SetActiveWindow(this);
            Sinks.Raise(_activate, "Activate");
        }

        /// <summary>Raises the item's Close (which may cancel), saves or discards the item, then closes the window.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (!_item.RaiseClose())
                return;
            _item.SaveOnClose(SaveMode);
            CloseWindow();
        }

        internal void CloseWindow()
        {
            if (Visible)
            {
                Visible = false;
                _application.InspectorsImpl.Open.Remove(this);
                Sinks.Raise(_close, "Close");
                _application.WindowClosed(this);
            }
            _item.InspectorClosed();
        }

        event InspectorEvents_ActivateEventHandler InspectorEvents_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
        event InspectorEvents_CloseEventHandler InspectorEvents_Event.Close { add { _close += value; } remove { _close -= value; } }
    }
}
