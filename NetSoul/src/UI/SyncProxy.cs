using System;
using System.Reflection;
using System.Windows.Forms;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Wraps a handler so that an event raised on any thread runs it on the thread of the given
	/// control. Converts to EventHandler, so it is added to an event with +=.
	/// </summary>
	public class SyncProxy
	{
		private Control _control;
		private SyncEventHandler _handler;

		public SyncProxy(Control control, SyncEventHandler handler)
		{
			_control = control;
			_handler = handler;
		}

		/// <summary>
		/// Runs the handler at once on the control's thread, or queues it there from another
		/// thread; queuing never waits, so a raising thread that holds a lock cannot deadlock.
		/// </summary>
		public void Invoke(object sender, EventArgs e)
		{
			if (_control.InvokeRequired)
			{
				_control.BeginInvoke(_handler, new object[] { sender, e });
			}
			else
			{
				_handler(sender, e);
			}
		}

		public static implicit operator EventHandler(SyncProxy proxy)
		{
			return new EventHandler(proxy.Invoke);
		}

		/// <summary>
		/// Removes from every event of source the proxies made for control. A null source (a
		/// control never given its client) has nothing to remove.
		/// </summary>
		public static void UnregisterSyncProxies(object source, Control control)
		{
			if (source == null)
			{
				return;
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = source.GetType(); type != null; type = type.BaseType)
			{
				foreach (EventInfo info in type.GetEvents(flags))
				{
					// A field-like event keeps its handlers in a field of the same name.
					FieldInfo field = type.GetField(info.Name, flags);
					Delegate handlers = (field == null) ? null : field.GetValue(source) as Delegate;
					if (handlers == null)
					{
						continue;
					}
					foreach (Delegate handler in handlers.GetInvocationList())
					{
						SyncProxy proxy = handler.Target as SyncProxy;
						if (proxy != null && proxy._control == control)
						{
							info.GetRemoveMethod(true).Invoke(source, new object[] { handler });
						}
					}
				}
			}
		}
	}
}
