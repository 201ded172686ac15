/*
 * Turns Outlook COM events into this class's own .NET events and keeps every COM subscription it
 * makes removable. For each explorer, inspector, mail item and appointment item it stores a bag of
 * delegates in a dictionary keyed by the source object, so the same delegate instances can be
 * detached later. New explorers and inspectors are hooked before subscribers hear of them. Closing
 * an explorer or inspector unhooks them first, notifies subscribers and then releases the COM
 * object. At most one selected appointment, plus its recurring parent, is tracked at a time.
 * Dispose runs once under a lock, unhooks or clears every collection, releases the COM references
 * and forces a collection.
 */
using Microsoft.Office.Interop.Outlook;
using ZenreTix.Mail;
using ZenreTix.Mail.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZenreTix.Ribbon.Outlook
{
    public partial class OutlookEventHandler : IDisposable
    {
        /// <summary>
        /// Read by TryRegisterCalendarItemEvents to reach the active explorer's selection.
        /// </summary>
        private readonly Application _outlook;
        public OutlookEventHandler(Application outlook)
        {
            // Rejects null before any state is built.
            if (outlook == null)
                throw new ArgumentNullException("Outlook application object cannot be null!");

            this._outlook = outlook;
            _isDisposed = false;
            // Used only by Dispose for its double-checked guard.
            this._lockObject = new object();

            // All collections start empty and are filled by the registration methods.
            _explorerEvents = new Dictionary<ExplorerEvents_Event, ExplorerEventBag>();
            _explorers = new List<Explorer>();

            _inspectorEvents = new Dictionary<InspectorEvents_Event, InspectorEventBag>();
            _mailItemEvents = new Dictionary<ItemEvents_10_Event, MailItemEventBag>();
            _appointmentItemEvents = new Dictionary<ItemEvents_10_Event, AppointmentItemEventBag>();
            _sentItemsItems = new List<Items>();
        }

        /// <summary>
        /// Keeps only those sent-items collections that still answer a call. For example, [A, null,
        /// B with a dead COM object] becomes [A]: null is skipped, and B throws
        /// InvalidComObjectException when Count is read.
        /// </summary>
        private void ValidateSentItems()
        {
            var newList = new List<Items>();
            foreach (var items in _sentItemsItems)
            {
                try
                {
                    if (items != null)
                    {
                        // Count is read only as a probe; its value is unused.
                        var count = items.Count;
                        newList.Add(items);
                    }
                }
                catch (InvalidComObjectException)
                {
                    // Ignore
                }
                catch (NullReferenceException)
                {
                    // Ignore
                }

            }

            // A new list is built and swapped in, so the one being enumerated above is never
            // changed during the loop.
            _sentItemsItems = newList;
        }

        #region events raised

        /// <summary>
        /// New Inspector object
        /// </summary>
        public event InspectorsEvents_NewInspectorEventHandler InspectorNew;
        /// <summary>
        /// Inspector activated
        /// </summary>
        public event InspectorEvents_ActivateEventHandler InspectorActivated;
        /// <summary>
        /// Inspector closed
        /// </summary>
        public event InspectorClosedEventHandler InspectorClose;
        /// <summary>
        /// Sent mail
        /// </summary>
        public event ItemsEvents_ItemAddEventHandler MailSent;
        /// <summary>
        /// New mail arrived In root inbox
        /// </summary>
        public event MailItemEventHandler MailReceived;

        /// <summary>
        /// Raised by Inbox_ItemAdd when the added item is a MeetingItem.
        /// </summary>
        public event MeetingItemEventHandler InvitationReceived;

        /// <summary>
        /// Mail is being send
        /// </summary>
        public event CancelableMailEventHandler MailSend;
        /// <summary>
        /// Mail is being written
        /// </summary>
        public event CancelableMailEventHandler MailWrite;
        /// <summary>
        /// Mail is being opened
        /// </summary>
        public event CancelableMailEventHandler MailOpen;
        /// <summary>
        /// New Explorer object
        /// </summary>
        public event ExplorersEvents_NewExplorerEventHandler ExplorerNew;
        /// <summary>
        /// Explorer activated
        /// </summary>
        public event ExplorerEvents_ActivateEventHandler ExplorerActivated;
        /// <summary>
        /// Explorer closed
        /// </summary>
        public event ExplorerClosedEventHandler ExplorerClose;
        /// <summary>
        /// Explorer selection changed
        /// </summary>
        public event ExplorerEvents_SelectionChangeEventHandler ExplorerSelectionChanged;

        /// <summary>
        /// Raised by InlineResponse_Open and InlineResponse_Close, only for mail items.
        /// </summary>
        public event MailItemEventHandler InlineResponseOpen;
        public event MailItemEventHandler InlineResponseClose;

        public event AppointmentItemEventHandler AppointmentItemPropertyChanged;
        public event AppointmentItemEventHandler AppointmentItemBeforeDelete;

        #endregion

        #region Event handling

        /// <summary>
        /// Registration comes before ExplorerNew, so subscribers receive an explorer whose own
        /// events are already hooked.
        /// </summary>
        protected void Explorer_New(Explorer explorer)
        {
            Log.Trace("OUTLOOK EVENT: Explorer_New");
            
            RegisterExplorerEvents(explorer); // Register new events handlers for explorer

            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            ExplorersEvents_NewExplorerEventHandler handler = this.ExplorerNew;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler(explorer);
            }
        }

        /// <summary>
        /// Subscribers are notified first. Calendar tracking is refreshed afterwards, and any error
        /// from it is logged and swallowed so selection handling itself never fails.
        /// </summary>
        protected void Explorer_SelectionChange()
        {
            Log.Trace("OUTLOOK EVENT: Explorer_SelectionChange");

            var handler = this.ExplorerSelectionChanged;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler();
            }

            try
            {
                TryRegisterCalendarItemEvents();
            }
            catch (System.Exception ex)
            {
                Log.TraceError("Unknown error trying to handle incoming meeting-invitations or invitation-responses.", ex);
            }

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Decides which appointment to track from the first selected item. An empty selection
        /// drops tracking. A meeting item leads to its associated appointment. Any other item is
        /// tried as an AppointmentItem, so a mail gives null and tracking is dropped.
        /// </summary>
        private void TryRegisterCalendarItemEvents()
        {
            Explorer activeExplorer = this._outlook.ActiveExplorer();
            if (activeExplorer.Selection.Count == 0)
            {
                this.RemoveCurrentAppointmentEvents();
                return;
            }

            // Outlook's Selection collection is 1-based, so index 1 is the first item.
            object item = activeExplorer.Selection[1];
            MeetingItem meetingItem = item as MeetingItem;

            if (meetingItem != null)
            {
                this.Explorer_MeetingItem_Selected(meetingItem);
                return;
            }

            AppointmentItem appointmentItem = item as AppointmentItem;
            this.Explorer_AppointmentItem_Selected(appointmentItem);
        }

        private void Explorer_MeetingItem_Selected(MeetingItem meetingItem)
        {
            // false asks Outlook not to add the appointment to the calendar. The result may be
            // null, which the callee treats as nothing to track.
            AppointmentItem appointmentItem = meetingItem.GetAssociatedAppointment(false);

            this.Explorer_AppointmentItem_Selected(appointmentItem);
        }

        /// <summary>
        /// Three outcomes: null clears tracking; the item already cached is left as it is; anything
        /// else replaces the tracked appointment and, for a recurring one, its parent as well.
        /// </summary>
        private void Explorer_AppointmentItem_Selected(AppointmentItem appointmentItem)
        {
            if (appointmentItem == null)
            {
                this.RemoveCurrentAppointmentEvents();
                return;
            }

            // A reference comparison, so reselecting the cached item neither re-registers it nor
            // releases it.
            if (appointmentItem == AppointmentItemCache)
            {
                return;
            }

            // Clearing first keeps at most one appointment and one parent registered through the
            // caches.
            this.RemoveCurrentAppointmentEvents();

            //If the appointment is part of a recurring meeting, we must also add events to the (not selectable) parent item of the meeting, which tracks the status of the parent appointment
            if (appointmentItem.IsRecurring)
            {
                // Only an AppointmentItem parent is tracked; any other parent type gives null and
                // is skipped.
                var pItem = appointmentItem.Parent as AppointmentItem;
                if (pItem != null)
                {
                    this.ParentAppointmentItemCache = pItem;
                    this.RegisterAppointmentItemEvents(pItem);
                }
            
            }

            this.AppointmentItemCache = appointmentItem;
            this.RegisterAppointmentItemEvents(appointmentItem);
        }

        //Removes current appointment events and release the com resource
        private void RemoveCurrentAppointmentEvents()
        {
            try
            {
                if (this.AppointmentItemCache != null)
                {
                    this.UnRegisterAppointmentItemEvents(this.AppointmentItemCache);
                    ComSafeHelper.Release(this.AppointmentItemCache);
                    this.AppointmentItemCache = null;
                    if (this.ParentAppointmentItemCache != null)
                    {
                        this.UnRegisterAppointmentItemEvents(this.ParentAppointmentItemCache);
                        ComSafeHelper.Release(this.ParentAppointmentItemCache);
                        this.ParentAppointmentItemCache = null;
                    }
                    // A collection is forced only when something was actually released.
                    GarbageHelper.ForceGC();
                }
            }
            catch(System.Exception ex)
            {
                Log.TraceError("Something went wrong while removing Events",ex);
            }
        }

        protected void Explorer_Activate()
        {
            Log.Trace("OUTLOOK EVENT: Explorer_Activate");
            ExplorerEvents_ActivateEventHandler handler = this.ExplorerActivated;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler();
            }

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Order matters: events are unhooked, subscribers are told while the explorer is still
        /// usable, and the COM reference is released after they return.
        /// </summary>
        protected void Explorer_Close(Explorer explorer)
        {
            Log.Trace("OUTLOOK EVENT: Explorer_Close");
            UnregisterExplorerEvents(explorer);

            ExplorerClosedEventHandler handler = this.ExplorerClose;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler(explorer);
            }

            ComSafeHelper.Release(explorer);
            // Clears only the local parameter.
            explorer = null;

            GarbageHelper.ForceGC();
        }

        /// <summary>
        /// A mail item gets its Send, Write, Open and Close events hooked before InlineResponseOpen
        /// is raised, and it is kept rather than released because those handlers stay attached. Any
        /// other item is released at once.
        /// </summary>
        protected void InlineResponse_Open(object Item)
        {
            Log.Trace("OUTLOOK EVENT: InlineResponse.");
            MailItem mailItem = Item as MailItem;
            if (mailItem != null)
            {
                this.RegisterInlineResponseMailEvents(mailItem);

                MailItemEventHandler handler = this.InlineResponseOpen;
                if (handler != null)
                {
                    Log.Trace("OUTLOOK EVENT: Triggering handler.");

                    handler(mailItem);
                }
            } else
            {
                ComSafeHelper.Release(Item);
                Item = null;
            }
            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// The item is not passed in; it is looked up from the explorer through Outlook2013Helper,
        /// and a non-mail result raises nothing.
        /// </summary>
        protected void InlineResponse_Close(Explorer explorer)
        {
            Log.Trace("OUTLOOK EVENT: InlineResponseClose.");
            object item = Outlook2013Helper.GetActiveInlineResponse(explorer);
            MailItem mailItem = item as MailItem;
            if (mailItem != null)
            {
                this.UnregisterInlineResponseMailEvents(mailItem);

                MailItemEventHandler handler = this.InlineResponseClose;
                if (handler != null)
                {
                    Log.Trace("OUTLOOK EVENT: Triggering handler.");

                    handler(mailItem);
                }
                ComSafeHelper.Release(mailItem);
                mailItem = null;
            }

            ComSafeHelper.Release(item);

            //GC and Finalizer should be enough, but to be sure:
            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// The inspector is hooked and subscribers are notified before the current item's type
        /// decides which item events to register. A meeting item is tracked through its associated
        /// appointment rather than itself.
        /// </summary>
        protected void Inspector_New(Inspector inspector)
        {
            Log.Trace("OUTLOOK EVENT: Inspector_New");

            RegisterInspectorEvents(inspector);  // Register new events handlers for inspector

            InspectorsEvents_NewInspectorEventHandler handler = this.InspectorNew;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler(inspector);
            }

            MailItem mailItem = inspector.CurrentItem as MailItem;
            if (mailItem != null)
            {
                this.RegisterMailItemEvents(mailItem);
            }

            MeetingItem meetingItem = inspector.CurrentItem as MeetingItem;
            if(meetingItem != null)
            {
                this.RegisterMeetingItemEvents(meetingItem);
            }

            AppointmentItem appointmentItem = inspector.CurrentItem as AppointmentItem;
            if(appointmentItem != null)
            {
                this.RegisterAppointmentItemEvents(appointmentItem);
            }

            // Clears the locals only; the registered items stay referenced from the dictionaries.
            mailItem = null;
            meetingItem = null;
            appointmentItem = null;
            GarbageHelper.ForceGC();
        }

        protected void Inspector_Activate()
        {
            Log.Trace("OUTLOOK EVENT: Inspector_Activate");

            InspectorEvents_ActivateEventHandler handler = this.InspectorActivated;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler();
            }

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Reverses Inspector_New. Inspector events are removed, subscribers are notified while the
        /// inspector is valid, and the current item's registrations are removed by type. The item
        /// is released next and the inspector last.
        /// </summary>
        protected void Inspector_Close(Inspector inspector)
        {
            Log.Trace("OUTLOOK EVENT: Inspector_Close");

            UnregisterInspectorEvents(inspector);

            InspectorClosedEventHandler handler = this.InspectorClose;
            if (handler != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                handler(inspector);
            }

            // CurrentItem is read after subscribers have run, so it reflects the item as they left
            // it.
            object item = inspector.CurrentItem;

            var mailItem = item as MailItem;
            if (mailItem != null)
            {
                this.UnregisterMailItemEvents(mailItem);
                ComSafeHelper.Release(mailItem);
                mailItem = null;
            }
            else
            {
                MeetingItem meetingItem = item as MeetingItem;
                if (meetingItem != null)
                {
                    // The associated appointment is looked up again and released inside
                    // UnRegisterMeetingItemEvents.
                    this.UnRegisterMeetingItemEvents(meetingItem);
                }
                else
                {
                    AppointmentItem appointmentItem = item as AppointmentItem;
                    if (appointmentItem != null)
                    {
                        this.UnRegisterAppointmentItemEvents(appointmentItem);
                    }
                }
            }

            ComSafeHelper.Release(item);
            item = null;

            Log.Trace("OUTLOOK EVENT: Inspector_Close (MailItem cleaned)");

            ComSafeHelper.Release(inspector);
            inspector = null;
            Log.Trace("OUTLOOK EVENT: Inspector_Close (Inspector cleaned)");

            // A plain GC.Collect runs before the helper's own forced collection.
            System.GC.Collect();
            GarbageHelper.ForceGC();
        }

        /// <summary>
        /// Only MailItem objects raise MailSent. Every added item is released right after, so
        /// subscribers can use it only during the call.
        /// </summary>
        protected void SentItems_ItemAdd(object Item)
        {
            Log.Trace("OUTLOOK EVENT: SentItems_ItemAdd");

            //Check if the sentItem added, really is a mailItem.
            if (Item is Microsoft.Office.Interop.Outlook.MailItem && MailSent != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                MailSent(Item);
            }

            ComSafeHelper.Release(Item);

            Item = null;

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// A mail raises MailReceived and a meeting item raises InvitationReceived; other types
        /// raise nothing. The item is released in every case.
        /// </summary>
        protected void Inbox_ItemAdd(object Item)
        {
            Log.Trace("OUTLOOK EVENT: Inbox_ItemAdd");

            MailItem mailItem = Item as MailItem;
            if(mailItem != null)
            {
                MailItemEventHandler handler = this.MailReceived;
                if(handler != null)
                {
                    Log.Trace("OUTLOOK EVENT: Triggering MailReceived-handler.");
                    handler(mailItem);
                }
                mailItem = null;
            }

            MeetingItem meetingItem = Item as MeetingItem;
            if (meetingItem != null)
            {
                MeetingItemEventHandler handler = this.InvitationReceived;
                if (handler != null)
                {
                    Log.Trace("OUTLOOK EVENT: Triggering InvitationReceived-handler.");
                    handler(meetingItem);
                }
                meetingItem = null;
            }

            ComSafeHelper.Release(Item);

            Item = null;

            GarbageHelper.ForceGC(); 
        }

        /// <summary>
        /// Cancel is copied into a local, passed by ref through each subscriber in turn and copied
        /// back, so any subscriber setting it cancels the send. With no subscribers, Cancel keeps
        /// its incoming value.
        /// </summary>
        protected void MailItem_Send(MailItem mailItem, ref bool Cancel)
        {
            Log.Trace("OUTLOOK EVENT: MailItem_Send");

            bool cancel = Cancel;

            if (MailSend != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                MailSend(mailItem, ref cancel);
            }

            Cancel = cancel;
            mailItem = null;

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Same pattern as MailItem_Send: subscribers to MailWrite can cancel the save through
        /// cancel.
        /// </summary>
        protected void MailItem_Write(MailItem mailItem, ref bool Cancel)
        {
            Log.Trace("OUTLOOK EVENT: MailItem_Write");
            bool cancel = Cancel;
            
            if (MailWrite != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                MailWrite(mailItem, ref cancel);
            }

            Cancel = cancel;
            mailItem = null;

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Does nothing, so Cancel keeps its incoming value.
        /// </summary>
        protected void MailItem_Close(MailItem mailItem, ref bool Cancel)
        {
        }

        /// <summary>
        /// Same ref-copy pattern, with MailOpen able to cancel the open.
        /// </summary>
        private void MailItem_Open(MailItem mailItem, ref bool Cancel)
        {
            Log.Trace("OUTLOOK EVENT: MailItem_Open");
            bool cancel = Cancel;

            if (MailOpen != null)
            {
                Log.Trace("OUTLOOK EVENT: Triggering handler.");
                MailOpen(mailItem, ref cancel);
            }

            Cancel = cancel;
            mailItem = null;

            GarbageHelper.ForceGC(); //Just to be sure.
        }

        /// <summary>
        /// Happens when outlook quits. Not Windows Shutdown, but X on the window itself
        /// </summary>
        private void Application_Quit()
        {
            // Dispose ignores a second call, so quitting after an explicit dispose does no harm.
            this.Dispose();
        }
        #endregion

        #region Events registration

        /// <summary>
        /// Unregisters explorer events
        /// </summary>
        /// <param name="explorer">Explorer to unregister events from</param>
        private void UnregisterExplorerEvents(Explorer explorer)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister explorer");

            ExplorerEvents_Event sourceObject = (ExplorerEvents_Event)explorer;

            lock (_explorerEvents)
            {
                if (_explorers.Contains(explorer))
                {
                    _explorers.Remove(explorer);
                }

                if (!_explorerEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                ExplorerEventBag bag = _explorerEvents[sourceObject];

                // The event is located by name on the interop interface through reflection, and
                // the stored delegate is removed from it.
                var activateEvent = typeof(ExplorerEvents_Event).GetEvent("Activate");
                activateEvent.RemoveEventHandler(sourceObject, bag.Activate);

                var closeEvent = typeof(ExplorerEvents_Event).GetEvent("Close");
                closeEvent.RemoveEventHandler(sourceObject, bag.Close);

                var selectionChangeEvent = typeof(ExplorerEvents_Event).GetEvent("SelectionChange");
                selectionChangeEvent.RemoveEventHandler(sourceObject, bag.SelectionChange);

                // InlineResponse events are detached only when Outlook supports inline responses.
                if (Outlook2013Helper.SupportsInLine(explorer.Application))
                {
                    var inlineResponseEvent = typeof(ExplorerEvents_10_Event).GetEvent("InlineResponse");
                    inlineResponseEvent.RemoveEventHandler(explorer, bag.InlineResponseOpen);

                    var inlineResponseCloseEvent = typeof(ExplorerEvents_10_Event).GetEvent("InlineResponseClose");
                    inlineResponseCloseEvent.RemoveEventHandler(explorer, bag.InlineResponseClose);
                }

                // Clears the bag's delegate references once they are detached from the COM object.
                bag.Dispose();

                _explorerEvents.Remove(sourceObject);
            }
        }

        /// <summary>
        /// Inline-response mail uses the same four mail item events as an inspector mail.
        /// </summary>
        private void RegisterInlineResponseMailEvents(MailItem mailItem)
        {
            Log.Trace("OUTLOOK EVENTS: Register inline response");

            this.RegisterMailItemEvents(mailItem);
        }

        private void UnregisterInlineResponseMailEvents(MailItem mailItem)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister inline response");

            this.UnregisterMailItemEvents(mailItem);
        }

        /// <summary>
        /// Unregisters inspector events
        /// </summary>
        /// <param name="inspector">Inspector to unregister events from</param>
        private void UnregisterInspectorEvents(Inspector inspector)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister inspector");

            InspectorEvents_Event sourceObject = (InspectorEvents_Event)inspector;

            lock (_inspectorEvents)
            {
                if (!_inspectorEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                InspectorEventBag bag = _inspectorEvents[sourceObject];

                var activateEvent = typeof(InspectorEvents_Event).GetEvent("Activate");
                activateEvent.RemoveEventHandler(sourceObject, bag.Activate);

                var closeEvent = typeof(InspectorEvents_Event).GetEvent("Close");
                closeEvent.RemoveEventHandler(sourceObject, bag.Close);

                bag.Dispose();

                _inspectorEvents.Remove(sourceObject);
            }
        }

        /// <summary>
        /// A meeting is tracked through its associated appointment; without one, nothing is
        /// registered.
        /// </summary>
        protected void RegisterMeetingItemEvents(MeetingItem meetingItem)
        {
            Log.Trace("OUTLOOK EVENTS: Register meetingItem");

            AppointmentItem appointmentItem = meetingItem.GetAssociatedAppointment(false);

            if (appointmentItem != null)
            {
                RegisterAppointmentItemEvents(appointmentItem);
            }
        }

        
        /// <summary>
        /// Unregisters mail item events
        /// </summary>
        /// <param name="mailItem">Mail item to unregister events from</param>
        protected void UnregisterMailItemEvents(MailItem mailItem)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister mailitem");

            ItemEvents_10_Event sourceObject = mailItem;

            lock (_mailItemEvents)
            {
                if (!_mailItemEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                MailItemEventBag bag = _mailItemEvents[sourceObject];

                var sendEvent = typeof(ItemEvents_10_Event).GetEvent("Send");
                sendEvent.RemoveEventHandler(sourceObject, bag.Send);

                var writeEvent = typeof(ItemEvents_10_Event).GetEvent("Write");
                writeEvent.RemoveEventHandler(sourceObject, bag.Write);

                var closeEvent = typeof(ItemEvents_10_Event).GetEvent("Close");
                closeEvent.RemoveEventHandler(sourceObject, bag.Close);

                var openEvent = typeof(ItemEvents_10_Event).GetEvent("Open");
                openEvent.RemoveEventHandler(sourceObject, bag.Open);

                bag.Dispose();
                _mailItemEvents.Remove(sourceObject);
            }
        }

        /// <summary>
        /// The associated appointment fetched here is released after its events are removed.
        /// </summary>
        protected void UnRegisterMeetingItemEvents(MeetingItem meetingItem)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister meetingItem");

            AppointmentItem appointmentItem = meetingItem.GetAssociatedAppointment(false);
            if (appointmentItem != null)
            {
                this.UnRegisterAppointmentItemEvents(appointmentItem);
                ComSafeHelper.Release(appointmentItem);
            }
        }

        /// <summary>
        /// Detaches PropertyChange and BeforeDelete, then drops the bag; an unknown item returns
        /// without doing anything.
        /// </summary>
        protected void UnRegisterAppointmentItemEvents(AppointmentItem appointmentItem)
        {
            Log.Trace("OUTLOOK EVENTS: Unregister appointmentItem");

            ItemEvents_10_Event sourceObject = appointmentItem;

            lock (_appointmentItemEvents)
            {
                if (!_appointmentItemEvents.ContainsKey(sourceObject))
                {
                    return;
                }

                AppointmentItemEventBag bag = _appointmentItemEvents[sourceObject];

                var propertyChangeEvent = typeof(ItemEvents_10_Event).GetEvent("PropertyChange");
                propertyChangeEvent.RemoveEventHandler(sourceObject, bag.PropertyChange);

                var beforeDeleteEvent = typeof(ItemEvents_10_Event).GetEvent("BeforeDelete");
                beforeDeleteEvent.RemoveEventHandler(sourceObject, bag.BeforeDelete);

                bag.Dispose();
                _appointmentItemEvents.Remove(sourceObject);
            }
        }

        #endregion

        #region Cleanup code for Restart scripts



        /// <summary>
        /// Runs the action and swallows any exception, so one failing unsubscribe in Dispose does
        /// not stop the rest.
        /// </summary>
        private static void FailSafe<T>(T instance, Action<T> action)
        {
            try
            {
                action(instance);
            }
            catch (System.Exception)
            {
                // ignored
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Double-checked: the flag is tested before and inside the lock, so concurrent or repeated
        /// calls clean up once. Explorer, inspector and mail bags are cleared and their keys
        /// released; only the appointment bags have their handlers removed first. Afterwards most
        /// collections are null, while _appointmentItemEvents is only emptied.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed == false)
            {
                lock (_lockObject)
                {
                    if (_isDisposed == false)
                    {
                        try
                        {
                            foreach (var items in _sentItemsItems)
                            {
                                // Each sent-items collection is unhooked separately, so one dead
                                // collection does not stop the others.
                                FailSafe(items, i => i.ItemAdd -= this.SentItems_ItemAdd);
                            }

                            this._sentItemsItems = null;


                            FailSafe(_inboxItems, e => e.ItemAdd -= this.Inbox_ItemAdd);

                            this._inboxItems = null;


                            FailSafe(_explorersCollection, e => e.NewExplorer -= this.Explorer_New);

                            this._explorersCollection = null;



                            foreach (var bag in _explorerEvents)
                            {
                                bag.Value.Dispose();
                                ComSafeHelper.Release(bag.Key);
                            }

                            _explorerEvents.Clear();
                            _explorerEvents = null;

                            _explorers.Clear();
                            _explorers = null;

                            FailSafe(_inspectorsCollection, i => i.NewInspector -= this.Inspector_New);
                            this._inspectorsCollection = null;


                            foreach (var bag in _inspectorEvents)
                            {
                                bag.Value.Dispose();
                                ComSafeHelper.Release(bag.Key);
                            }

                            _inspectorEvents.Clear();
                            _inspectorEvents = null;


                            foreach (var bag in _mailItemEvents)
                            {
                                bag.Value.Dispose();
                                ComSafeHelper.Release(bag.Key);
                            }

                            _mailItemEvents.Clear();
                            _mailItemEvents = null;

                            // Runs before the loop below; UnRegisterAppointmentItemEvents has
                            // already removed the cached appointment and its parent from
                            // _appointmentItemEvents, so the loop does not visit them again.
                            this.RemoveCurrentAppointmentEvents();

                            foreach (var bag in _appointmentItemEvents)
                            {
                                // A new ComAwareEventInfo is built for each bag, and FailSafe lets
                                // the loop continue when an item no longer accepts the removal.
                                var propertyChangeEvent = new System.Runtime.InteropServices.ComAwareEventInfo(typeof(ItemEvents_10_Event), "PropertyChange");
                                FailSafe(bag.Key, k => propertyChangeEvent.RemoveEventHandler(k, bag.Value.PropertyChange));

                                var beforeDeleteEvent = new System.Runtime.InteropServices.ComAwareEventInfo(typeof(ItemEvents_10_Event), "BeforeDelete");
                                FailSafe(bag.Key, k => beforeDeleteEvent.RemoveEventHandler(k, bag.Value.BeforeDelete));

                                bag.Value.Dispose();
                                ComSafeHelper.Release(bag.Key);
                            }

                            _appointmentItemEvents.Clear();

                            ComSafeHelper.Release(_outlookEvents);
                            _outlookEvents = null;


                            GarbageHelper.ForceGC(); //Just to be sure.
                        }
                        catch
                        {
                            // Ignored.
                        }

                        // Set after the try/catch, so even a failed cleanup counts as done and is
                        // not retried.
                        this._isDisposed = true;
                    }
                }
            }
        }

        #endregion

        #endregion

        private bool _isDisposed;
        private object _lockObject;
        private ApplicationEvents_11_Event _outlookEvents;

        private Inspectors _inspectorsCollection;

        private Explorers _explorersCollection;
        /// <summary>
        /// Each collection here has SentItems_ItemAdd attached; ValidateSentItems drops dead ones
        /// and Dispose detaches the rest.
        /// </summary>
        private List<Items> _sentItemsItems;
        private Items _inboxItems;
        /// <summary>
        /// The appointment selected in the explorer whose events are registered.
        /// ParentAppointmentItemCache is set only for a recurring one, and always together with it.
        /// </summary>
        private AppointmentItem AppointmentItemCache = null;
        private AppointmentItem ParentAppointmentItemCache = null;

        #region Events storage

        /// <summary>
        /// Keyed by the explorer's event interface, with the bag holding the exact delegates so
        /// they can be removed later. _explorers is kept in step by UnregisterExplorerEvents.
        /// </summary>
        protected Dictionary<ExplorerEvents_Event, ExplorerEventBag> _explorerEvents;
        protected List<Explorer> _explorers;

        /// <summary>
        /// Bags only hold delegate references; their Dispose nulls the properties and detaches
        /// nothing from COM.
        /// </summary>
        protected class InspectorEventBag : IDisposable
        {
            public InspectorEvents_ActivateEventHandler Activate { get; set; }
            public InspectorEvents_CloseEventHandler Close { get; set; }

            public void Dispose()
            {
                this.Activate = null;
                this.Close = null;
            }
        }

        protected class ExplorerEventBag : IDisposable
        {
            public ExplorerEvents_ActivateEventHandler Activate { get; set; }
            public ExplorerEvents_CloseEventHandler Close { get; set; }
            public ExplorerEvents_SelectionChangeEventHandler SelectionChange { get; set; }
            public ExplorerEvents_10_InlineResponseEventHandler InlineResponseOpen { get; set; }
            public ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose { get; set; }

            public void Dispose()
            {
                this.Activate = null;
                this.Close = null;
                this.SelectionChange = null;
                this.InlineResponseOpen = null;
                this.InlineResponseClose = null;
            }
        }

        /// <summary>
        /// Dispose nulls all six delegates, including PropertyChange and CustomPropertyChange.
        /// </summary>
        protected class MailItemEventBag : IDisposable
        {
            public ItemEvents_10_SendEventHandler Send { get; set; }
            /// <summary>
            /// Mail is being written
            /// </summary>
            public ItemEvents_10_WriteEventHandler Write { get; set; }
            /// <summary>
            /// Mail is being opened
            /// </summary>
            public ItemEvents_10_OpenEventHandler Open { get; set; }
            public ItemEvents_10_CloseEventHandler Close { get; set; }
            public ItemEvents_10_PropertyChangeEventHandler PropertyChange { get; set; }
            public ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange { get; set; }

            public void Dispose()
            {
                this.Send = null;
                this.Write = null;
                this.Close = null;
                this.Open = null;
                this.PropertyChange = null;
                this.CustomPropertyChange = null;
            }

        }

        protected class AppointmentItemEventBag : IDisposable
        {
            public ItemEvents_10_PropertyChangeEventHandler PropertyChange { get; set; }
            public ItemEvents_10_BeforeDeleteEventHandler BeforeDelete { get; set; }

            public void Dispose()
            {
                this.PropertyChange = null;
                this.BeforeDelete = null;
            }
        }

        /// <summary>
        /// Each dictionary is locked on itself during unregistration, and each key is the COM
        /// object that raised the events.
        /// </summary>
        protected Dictionary<InspectorEvents_Event, InspectorEventBag> _inspectorEvents;
        protected Dictionary<ItemEvents_10_Event, MailItemEventBag> _mailItemEvents;
        protected Dictionary<ItemEvents_10_Event, AppointmentItemEventBag> _appointmentItemEvents;
        #endregion
    }
}
