/*
 * Stand-in for Office's command bars (Microsoft.Office.Core), the menus and toolbars of Outlook
 * 2007 and earlier, held in memory. An explorer's CommandBars has a menu bar with the File (with
 * its New submenu) and Tools menus; buttons raise Click when Execute is called, as a user's click
 * does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Keeps command bars, and the controls of each bar or popup, in in-memory lists that are
    /// indexed from 1 or looked up by name or caption, with an error for an unknown key. Deleting a
    /// bar or control removes it from the list that holds it. The constructor builds the menu bar
    /// that ActiveMenuBar returns. Execute on an enabled button hands Click to Outlook.Sinks.Raise
    /// with CancelDefault false.
    /// </summary>
    public enum MsoControlType
    {
        msoControlButton = 1,
        msoControlPopup = 10
    }

    public enum MsoButtonStyle
    {
        msoButtonIcon = 1
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface _CommandBarButtonEvents_Event
    {
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public interface CommandBars : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        CommandBar this[object Index] { get; }
        CommandBar ActiveMenuBar { get; }
        CommandBar Add([Optional] object Name, [Optional] object Position, [Optional] object MenuBar, [Optional] object Temporary);
    }

    public interface CommandBar
    {
        string Name { get; }
        bool Visible { get; set; }
        CommandBarControls Controls { get; }
        void Delete();
    }

    public interface CommandBarControls : IEnumerable
    {
        int Count { get; }
        [IndexerName("Item")]
        CommandBarControl this[object Index] { get; }
        CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter, [Optional] object Before, [Optional] object Temporary);
    }

    public interface CommandBarControl
    {
        int Id { get; }
        MsoControlType Type { get; }
        string Caption { get; set; }
        string TooltipText { get; set; }
        string Tag { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        void Execute();
        void Delete([Optional] object Temporary);
    }

    public interface CommandBarButton : _CommandBarButton, _CommandBarButtonEvents_Event
    {
    }

    public interface _CommandBarButton : CommandBarControl
    {
        stdole.IPictureDisp Picture { get; set; }
        MsoButtonStyle Style { get; set; }
    }

    public interface CommandBarPopup : CommandBarControl
    {
        CommandBarControls Controls { get; }
    }

    public class CommandBarsClass : CommandBars
    {
        private readonly List<CommandBarClass> _bars = new List<CommandBarClass>();

        public CommandBarsClass()
        {
            var menuBar = new CommandBarClass(this, "Menu Bar");
            var file = (CommandBarPopup)menuBar.Controls.Add(MsoControlType.msoControlPopup);
            file.Caption = "&File";
            ((CommandBarPopup)file.Controls.Add(MsoControlType.msoControlPopup)).Caption = "Ne&w";
            ((CommandBarPopup)menuBar.Controls.Add(MsoControlType.msoControlPopup)).Caption = "&Tools";
            _bars.Add(menuBar);
        }

        public int Count { get { return _bars.Count; } }

        /// <summary>A bar by its 1-based index or its name.</summary>
        public CommandBar this[object Index]
        {
            get
            {
                var name = Index as string;
                var bar = name != null ? _bars.FirstOrDefault(b => b.Name == name) : _bars.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (bar == null)
                    throw new ArgumentException("The command bar \"" + Index + "\" does not exist.");
                return bar;
            }
        }

        public CommandBar ActiveMenuBar { get { return _bars[0]; } }
        public IEnumerator GetEnumerator() { return _bars.ToArray().GetEnumerator(); }

        public CommandBar Add([Optional] object Name, [Optional] object Position, [Optional] object MenuBar, [Optional] object Temporary)
        {
            var name = Name is string ? (string)Name : "Custom " + (_bars.Count + 1);
            if (_bars.Any(b => b.Name == name))
                throw new ArgumentException("A command bar named \"" + name + "\" already exists.");
            var bar = new CommandBarClass(this, name);
            _bars.Add(bar);
            return bar;
        }

        internal void Remove(CommandBarClass bar)
        {
            _bars.Remove(bar);
        }
    }

    public class CommandBarClass : CommandBar
    {
        private readonly CommandBarsClass _owner;

        internal CommandBarClass(CommandBarsClass owner, string name)
        {
            _owner = owner;
            Name = name;
            Controls = new CommandBarControlsClass();
        }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; private set; }

        public void Delete()
        {
            _owner.Remove(this);
        }
    }

    public class CommandBarControlsClass : CommandBarControls
    {
        internal readonly List<CommandBarControlClass> List = new List<CommandBarControlClass>();

        public int Count { get { return List.Count; } }

        public CommandBarControl this[object Index]
        {
            get
            {
                var caption = Index as string;
                var control = caption != null ? List.FirstOrDefault(c => c.Caption == caption) : List.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (control == null)
                    throw new ArgumentException("The control \"" + Index + "\" does not exist.");
                return control;
            }
        }

        public IEnumerator GetEnumerator() { return List.ToArray().GetEnumerator(); }

        /// <summary>Adds a button or a popup before the 1-based position Before (at the end when Before is missing).</summary>
        public CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter, [Optional] object Before, [Optional] object Temporary)
        {
            // Only buttons and popups can be created here; any other type throws
            // ArgumentException, whereas Office also adds edit boxes, drop-downs and combo boxes.
            var type = Type == null || Type is Missing ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type);
            var id = Id == null || Id is Missing ? 1 : Convert.ToInt32(Id);
            CommandBarControlClass control;
            if (type == MsoControlType.msoControlButton)
                control = new CommandBarButtonClass(this, id);
            else if (type == MsoControlType.msoControlPopup)
                control = new CommandBarPopupClass(this, id);
            else
                throw new ArgumentException("Controls of type " + type + " are not supported.");

            int index = Before == null || Before is Missing ? List.Count : Math.Min(Math.Max(Convert.ToInt32(Before) - 1, 0), List.Count);
            List.Insert(index, control);
            return control;
        }
    }

    public abstract class CommandBarControlClass : CommandBarControl
    {
        private readonly CommandBarControlsClass _owner;

        protected CommandBarControlClass(CommandBarControlsClass owner, int id, MsoControlType type)
        {
            _owner = owner;
            Id = id;
            Type = type;
            Caption = "";
            TooltipText = "";
            Tag = "";
            Enabled = true;
            Visible = true;
        }

        public int Id { get; private set; }
        public MsoControlType Type { get; private set; }
        public string Caption { get; set; }
        public string TooltipText { get; set; }
        public string Tag { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        public abstract void Execute();

        /// <summary>
        /// Temporary is ignored, so the control is removed for good, whereas in Office a Temporary
        /// of true deletes it only for the current session.
        /// </summary>
        public void Delete([Optional] object Temporary)
        {
            _owner.List.Remove(this);
        }
    }

    public class CommandBarButtonClass : CommandBarControlClass, CommandBarButton
    {
        internal CommandBarButtonClass(CommandBarControlsClass owner, int id)
            : base(owner, id, MsoControlType.msoControlButton)
        {
        }

        public stdole.IPictureDisp Picture { get; set; }
        public MsoButtonStyle Style { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Clicks the button: raises Click when the button is enabled.</summary>
        public override void Execute()
        {
            if (Enabled)
                Microsoft.Office.Interop.Outlook.Sinks.Raise(Click, "Click", this, false);
        }
    }

    public class CommandBarPopupClass : CommandBarControlClass, CommandBarPopup
    {
        internal CommandBarPopupClass(CommandBarControlsClass owner, int id)
            : base(owner, id, MsoControlType.msoControlPopup)
        {
            Controls = new CommandBarControlsClass();
        }

        public CommandBarControls Controls { get; private set; }

        public override void Execute()
        {
        }
    }
}
