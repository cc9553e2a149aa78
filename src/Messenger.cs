/*
 * Routes three-argument events by string key through a delegate table that is the same dictionary
 * MessengerInternal holds, so listeners added here sit alongside those of other Messenger variants
 * under the same keys. Adding and removing fold handlers into one multicast delegate per key after
 * the MessengerInternal hooks run, and Broadcast invokes that delegate.
 */
using System.Collections.Generic;
using System;

public static class Messenger<T, U, V>
	{
		private static Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

		public static void AddListener(string eventType, Callback<T, U, V> handler)
		{
			MessengerInternal.OnListenerAdding(eventType, handler);
			eventTable[eventType] = (Callback<T, U, V>)Delegate.Combine((Callback<T, U, V>)eventTable[eventType], handler);
		}
        
		public static void RemoveListener(string eventType, Callback<T, U, V> handler)
		{
			MessengerInternal.OnListenerRemoving(eventType, handler);	
			eventTable[eventType] = (Callback<T, U, V>)Delegate.Remove((Callback<T, U, V>)eventTable[eventType], handler);
			MessengerInternal.OnListenerRemoved(eventType);
		}

		public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
		{
			Messenger<T, U, V>.Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
		}

		public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
		{
			MessengerInternal.OnBroadcasting(eventType, mode);
			Delegate @delegate;
			if (eventTable.TryGetValue(eventType, out @delegate))
			{
				// A missing key sends nothing, while a stored delegate that is not a Callback<T,
				// U, V>, or is null, throws instead.
				Callback<T, U, V> callback = @delegate as Callback<T, U, V>;
				if (callback != null)
				{
					callback(arg1, arg2, arg3);
				}
				else
				{
					throw MessengerInternal.CreateBroadcastSignatureException(eventType);
				}
			}
		}
	}
