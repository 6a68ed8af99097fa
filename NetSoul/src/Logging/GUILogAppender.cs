/*
 * A log4net appender that passes each formatted log line to the static EventLog event, so a user
 * interface can show log output.
 */
using log4net.Layout;
using log4net.Core;

namespace NetSoul.Logging
{
	/// <summary>
	/// Log appender that raises an event, whenever a log happens.
	/// </summary>
	public class GUILogAppender : log4net.Appender.AppenderSkeleton
	{
        public delegate void EventLogHandler(string message);
        /// <summary>
        /// Static, so every instance of the appender reports to the same subscribers; with no
        /// subscriber, lines are dropped.
        /// </summary>
        public static event EventLogHandler EventLog;
        
        public GUILogAppender()
		{
		}

		public GUILogAppender(ILayout layout) : this(layout, false)
		{
		}

		public GUILogAppender(ILayout layout, bool writeToErrorStream)
		{
			this.Layout = layout;
		}

		#region AppenderSkeleton Members
		protected override void Append(LoggingEvent loggingEvent)
		{
            if (EventLog != null)
                EventLog(base.RenderLoggingEvent(loggingEvent));
		}

		/// <summary>
		/// Returning true makes log4net require a Layout, which RenderLoggingEvent uses to format
		/// each line.
		/// </summary>
		protected override bool RequiresLayout
		{
			get { return true; }
		}
		#endregion
	}
}
