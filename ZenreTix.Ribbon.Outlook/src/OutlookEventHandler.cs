/*
 * Subscribes handler methods to Outlook's application, explorer, inspector, inbox, sent-items and
 * item events. RegisterEvents is the entry point. Each Register*Events method builds a bag of
 * delegates, adds them to the COM event source under a lock, and stores the bag in a dictionary
 * keyed by that source. A source that is registered again returns early without a second
 * subscription. The event sources themselves (application events, Explorers, Inspectors, and the
 * inbox and sent-items Items) are kept in fields and lists rather than locals.
 */
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreTix.Ribbon.Outlook
{
    public partial class OutlookEventHandler
    {
        /// <summary>
        /// Hooks the application, explorers, inspectors and inbox events, and the events of the explorers already open.
        /// </summary>
        public void RegisterEvents()
        {
            Log.Trace("OUTLOOK EVENTS: Register application");

            // The Application object is cast to its events interface to reach the Quit event,
            // because the Application interface also has a Quit method with the same name.
            _outlookEvents = (ApplicationEvents_11_Event)_outlook;
            _outlookEvents.Quit += this.Application_Quit;

            // Explorers and Inspectors are stored in fields before hooking, so the objects that
            // carry NewExplorer and NewInspector stay referenced.
            _explorersCollection = _outlook.Explorers;
            _explorersCollection.NewExplorer += this.Explorer_New;

            _inspectorsCollection = _outlook.Inspectors;
            _inspectorsCollection.NewInspector += this.Inspector_New;

            // NewExplorer covers explorers opened later, so the explorers open now are hooked
            // here. Inspectors that are already open are not walked.
            foreach (Explorer explorer in _explorersCollection)
            {
                RegisterExplorerEvents(explorer);
            }

            // ItemAdd is hooked on the Items collection of the default inbox, and that collection
            // is kept in _inboxItems.
            _inboxItems = _outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items;
            _inboxItems.ItemAdd += this.Inbox_ItemAdd;
        }

        /// <summary>
        /// Hooks ItemAdd of a sent items folder (SentItemsFolderHandler.SentItemsRegistered).
        /// </summary>
        public void RegisterSentItemsFolder(MAPIFolder folder)
        {
            Log.Trace("OUTLOOK EVENTS: Register sent items folder");

            // ValidateSentItems runs before the new Items is hooked and appended to
            // _sentItemsItems.
            ValidateSentItems();

            // Each call hooks and stores its own Items. Unlike the explorer and item methods,
            // there is no check here for a folder that was registered before.
            Items items = folder.Items;
            items.ItemAdd += this.SentItems_ItemAdd;
            _sentItemsItems.Add(items);
        }

        /// <summary>
        /// Registers explorer events
        /// </summary>
        /// <param name="explorer">Explorer to register events for</param>
        private void RegisterExplorerEvents(Explorer explorer)
        {
            Log.Trace("OUTLOOK EVENTS: Register explorer");

            ExplorerEvents_Event sourceObject = (ExplorerEvents_Event)explorer;

            // The events-interface view of the explorer is the dictionary key. A second call for
            // the same source stops at ContainsKey without subscribing again.
            lock (_explorerEvents)
            {
                if (_explorerEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                // Close and InlineResponseClose are lambdas that capture explorer, so their
                // handlers know which explorer raised the event. The bag keeps these exact
                // delegate instances.
                var bag = new ExplorerEventBag
                {
                    Activate = this.Explorer_Activate,
                    Close = () => this.Explorer_Close(explorer),
                    SelectionChange = this.Explorer_SelectionChange,
                    InlineResponseOpen = this.InlineResponse_Open,
                    InlineResponseClose = () => this.InlineResponse_Close(explorer),
                };

                sourceObject.Activate += bag.Activate;
                sourceObject.Close += bag.Close;
                sourceObject.SelectionChange += bag.SelectionChange;

                // Inline response events are attached only when Outlook2013Helper.SupportsInLine
                // allows it. Otherwise those bag entries are filled but never attached.
                if (Outlook2013Helper.SupportsInLine(explorer.Application))
                {
                    explorer.InlineResponse += bag.InlineResponseOpen;
                    explorer.InlineResponseClose += bag.InlineResponseClose;
                }

                // The bag and the explorer are recorded only after subscribing, and still inside
                // the lock.
                _explorerEvents.Add(sourceObject, bag);
                _explorers.Add(explorer);
            }
        }

        /// <summary>
        /// Registers inspector events
        /// </summary>
        /// <param name="inspector">Inspector to register events for</param>
        private void RegisterInspectorEvents(Inspector inspector)
        {
            Log.Trace("OUTLOOK EVENTS: Register inspector");

            InspectorEvents_Event sourceObject = (InspectorEvents_Event)inspector;

            // This follows the explorer pattern: the events view is the key, a duplicate
            // registration returns early, and Close captures the inspector.
            lock (_inspectorEvents)
            {
                if (_inspectorEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                var bag = new InspectorEventBag
                {
                    Activate = this.Inspector_Activate,
                    Close = () => this.Inspector_Close(inspector),
                };

                sourceObject.Activate += bag.Activate;
                sourceObject.Close += bag.Close;

                _inspectorEvents.Add(sourceObject, bag);
            }
        }

        /// <summary>
        /// Registers mail item events
        /// </summary>
        /// <param name="mailItem">Mail item to register events for</param>
        protected void RegisterMailItemEvents(MailItem mailItem)
        {
            Log.Trace("OUTLOOK EVENTS: Register mailitem");

            // MailItem converts to ItemEvents_10_Event without a cast, because the interop
            // interface includes it.
            ItemEvents_10_Event sourceObject = mailItem;

            lock (_mailItemEvents)
            {
                if (_mailItemEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                // Each lambda passes the captured mailItem and forwards cancel by reference. If
                // MailItem_Send, Write, Close or Open sets cancel, that value reaches Outlook.
                var bag = new MailItemEventBag
                {
                    Send = (ref bool cancel) => this.MailItem_Send(mailItem, ref cancel),
                    Write = (ref bool cancel) => this.MailItem_Write(mailItem, ref cancel),
                    Close = (ref bool cancel) => this.MailItem_Close(mailItem, ref cancel),
                    Open = (ref bool cancel) => this.MailItem_Open(mailItem, ref cancel),
                };

                sourceObject.Send += bag.Send;
                sourceObject.Write += bag.Write;
                sourceObject.Close += bag.Close;
                sourceObject.Open += bag.Open;

                _mailItemEvents.Add(sourceObject, bag);
            }
        }

        /// <summary>
        /// Registers appointment item events
        /// </summary>
        /// <param name="appointmentItem">Appointment item to register events for</param>
        protected void RegisterAppointmentItemEvents(AppointmentItem appointmentItem)
        {
            Log.Trace("OUTLOOK EVENTS: Register appointmentItem");

            ItemEvents_10_Event sourceObject = appointmentItem;

            lock (_appointmentItemEvents)
            {
                if (_appointmentItemEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                // The property name and the BeforeDelete item argument are ignored. Both handlers
                // raise a class event with the captured appointmentItem instead, and BeforeDelete
                // never changes cancel.
                var bag = new AppointmentItemEventBag
                {
                    PropertyChange = name =>
                    {
                        // The event is copied to a local before the null check, so a subscriber
                        // removed between the check and the call cannot cause a null invocation.
                        var handler = this.AppointmentItemPropertyChanged;
                        if (handler != null)
                            handler(appointmentItem);
                    },
                    BeforeDelete = (object item, ref bool cancel) =>
                    {
                        var handler = this.AppointmentItemBeforeDelete;
                        if (handler != null)
                            handler(appointmentItem);
                    },
                };

                sourceObject.PropertyChange += bag.PropertyChange;
                sourceObject.BeforeDelete += bag.BeforeDelete;

                _appointmentItemEvents.Add(sourceObject, bag);
            }
        }
    }
}
