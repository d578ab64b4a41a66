/*
 * Registry of named events whose listeners take one argument of type T, sharing
 * MessengerInternal's dictionary with the other Messenger classes. Handlers are combined into or
 * subtracted from one multicast Callback<T> per name, and Broadcast passes arg1 to all of them in
 * one call.
 */
#region

using System.Collections.Generic;

#endregion

public static class Messenger<T>
{
    private static readonly Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // If "Score" was first registered through Messenger<int>, adding through Messenger<string>
        // fails here on the cast, since the stored delegate is a Callback<int>.
        eventTable[eventType] = (Callback<T>) eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>) eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate tempDelegate;
        // An unknown name is not an error: the broadcast invokes nothing.
        if (eventTable.TryGetValue(eventType, out tempDelegate))
        {
            var callback = tempDelegate as Callback<T>;
            if (callback != null)
                callback(arg1);
            else
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
        }
    }
}
