/*
 * Runs an action later on its own STA thread once a condition holds, and retries a set number of
 * times before it runs a failure action. Start parks the object in a static list. A plain thread
 * then sleeps for the delay and starts an STA thread that checks the condition once. If the
 * condition is false and attempts remain, it builds a fresh Defer with one attempt fewer and
 * starts it. Exceptions from the condition count as false, while exceptions from the action are
 * logged and never reach the failure action.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenreTix.Util;

namespace ZenreTix.Mail.Utils
{

    public class Defer
    {
        private Func<bool> _condition = null;
        private Action _action = null;
        private Action _failureAction = null;
        private int _delay;
        private Thread _nonStaThread = null;
        private Thread _staThread = null;
        /// <summary>
        /// Counts the retries after the first check. With 2, the condition is checked up to three
        /// times, each after the full delay, before the failure action runs.
        /// </summary>
        private int _numAttempts = 0;

        /// <summary>
        /// Keeps each started instance referenced until its STA work has finished.
        /// </summary>
        private static List<Defer> Instances;

        private Defer()
        {
            _delay = 0;
            // With no Until or Do call, the condition is always true and the action does nothing.
            _condition = () => { return true; };
            _action = () => { return; };
        }

        public Defer WithDelay(int milliseconds)
        {
            _delay = milliseconds;
            return this;
        }

        public Defer Until(Func<bool> condition)
        {
            _condition = condition;
            return this;
        }

        public Defer Do(Action action)
        {
            _action = action;
            return this;
        }

        public Defer WithAttempts(int numAttempts)
        {
            _numAttempts = numAttempts;
            return this;
        }

        public Defer DoOnFailure(Action failureAction)
        {
            _failureAction = failureAction;
            return this;
        }

        /// <summary>
        /// Copies the action set so far, so Do must be called before this. When the attempts run
        /// out, the action runs anyway.
        /// </summary>
        public Defer IgnoreEventualFailure()
        {
            return DoOnFailure(_action);
        }

        /// <summary>
        /// Every read returns a new builder, never a shared one.
        /// </summary>
        public static Defer Instance
        {
            get
            {
                return new Defer();
            }
        }

        public Defer Start()
        {
            Instances = Instances ?? new List<Defer>();
            lock (Instances)
            {
                Instances.Add(this);
            }

            // A second Start on the same object adds it to the list again but starts no second
            // thread.
            if (_nonStaThread == null)
            {
                _nonStaThread = CreateThread(DoNonStaWork);
                _nonStaThread.Start();
            }
            return this;
        }

        private void DoNonStaWork()
        {
            Thread.Sleep(_delay);

            _staThread = CreateThread(DoStaWork);
            // The apartment state must be set before the thread starts, so the condition and the
            // action both run in an STA.
            _staThread.SetApartmentState(ApartmentState.STA);
            _staThread.Start();
        }

        private void DoStaWork()
        {
            Log.Trace("Starting StaWork on deferred action. NumAttempts: " + _numAttempts);

            bool shouldDoAction = false;
            try
            {
                Log.Trace("Deferred action's condition being evaluated.");
                shouldDoAction = _condition();
                Log.Trace("Deferred action's condition evaluated successfully. Result: " + shouldDoAction);
            }
            catch
            {
                Log.Trace("Deferred action's condition failed to evaluate.");
            }

            if (shouldDoAction)
            {
                try
                {
                    Log.Trace("Deferred action being executed.");
                    _action();
                    Log.Trace("Deferred action completed successfully.");
                }
                catch
                {
                    Log.Trace("Deferred action failed.");
                }

            }
            else
            {
                if (_numAttempts > 0)
                {
                    Log.Trace("Rescheduling evaluation of deferred execution-condition.");
                    // The prefix decrement gives the new instance one attempt fewer. Delay,
                    // condition, action and failure action carry over unchanged, and this instance
                    // then finishes.
                    Instance.WithDelay(_delay).WithAttempts(--_numAttempts).Until(_condition).
                        Do(_action).DoOnFailure(_failureAction).Start();
                }
                else
                {
                    try
                    {
                        if (_failureAction != null)
                        {
                            Log.Trace("Failure-action being executed.");
                            _failureAction();
                            Log.Trace("Failure-action completed successfully.");
                        }
                    }
                    catch
                    {
                        Log.Trace("Failure-action failed.");
                    }
                }

            }
            lock (Instances)
            {
                Instances.Remove(this);
            }

            GC.Collect();
        }

        /// <summary>
        /// Creates a thread and attempts to set it to the same culture as the source thread,
        /// in order to allow conversion of datetime and numeric types.
        /// </summary>
        /// <param name="threadStart"></param>
        /// <returns></returns>
        public static Thread CreateThread(ThreadStart threadStart)
        {
            var sourceThread = Thread.CurrentThread;
            var newThread = new Thread(threadStart)
            {
                CurrentCulture = sourceThread.CurrentCulture,
                CurrentUICulture = sourceThread.CurrentUICulture
            };
            // New threads are foreground threads, so a pending deferred action keeps the process
            // alive until it ends.
            return newThread;
        }

    }

}
