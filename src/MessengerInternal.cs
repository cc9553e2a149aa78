using System;
using System.Collections.Generic;

/// <summary>
/// Callback with three arguments, as Messenger&lt;T, U, V&gt; takes it.
/// </summary>
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// The event table shared by every Messenger arity and the checks around it.
/// </summary>
internal static class MessengerInternal
{
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    /// <summary>
    /// An event that nobody listens to is ignored.
    /// </summary>
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    /// <summary>
    /// Makes sure the event has an entry (null when new) and that its listeners have the signature
    /// of the one being added.
    /// </summary>
    public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            eventTable.Add(eventType, null);
            return;
        }
        if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new ListenerException(string.Format("Adding a listener of type {0} to event \"{1}\", whose listeners are of type {2}.",
                listenerBeingAdded.GetType().Name, eventType, d.GetType().Name));
        }
    }

    /// <summary>
    /// Throws unless the event has listeners of the signature of the one being removed.
    /// </summary>
    public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            throw new ListenerException(string.Format("Removing a listener from event \"{0}\", which has no entry.", eventType));
        }
        if (d == null)
        {
            throw new ListenerException(string.Format("Removing a listener from event \"{0}\", which has no listeners.", eventType));
        }
        if (d.GetType() != listenerBeingRemoved.GetType())
        {
            throw new ListenerException(string.Format("Removing a listener of type {0} from event \"{1}\", whose listeners are of type {2}.",
                listenerBeingRemoved.GetType().Name, eventType, d.GetType().Name));
        }
    }

    /// <summary>
    /// Drops the event's entry once its last listener is gone.
    /// </summary>
    public static void OnListenerRemoved(string eventType)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d) && d == null)
        {
            eventTable.Remove(eventType);
        }
    }

    /// <summary>
    /// With REQUIRE_LISTENER, throws when nobody listens to the event.
    /// </summary>
    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new BroadcastException(string.Format("Broadcasting event \"{0}\", which nobody listens to.", eventType));
        }
    }

    public static BroadcastException CreateBroadcastSignatureException(string eventType)
    {
        return new BroadcastException(string.Format("Broadcasting event \"{0}\" with arguments that do not match its listeners' signature.", eventType));
    }

    public class BroadcastException : Exception
    {
        public BroadcastException(string message) : base(message)
        {
        }
    }

    public class ListenerException : Exception
    {
        public ListenerException(string message) : base(message)
        {
        }
    }
}
