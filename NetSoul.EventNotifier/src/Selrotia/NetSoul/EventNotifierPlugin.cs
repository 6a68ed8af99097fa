/*
 * Plugin adapter that builds the notifier form at initialization and shows it as the configuration
 * dialog; it adds no main-menu items and exposes no embedded control.
 */
using System;
using Selrotia.NetSoul;
using Selrotia.NetSoul.Core;
using System.Windows.Forms;

namespace Selrotia.NetSoul
{
    public class EventNotifierPlugin : IPlugin, IDisposable
    {
        INetsoulApplication _nsApp = null;
        global::NetSoul.EventNotifier _eventNotifierForm;
        public EventNotifierPlugin()
        {
        }

		#region IPlugin Members
        public string Description { get { return "Event Notifier Plugin"; } }
        public string Name { get { return "EventNotifier"; } }
        public Control Parent { get { return null; } set { } }
        public Control Control { get { return null; } }

        public void Init(INetsoulApplication nsApp)
        {
			_nsApp = nsApp;
            // The form receives the application object, so Init must run before ShowConfig or
            // Dispose, which both use this field.
            _eventNotifierForm = new global::NetSoul.EventNotifier(nsApp);
        }

        public bool FillMainMenu(IMenuItem item)
        {
            return false;
        }

        public void ShowConfig(object[] parms)
        {
            // Modal: blocks the caller until the user closes the form.
            _eventNotifierForm.ShowDialog();
        }

		
		#endregion

        #region IDisposable Members

        public void Dispose()
        {
            _eventNotifierForm.Close();
        }

        #endregion
    }
}
