/*
 * Stand-in for Office's ribbon (Microsoft.Office.Core): the interfaces an add-in's ribbon
 * implements and is called through, and OfficeRibbon, which does Office's part: it loads the
 * ribbon XML that IRibbonExtensibility.GetCustomUI gives, calls onLoad with itself as IRibbonUI,
 * reads a control's label, enabled state, image... from the XML or its get* callback, and clicks a
 * control by calling its onAction callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    [Guid("6F1E2D3C-4B5A-4978-8A1B-2C3D4E5F6A02")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    [Guid("6F1E2D3C-4B5A-4978-8A1B-2C3D4E5F6A03")]
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    [Guid("6F1E2D3C-4B5A-4978-8A1B-2C3D4E5F6A04")]
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context, string tag)
        {
            Id = id;
            Context = context;
            Tag = tag;
        }

        public string Id { get; private set; }
        public object Context { get; private set; }
        public string Tag { get; private set; }
    }

    public class OfficeRibbon : IRibbonUI
    {
        private readonly IRibbonExtensibility _extensibility;
        private readonly Dictionary<string, XElement> _controls = new Dictionary<string, XElement>();

        /// <summary>Loads the add-in's ribbon XML for RibbonID (e.g. "Microsoft.Outlook.Explorer") and calls its onLoad.</summary>
        public OfficeRibbon(IRibbonExtensibility extensibility, string ribbonId)
        {
            _extensibility = extensibility;
            var xml = extensibility.GetCustomUI(ribbonId);
            if (string.IsNullOrEmpty(xml))
                return;
            CustomUI = XElement.Parse(xml);
            Register(CustomUI);
            var onLoad = (string)CustomUI.Attribute("onLoad");
            if (onLoad != null)
                Callback(onLoad, this);
        }

        /// <summary>The customUI element, or null when the add-in gives no XML for this ribbon.</summary>
        public XElement CustomUI { get; private set; }

        /// <summary>The ids of the controls, with those of dynamic menus whose content was read.</summary>
        public IEnumerable<string> ControlIds { get { return _controls.Keys; } }

        /// <summary>The ids that the add-in invalidated since the last read; "*" for Invalidate().</summary>
        public List<string> Invalidated { get; } = new List<string>();

        public void Invalidate()
        {
            lock (Invalidated)
                Invalidated.Add("*");
        }

        public void InvalidateControl(string ControlID)
        {
            lock (Invalidated)
                Invalidated.Add(ControlID);
        }

        /// <summary>
        /// A control's property ("label", "enabled", "visible", "image", "screentip", "supertip",
        /// "pressed", "content"...): the attribute of that name, else what its get-callback returns.
        /// The content of a dynamic menu is loaded, so that its controls can be read and clicked.
        /// </summary>
        public object Get(string controlId, string property, object context)
        {
            var control = Find(controlId);
            var attribute = control.Attribute(property);
            if (attribute != null)
                return attribute.Value;
            var callback = (string)control.Attribute("get" + char.ToUpperInvariant(property[0]) + property.Substring(1));
            if (callback == null)
                return null;
            var value = Callback(callback, Control(control, context));
            if (property == "content" && value is string && ((string)value).Length > 0)
                Register(XElement.Parse((string)value));
            return value;
        }

        /// <summary>Clicks a control: calls its onAction with the control (and the pressed state for a toggle button or check box).</summary>
        public void Click(string controlId, object context, bool pressed = false)
        {
            var control = Find(controlId);
            var onAction = (string)control.Attribute("onAction");
            if (onAction == null)
                throw new InvalidOperationException("The control \"" + controlId + "\" has no onAction.");
            var name = control.Name.LocalName;
            if (name == "toggleButton" || name == "checkBox")
                Callback(onAction, Control(control, context), pressed);
            else if (control.Attribute("idMso") != null)
                Callback(onAction, Control(control, context), false);
            else
                Callback(onAction, Control(control, context));
        }

        private void Register(XElement root)
        {
            foreach (var element in root.DescendantsAndSelf())
            {
                var id = (string)element.Attribute("id") ?? (string)element.Attribute("idMso");
                if (id != null)
                    _controls[id] = element;
            }
        }

        private XElement Find(string controlId)
        {
            XElement control;
            if (!_controls.TryGetValue(controlId, out control))
                throw new ArgumentException("The ribbon has no control \"" + controlId + "\".");
            return control;
        }

        private static IRibbonControl Control(XElement control, object context)
        {
            var id = (string)control.Attribute("id") ?? (string)control.Attribute("idMso");
            return new RibbonControl(id, context, (string)control.Attribute("tag") ?? "");
        }

        /// <summary>
        /// Calls the public method of that name whose parameter count fits, as Office calls through
        /// IDispatch; like Office, reports a missing or failing callback on the console and goes on (null).
        /// </summary>
        private object Callback(string name, params object[] args)
        {
            var method = _extensibility.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                Console.Error.WriteLine("Office: the ribbon callback " + name + " was not found.");
                return null;
            }
            try
            {
                return method.Invoke(_extensibility, args);
            }
            catch (TargetInvocationException ex)
            {
                Console.Error.WriteLine("Office: the ribbon callback " + name + " failed: " + ex.InnerException);
                return null;
            }
        }
    }
}
