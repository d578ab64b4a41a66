/*
 * Registry of named events whose listeners take no arguments. Each name maps to one multicast
 * Callback in the dictionary shared with MessengerInternal and the generic Messenger classes, so
 * one name can carry only one signature across them all. AddListener and RemoveListener combine or
 * subtract the handler; Broadcast invokes the combined delegate when the name is present.
 */
#region

using System.Collections.Generic;

#endregion

public static class Messenger
{
    private static readonly Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The cast throws InvalidCastException when the name already holds a delegate of another
        // signature; adding to a null entry yields just the handler.
        eventTable[eventType] = (Callback) eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback) eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate tempDelegate;
        if (eventTable.TryGetValue(eventType, out tempDelegate))
        {
            var callback = tempDelegate as Callback;
            // A null entry or a delegate of another type ends in the exception built by
            // CreateBroadcastSignatureException.
            if (callback != null)
                callback();
            else
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
        }
    }
}
