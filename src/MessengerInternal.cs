#region

using System;
using System.Collections.Generic;

#endregion

/// <summary>
/// The part every Messenger variant shares: one table from event name to handlers, and the checks
/// that keep one callback signature per name.
/// </summary>
public static class MessengerInternal
{
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.REQUIRE_LISTENER;

    // Creates the entry on first use; a handler of another signature than the registered ones is refused.
    public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            eventTable.Add(eventType, null);
        }
        else if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new InvalidOperationException("Event " + eventType + ": listeners are " + d.GetType().Name + ", cannot add " + listenerBeingAdded.GetType().Name);
        }
    }

    // Removing needs a registered entry with handlers of the same signature.
    public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d) || d == null)
        {
            throw new InvalidOperationException("Event " + eventType + ": no listener to remove");
        }
        if (d.GetType() != listenerBeingRemoved.GetType())
        {
            throw new InvalidOperationException("Event " + eventType + ": listeners are " + d.GetType().Name + ", cannot remove " + listenerBeingRemoved.GetType().Name);
        }
    }

    // An entry whose last handler is gone is dropped, so a later REQUIRE_LISTENER broadcast throws.
    public static void OnListenerRemoved(string eventType)
    {
        if (eventTable[eventType] == null)
        {
            eventTable.Remove(eventType);
        }
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new InvalidOperationException("Event " + eventType + " broadcast with no listener");
        }
    }

    public static Exception CreateBroadcastSignatureException(string eventType)
    {
        return new InvalidOperationException("Event " + eventType + " broadcast with another signature than its listeners");
    }
}
