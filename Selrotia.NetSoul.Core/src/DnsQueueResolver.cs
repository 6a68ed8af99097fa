using System;
using System.Collections;
using System.Net;

namespace Selrotia.NetSoul.Core
{
	// Resolving one lookup at a time from a queue avoids creating many threads for
	// lookups requested at approximately the same time.
	/// <summary>
	/// Simple DNS query queue. Encapsulates Dns.BeginResolve/Dns.EndResolve.
	/// </summary>
	internal class DnsQueueResolver
	{
		// Only one at a time otherwise the enqueue won't work.
		static Queue _queue=new Queue();

		/// <summary>
		/// Enqueues a dns lookup.
		/// </summary>
		/// <param name="address">Address to resolve.</param>
		/// <param name="callback">Callback to invoke once we finish resolving.</param>
		public static void Enqueue(string address, AsyncCallback callback)
		{
			// A lookup is started only when the queue was empty; otherwise the item waits for the
			// one in progress to finish.
			lock(_queue.SyncRoot)
			{
				if(_queue.Count==0)
				{
					// Only BeginResolve the first one. When the first one is done, call it's
					// callback as well as EndResolve, as well as the next one's BeginResolve.
					Dns.BeginResolve(address, new AsyncCallback(EndResolve), null);
				}
				
				// Always enqueue.
				_queue.Enqueue(new Item(address, callback));
			}
		}

		/// <summary>
		/// Trigger that happens when current dns query is resolved.
		/// It also executes the resolving of the next item in the queue.
		/// </summary>
		/// <param name="result">Result of the finished lookup.</param>
		private static void EndResolve(IAsyncResult result)
		{
			// The head of the queue is always the item whose lookup just finished, since only the
			// head is ever being resolved.
			lock(_queue.SyncRoot)
			{
				// Dequeue the current item (the one we're resolving)
				Item item=_queue.Dequeue() as Item;

				// The callback runs while the lock is held, so it must not call Enqueue from
				// another thread and wait on it.
				try
				{
					// Invoke the callback to notify the caller of the finished operation and resolution result.
					item.Callback(result);
				}
				finally
				{
					// If there are items remaining, begin resolving the next item but give
					// the current item's caller a chance to query it's result first.
					if(_queue.Count!=0)
					{
						// The next item stays in the queue while it resolves, which keeps Count
						// nonzero so Enqueue does not start a second lookup.
						item=_queue.Peek() as Item;
						Dns.BeginResolve(item.Address, new AsyncCallback(EndResolve), null);
					}
				}
			}
		}

		/// <summary>
		/// Item used for the query queue.
		/// </summary>
		private class Item
		{
			/// <summary>
			/// Address to resolve.
			/// </summary>
			public string Address;
			
			/// <summary>
			/// Delegate called when the resolving has finished.
			/// </summary>
			public AsyncCallback Callback;

			/// <summary>
			/// Creates a new instance of a queue item with the given address and callback.
			/// </summary>
			/// <param name="address">Address to resolve.</param>
			/// <param name="callback">Delegate called when the resolving has finished.</param>
			public Item(string address, AsyncCallback callback)
			{
				Address=address;
				Callback=callback;
			}
		}
	}
}
