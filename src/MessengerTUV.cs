/*
 * Registry of named events whose listeners take three arguments, T, U and V. It stores one
 * combined Callback<T, U, V> per name in the dictionary shared by all Messenger classes.
 * Registering or removing goes through MessengerInternal's hooks, and Broadcast calls the combined
 * delegate with all three values.
 */
#region

using System.Collections.Generic;

#endregion

public static class Messenger<T, U, V>
{
    private static readonly Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // Callback<T, U, V> and Callback<T, U> stored under the same name cannot be mixed; the
        // cast throws for the second.
        eventTable[eventType] = (Callback<T, U, V>) eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>) eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate tempDelegate;
        if (eventTable.TryGetValue(eventType, out tempDelegate))
        {
            // Anything other than a matching non-null Callback<T, U, V> ends in
            // CreateBroadcastSignatureException.
            var callback = tempDelegate as Callback<T, U, V>;
            if (callback != null)
                callback(arg1, arg2, arg3);
            else
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
        }
    }
}
