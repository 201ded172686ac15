/*
 * An example host for the Outlook add-in (ZenreTix.Ribbon.Outlook): it does Outlook's part and no more, through the
 * Outlook stand-in (stubs/Outlook). It fills the Inbox from .eml files, starts OutlookAddIn as the
 * VSTO runtime does, loads its ribbons as Office does, runs the steps it is given and prints after
 * each the active window's ribbon (and, as Outlook 2007, the add-in's toolbar).
 *   OutlookHost.exe [--outlook2007] mail.eml... -- step...
 *   steps: select N | click ID | new | send | contact FIRST LAST ADDRESS COMPANY | somail URL | wait S | quit
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Redemption;
using ZenreTix.Ribbon.Outlook;

namespace OutlookHost
{
    class Program : IServiceProvider
    {
        Application _app;
        Explorer _explorer;
        OutlookAddIn _addIn;
        bool _outlook2007;
        readonly Dictionary<string, OfficeRibbon> _ribbons = new Dictionary<string, OfficeRibbon>();

        public object GetService(Type serviceType) { return serviceType == typeof(Application) ? _app : null; }

        static void Main(string[] args)
        {
            var split = Array.IndexOf(args, "--");
            new Program().Run(split < 0 ? args : args.Take(split).ToArray(), new Queue<string>(split < 0 ? new string[0] : args.Skip(split + 1)));
        }

        void Run(string[] files, Queue<string> steps)
        {
            _outlook2007 = files.Contains("--outlook2007");
            _app = new Application();
            if (_outlook2007)
                ((ApplicationClass)_app).Version = "12.0.0.0";
            var inbox = (MAPIFolderClass)_app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            foreach (var eml in files.Where(f => f != "--outlook2007"))
                inbox.AddFromFile(eml);
            inbox.Display();
            _explorer = _app.ActiveExplorer();

            _addIn = new OutlookAddIn(new Microsoft.Office.Tools.Outlook.Factory(), this);
            _addIn.RunStartup();
            var extensibility = (IRibbonExtensibility)_addIn.QueryService(typeof(IRibbonExtensibility).GUID);
            // Outlook 2007 has ribbons in its inspectors only; its explorer has menus and toolbars.
            foreach (var id in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Mail.Compose" }.Skip(_outlook2007 ? 1 : 0))
                _ribbons[id] = new OfficeRibbon(extensibility, id);
            _explorer.Activate(); // the window comes to the front once the add-ins are loaded
            // A message box waits for OK, which a user gives: the host gives it and says so.
            var user = new System.Windows.Forms.Timer { Interval = 1000 };
            user.Tick += (sender, e) =>
            {
                foreach (var box in System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    Console.WriteLine("host: OK pressed in the message box \"" + box.Text + "\"");
                    box.Close();
                }
            };
            user.Start();
            Print("start");

            while (steps.Count > 0)
            {
                var step = steps.Dequeue();
                var args = Enumerable.Range(0, step == "contact" ? 4 : new[] { "select", "click", "somail", "wait" }.Contains(step) ? 1 : 0).Select(i => steps.Dequeue()).ToArray();
                try
                {
                    Do(step, args, inbox);
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine("! " + ex.GetType().FullName + ": " + ex.Message);
                }
                if (step == "quit")
                    return;
                Print(string.Join(" ", new[] { step }.Concat(args)));
            }
        }

        void Do(string step, string[] args, MAPIFolder inbox)
        {
            var arg = args.FirstOrDefault();
            switch (step)
            {
                case "select":
                    _explorer.ClearSelection();
                    _explorer.AddToSelection(inbox.Items[int.Parse(arg)]);
                    _explorer.Activate();
                    break;
                case "click":
                    string ribbonId;
                    var window = ActiveWindow(out ribbonId);
                    if (ribbonId != null && _ribbons[ribbonId].ControlIds.Contains(arg) || !_outlook2007)
                        _ribbons[ribbonId ?? "Microsoft.Outlook.Explorer"].Click(arg, window);
                    else // a button of the toolbar or the menus, by caption or tag
                        Controls(_explorer.CommandBars.OfType<CommandBar>().SelectMany(b => b.Controls.OfType<CommandBarControl>()))
                            .First(b => b.Caption.Replace("&", "") == arg || b.Tag == arg).Execute();
                    break;
                case "new":
                    ((MailItem)_app.CreateItem(OlItemType.olMailItem)).Display();
                    break;
                case "send":
                    ((MailItem)_app.ActiveInspector().CurrentItem).Send();
                    break;
                case "contact": // a contact the user saved: a mail user of the session's address book, with its SMTP address
                    var entry = new RDOAddressEntry { FirstName = args[0], LastName = args[1], SMTPAddress = args[2], CompanyName = args[3] };
                    entry.SetContact(new RDOContactItem { EntryID = Guid.NewGuid().ToString("N"), Email1AddressType = "SMTP", Email1Address = args[2] });
                    new RDOSession { MAPIOBJECT = _app.Session.MAPIOBJECT }.AddressBook.DefaultAddressList.AddressEntries.Add(entry);
                    break;
                case "somail": // Windows starts the protocol handler; its code runs here, on this one Outlook
                    SydaLor.ProtocolHandlerImplementation.Main(new[] { arg });
                    break;
                case "wait":
                    Thread.Sleep(int.Parse(arg) * 1000);
                    break;
                case "quit": // Outlook closes its windows and raises Quit; then the runtime unloads the add-in
                    _app.Quit();
                    _addIn.RunShutdown();
                    break;
                default:
                    throw new ArgumentException("Unknown step \"" + step + "\".");
            }
        }

        /// <summary>The active window and the id of its ribbon (null for Outlook 2007's explorer).</summary>
        object ActiveWindow(out string ribbonId)
        {
            var window = _app.ActiveWindow();
            var inspector = window as Inspector;
            var mail = inspector == null ? null : inspector.CurrentItem as MailItem;
            ribbonId = inspector == null ? "Microsoft.Outlook.Explorer" : mail != null && !mail.Sent ? "Microsoft.Outlook.Mail.Compose" : "Microsoft.Outlook.Mail.Read";
            ribbonId = _ribbons.ContainsKey(ribbonId) ? ribbonId : null;
            return window;
        }

        /// <summary>The ids of the controls, with the content of each dynamic menu, read as Office reads it when the menu opens.</summary>
        static IEnumerable<string> Controls(OfficeRibbon ribbon, XElement root, object window)
        {
            foreach (var id in root.Descendants().Select(e => (string)e.Attribute("id")).Where(id => id != null))
            {
                yield return id;
                var content = ribbon.Get(id, "content", window) as string;
                foreach (var item in string.IsNullOrEmpty(content) ? new string[0] : Controls(ribbon, XElement.Parse(content), window))
                    yield return item;
            }
        }

        /// <summary>The command bar controls, with those of each popup after it.</summary>
        static IEnumerable<CommandBarControl> Controls(IEnumerable<CommandBarControl> controls)
        {
            return controls.SelectMany(c => new[] { c }.Concat(c is CommandBarPopup ? Controls(((CommandBarPopup)c).Controls.OfType<CommandBarControl>()) : new CommandBarControl[0]));
        }

        /// <summary>Waits until the add-in stops invalidating the ribbons (at most 10 s), then prints what Office shows.</summary>
        void Print(string step)
        {
            for (int last = -1, i = 0; i < 10; i++)
            {
                var count = _ribbons.Values.Sum(r => { lock (r.Invalidated) return r.Invalidated.Count; });
                if (count == last)
                    break;
                last = count;
                Thread.Sleep(1000);
            }
            string ribbonId;
            var window = ActiveWindow(out ribbonId);
            Console.WriteLine("after " + step + ": " + (ribbonId ?? "no ribbon"));
            var ribbon = ribbonId == null ? null : _ribbons[ribbonId];
            foreach (var id in ribbon == null ? new string[0] : Controls(ribbon, ribbon.CustomUI, window))
            {
                var label = ribbon.Get(id, "label", window);
                var supertip = ribbon.Get(id, "supertip", window) as string;
                if (label != null)
                    Console.WriteLine("  " + id + " \"" + label + "\" enabled=" + (ribbon.Get(id, "enabled", window) ?? true) + (string.IsNullOrEmpty(supertip) ? "" : " supertip=\"" + supertip + "\""));
            }
            var toolbar = _explorer.CommandBars.OfType<CommandBar>().Where(b => b.Name == "ZenreTix CommandBar");
            foreach (var control in Controls(toolbar.SelectMany(b => b.Controls.OfType<CommandBarControl>())))
                Console.WriteLine("  toolbar \"" + control.Caption + "\" enabled=" + control.Enabled);
        }
    }
}
