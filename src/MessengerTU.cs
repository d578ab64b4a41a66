/*
 * Registry of named events whose listeners take two arguments, T and U. It shares one dictionary
 * with the other Messenger classes, so each name is bound to one argument shape. Handlers are
 * merged into one Callback<T, U> per name, and Broadcast hands both arguments to that delegate.
 */
#region

using System.Collections.Generic;

#endregion

public static class Messenger<T, U>
{
    private static readonly Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The cast fails when the name was registered with another arity or other type arguments;
        // a null entry just becomes the handler.
        eventTable[eventType] = (Callback<T, U>) eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>) eventTable[eventType] - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        System.Delegate tempDelegate;
        if (eventTable.TryGetValue(eventType, out tempDelegate))
        {
            // A null entry or a mismatched delegate type raises the signature exception instead of
            // being skipped.
            var callback = tempDelegate as Callback<T, U>;
            if (callback != null)
                callback(arg1, arg2);
            else
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
        }
    }
}
