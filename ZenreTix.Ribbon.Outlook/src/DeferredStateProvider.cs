/*
 * Keeps one TState per TContext and refreshes it on a background thread after an optional delay,
 * so that only the most recent request for a context takes effect. Update stamps the context with
 * a fresh identifier in _updateIdentifier. It then starts an STA thread that sleeps, calls
 * _stateProvider, stores the result in _states and passes it to _completionCallback. Before and
 * after the provider call the thread gives up if a newer identifier has been recorded for the
 * context or a modal dialog is showing. Subclasses assign _contextProvider and _stateProvider
 * before Update is used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenreTix.Mail.Utils;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client;

namespace ZenreTix.Ribbon.Outlook
{
    public class DeferredStateProvider<TContext, TState> : IDisposable where TContext : class where TState : new()
    {
        /// <summary>
        /// Seeded with the default state given to the constructor, or to Reset when that replaces
        /// it.
        /// </summary>
        DefaultValueDictionary<TContext, TState> _states;
        /// <summary>
        /// Identifier of the newest update requested for each context; a thread whose identifier no
        /// longer matches stops.
        /// </summary>
        Dictionary<TContext, uint> _updateIdentifier;
        readonly object _identifierLock = new object();

        protected Func<TContext, TState> _stateProvider;
        protected Func<TContext> _contextProvider;
        protected Action<TState> _completionCallback;
        /// <summary>
        /// Milliseconds each update thread sleeps before its first check; at 0 there is no window
        /// in which a later request can replace an earlier one.
        /// </summary>
        protected int _updateDelay = 0;

        uint _identifier;

        public TState State
        {
            get
            {
                return ComSafeHelper.For(this)
                    .With(i => i.Context)
                    .Do(i => { lock (_states) return _states[i]; });
            }

            set
            {
                ComSafeHelper.For(this)
                    .With(i => i.Context)
                    .Do(i => _states[i] = value);
            }
        }

        public TContext Context
        {
            get
            {
                return _contextProvider();
            }
        }

        protected DeferredStateProvider() : this(new TState()) { }

        protected DeferredStateProvider(TState defaultState)
        {
            _states = new DefaultValueDictionary<TContext, TState>(defaultState);
            _updateIdentifier = new DefaultValueDictionary<TContext, uint>();
        }

        public void Update()
        {
            var context = _contextProvider();
            // The context comes from _contextProvider, so this instance owns it and the update
            // thread releases it when done.
            Update(context, _completionCallback, true);
        }

        /// <summary>
        /// By default the caller keeps ownership of the context and the thread does not release it.
        /// </summary>
        public void Update(TContext context, bool releaseContext = false)
        {
            Update(context, _completionCallback, releaseContext);
        }

        void Update(TContext context, Action<TState> completionCallback, bool releaseContext)
        {
            if (context == null)
            {
                Log.Trace("No context detected. Exiting state-update.");
                //This will occur if a control panel is opened and we try to do an update before an explorer has been selected.
                //If we don't exit here, we will fill in a default context to our _state dictionary; which eventually causes
                //a crash when adding more items to the dictionary with a different default context
                return;
            }

            // Recording the identifier before the thread starts is what cancels older threads:
            // with a 300 ms delay, calls at 0 ms and 100 ms get identifiers 1 and 2, and the first
            // thread wakes at 300 ms, finds 2 and returns without calling the provider.
            uint updateIdentifier = GetIdentifier();
            lock (_updateIdentifier)
                _updateIdentifier[context] = updateIdentifier;

            Thread thread = Defer.CreateThread(() =>
            {
                try
                {
                    Thread.Sleep(_updateDelay);

                    if (!ShouldUpdate(context, updateIdentifier))
                    {
                        Log.Trace(string.Format("Scheduled UI-update pre-emptively cancelled for type {0} with identifier {1}", GetType().FullName, updateIdentifier));
                        return;
                    }

                    // The second check below discards this result if a newer request arrived while
                    // the provider was running.
                    TState state = _stateProvider(context);

                    if (!ShouldUpdate(context, updateIdentifier))
                    {
                        Log.Trace(string.Format("Scheduled UI-update cancelled for type {0} with identifier {1}", GetType().FullName, updateIdentifier));
                        return;
                    }

                    // A null state leaves the stored entry unchanged, but the callback still runs
                    // with null.
                    if (state != null)
                    {
                        lock (_states)
                            _states[context] = state;
                    }

                    // When the caller owns the context, the closure drops its reference here; the
                    // finally block releases it only when releaseContext is set.
                    if (!releaseContext)
                        context = null;

                    if (completionCallback != null)
                        completionCallback(state);
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so no exception escapes the background
                    // thread.
                    Log.TraceError("Failed updating State. Exception caught in thread", ex);
                }
                finally
                {
                    if (releaseContext)
                    {
                        ComSafeHelper.Release(context);
                        context = null;
                    }
                }
            });

            // The apartment state has to be set before Start; the provider and callback then run
            // in a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        bool ShouldUpdate(TContext context, uint identifier)
        {
            if (DialogHelper.IsShowingModalDialog)
                return false;

            lock (_updateIdentifier)
            {
                // A context with no entry, for example after Reset or Unregister removed it, is
                // allowed to update.
                if (_updateIdentifier.ContainsKey(context))
                {
                    var val = _updateIdentifier[context];
                    return val.Equals(identifier);
                }
                else
                {
                    return true;
                }
            }
        }

        uint GetIdentifier()
        {
            lock (_identifierLock)
            {
                ++_identifier;
                return _identifier;
            }
        }

        public virtual void Reset(TState defaultState)
        {
            // Threads already waiting then find no identifier and are allowed to finish, and the
            // new dictionary makes later lookups use the new default.
            Log.Trace("Completely reseting state (type: " + GetType().FullName + " )");
            lock (_updateIdentifier)
            {
                _updateIdentifier.Clear();
            }
            lock (_states)
            {
                _states.Clear();
                _states = new DefaultValueDictionary<TContext, TState>(defaultState);
            }
        }

        public void Unregister(TContext context)
        {
            lock (_states)
            {
                if (_states.ContainsKey(context))
                {
                    _states.Remove(context);
                }
            }

            lock (_updateIdentifier)
            {
                if (_updateIdentifier.ContainsKey(context))
                {
                    _updateIdentifier.Remove(context);
                }
            }
        }

        public virtual void Dispose()
        {
            if (_states != null)
                _states.Clear();

            _states = null;

            if (_updateIdentifier != null)
                _updateIdentifier.Clear();

            _updateIdentifier = null;
            _contextProvider = null;
            _stateProvider = null;
            _completionCallback = null;
            GC.Collect();
        }
    }
}
