/*
 * Maps each event key to one multicast delegate, so all listeners under a key are chained together
 * and must share one exact delegate type: Action, Action<T> or Action<T1, T2>. Trigger takes a
 * snapshot of the chain and calls each listener inside its own try/catch, so one failing listener
 * does not stop the rest. Listeners whose instance target reads as null are collected during the
 * call and unhooked afterwards. Removing the last listener of a key deletes the key, so a key
 * exists only while it has at least one listener. Listener exceptions go to the static logger when
 * set, otherwise to Debug.LogError.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace ZalvaNo
{
    public class EventSystem<EventId>
    {
        /// <summary>
        /// One entry per event key; the value is every listener for that key combined into a single
        /// multicast delegate, and its runtime type decides which AddListener, RemoveListener and
        /// Trigger overloads fit that key.
        /// </summary>
        private Dictionary<EventId, Delegate> eventDictionary = new Dictionary<EventId, Delegate>();

        /// <summary>
        /// Static on a generic class, so one logger is shared by all EventSystem instances with the
        /// same EventId type; when it is null, LogOut falls back to Debug.LogError.
        /// </summary>
        public static Action<string> logger;

        private static void LogOut(string str)
        {
            if (logger != null)
            {
                logger(str);
            }
            else
            {
                Debug.LogError(str);
            }
        }

        public void AddListener(EventId eventId, Action action)
        {
            if (!eventDictionary.ContainsKey(eventId))
            {
                eventDictionary.Add(eventId, action);
            }
            else
            {
                Delegate d = eventDictionary[eventId];
                // A key holds one delegate type only: if it already has an Action<int> chain,
                // adding a plain Action throws here instead of combining.
                if (d.GetType() != action.GetType())
                {
                    throw new Exception(string.Format("Add event failed, Event is {0}. Type is {1}, Type added is {2}.", eventId, action.GetType().Name, d.GetType().Name));
                }
                else
                {
                    // Combine appends, so listeners run in the order added; adding the same method
                    // twice puts it in the list twice and it runs twice per Trigger.
                    eventDictionary[eventId] = Delegate.Combine(d, action);
                }
            }
        }

        /// <summary>
        /// Same rules as the parameterless overload; the stored delegate must be exactly
        /// Action&lt;T&gt; for the combine to happen.
        /// </summary>
        public void AddListener<T>(EventId eventId, Action<T> action)
        {
            if (!eventDictionary.ContainsKey(eventId))
            {
                eventDictionary.Add(eventId, action);
            }
            else
            {
                Delegate d = eventDictionary[eventId];
                if (d.GetType() != action.GetType())
                {
                    throw new Exception(string.Format("Add event failed, Event is {0}. Type is {1}, Type added is {2}.", eventId, action.GetType().Name, d.GetType().Name));
                }
                else
                {
                    eventDictionary[eventId] = Delegate.Combine(d, action);
                }
            }
        }

        public void AddListener<T1, T2>(EventId eventId, Action<T1, T2> action)
        {
            if (!eventDictionary.ContainsKey(eventId))
            {
                eventDictionary.Add(eventId, action);
            }
            else
            {
                Delegate d = eventDictionary[eventId];
                if ((d.GetType() != action.GetType()))
                {
                    throw new Exception(string.Format("Add event failed, Event is {0}. Type is {1}, Type added is {2}.", eventId, action.GetType().Name, d.GetType().Name));
                }
                else
                {
                    eventDictionary[eventId] = Delegate.Combine(d, action);
                }
            }
        }

        public void RemoveListener(EventId eventId, Action action)
        {
            // An unknown key is ignored, and removing a listener that was never added leaves the
            // chain unchanged.
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];
                eventDictionary[eventId] = Delegate.Remove(d, action);
                // Remove returns null once the last listener is gone; dropping the key keeps
                // ContainsKey meaning "has listeners" and lets a different delegate type be
                // registered under that key later.
                if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
            }
        }

        public void RemoveListener<T>(EventId eventId, Action<T> action)
        {
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];
                // The cast throws InvalidCastException if the key holds a delegate of another
                // type, for example an Action<string> chain when removing an Action<int>.
                eventDictionary[eventId] = Delegate.Remove((Action<T>)d, action);
                if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
            }
        }

        public void RemoveListener<T1, T2>(EventId eventId, Action<T1, T2> action)
        {
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];
                eventDictionary[eventId] = Delegate.Remove((Action<T1, T2>)d, action);
                if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
            }
        }


        public void Trigger(EventId eventId)
        {
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];
                // GetInvocationList returns a separate array, so listeners that add or remove
                // listeners during this call do not change which ones run in this pass.
                Delegate[] delegates = d.GetInvocationList();
                List<Action> killList = null;

                for (int i = 0; i < delegates.Length; i++)
                {
                    // Every entry under a key has the same type, so a mismatch fails at index 0:
                    // triggering a key that holds Action<int> listeners with no argument throws
                    // before any listener runs and outside the try/catch, so the caller receives
                    // it.
                    Action action = delegates[i] as Action;

                    if (action != null)
                    {
                        // Static methods have no target and always run; an instance method runs
                        // only if its target is non-null and does not report Equals(null), which
                        // is how a destroyed Unity object appears.
                        if (action.Method.IsStatic || (action.Target != null && !action.Target.Equals(null)))
                        {
                            try
                            {
                                action();
                            }
                            catch (Exception e)
                            {
                                // A throwing listener is logged and the loop continues with the
                                // next one.
                                LogOut(e.Message + "\n" + e.StackTrace);
                            }
                        }
                        else
                        {
                            if (killList == null)
                            {
                                killList = new List<Action>();
                            }

                            // Dead listeners are only collected here, then unhooked together after
                            // the loop.
                            killList.Add((Action)delegates[i]);
                        }
                    }
                    else
                    {
                        if (delegates.Length > 0 && delegates[0] != null)
                        {
                            string type = delegates[0].GetType().ToString();
                            throw new Exception("wrong paramter, the type should be" + type);
                        }
                        else
                        {
                            throw new Exception("wrong paramter");
                        }
                    }

                }
                if (killList != null)
                {
                    for (int i = 0; i < killList.Count; i++)
                    {
                        // Removal works on the current dictionary entry, not on d, so listeners
                        // added by callbacks during this Trigger are kept.
                        eventDictionary[eventId] = Delegate.Remove(eventDictionary[eventId], killList[i]);
                    }

                    // If every listener was dead the key is dropped, as in RemoveListener.
                    if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
                }

            }
        }

        /// <summary>
        /// T is taken from the call, usually inferred from the argument's static type; MsgModule
        /// passes an object, so T is object there and matches its Action&lt;object&gt; listeners.
        /// </summary>
        public void Trigger<T>(EventId eventId, T param)
        {
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];

                Delegate[] delegates = d.GetInvocationList();
                List<Action<T>> killList = null;

                for (int i = 0; i < delegates.Length; i++)
                {
                    Action<T> action = delegates[i] as Action<T>;
                    if (action != null)
                    {
                        if (action.Method.IsStatic || (action.Target != null && !action.Target.Equals(null)))
                        {
                            try
                            {
                                action(param);
                            }
                            catch (Exception e)
                            {
                                LogOut(e.Message + "\n" + e.StackTrace);
                            }
                        }
                        else
                        {
                            if (killList == null)
                            {
                                killList = new List<Action<T>>();
                            }
                            killList.Add((Action<T>)delegates[i]);
                        }
                    }
                    else
                    {
                        if (delegates.Length > 0 && delegates[0] != null)
                        {
                            string type = delegates[0].GetType().ToString();
                            throw new Exception("wrong paramter, the type should be" + type);
                        }
                        else
                        {
                            throw new Exception("wrong paramter");
                        }
                    }
                }

                if (killList != null)
                {
                    for (int i = 0; i < killList.Count; i++)
                    {
                        eventDictionary[eventId] = Delegate.Remove((Action<T>)eventDictionary[eventId], killList[i]);
                    }

                    if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
                }

            }
        }

        /// <summary>
        /// Two-argument form of the same pass: both values go to each live listener in order, with
        /// the same skip-and-unhook handling of dead targets.
        /// </summary>
        public void Trigger<T1, T2>(EventId eventId, T1 param1, T2 param2)
        {
            if (eventDictionary.ContainsKey(eventId))
            {
                Delegate d = eventDictionary[eventId];

                Delegate[] delegates = d.GetInvocationList();
                List<Action<T1, T2>> killList = null;

                for (int i = 0; i < delegates.Length; i++)
                {
                    Action<T1, T2> action = delegates[i] as Action<T1, T2>;
                    if (action != null)
                    {
                        if (action.Method.IsStatic || (action.Target != null && !action.Target.Equals(null)))
                        {
                            try
                            {
                                action(param1, param2);
                            }
                            catch (Exception e)
                            {
                                LogOut(e.Message + "\n" + e.StackTrace);
                            }
                        }
                        else
                        {
                            if (killList == null)
                            {
                                killList = new List<Action<T1, T2>>();
                            }
                            killList.Add((Action<T1, T2>)delegates[i]);
                        }
                    }
                    else
                    {
                        if (delegates.Length > 0 && delegates[0] != null)
                        {
                            string type = delegates[0].GetType().ToString();
                            throw new Exception("wrong paramter, the type should be" + type);
                        }
                        else
                        {
                            throw new Exception("wrong paramter");
                        }
                    }
                }

                if (killList != null)
                {
                    for (int i = 0; i < killList.Count; i++)
                    {
                        eventDictionary[eventId] = Delegate.Remove((Action<T1, T2>)eventDictionary[eventId], killList[i]);
                    }

                    if (eventDictionary[eventId] == null) eventDictionary.Remove(eventId);
                }

            }
        }
    }
}
