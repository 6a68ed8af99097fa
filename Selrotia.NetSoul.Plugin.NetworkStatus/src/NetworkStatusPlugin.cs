/*
 * Plugin that shows, in a status bar item, whether a configured host answers a ping, using a gray,
 * green or red icon and a tooltip. Init must run first: it loads the icons, adds the item and
 * starts a thread-pool timer. A tick pings the host on a timer thread and marshals the result to
 * the UI thread, where UpdateText sets the icon and lengthens or resets the timer period. Clicking
 * the item opens HostConfigurationForm to change the host or to stop and restart the timer.
 */
#region Using directives

using System;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using Selrotia.NetSoul.Client;
using Selrotia.NetSoul.Core;

#endregion

namespace Selrotia.NetSoul.Plugin.NetworkStatus
{
	/// <summary>
	/// Summary description for NetworkStatusPlugin.
	/// </summary>
	public class NetworkStatusPlugin : System.ComponentModel.Component, Selrotia.NetSoul.Core.IPlugin, System.IDisposable
	{
		private Selrotia.NetSoul.Core.INetsoulApplication _nsApp = null;

		private delegate void UpdateTextHandler(double rtt);

		private Selrotia.NetSoul.Core.IStatusBarItem _statusBarItem = null;

		/// <summary>
		/// Volatile because the click handler writes it while timer threads read it.
		/// </summary>
		private volatile string _host = "ns-server.example";
		private System.Threading.Timer _timer = null;
		/// <summary>
		/// These bounds are in milliseconds. UpdateText adds 1000 to _currentTimeOut for each
		/// reachable result until it reaches _maxTimeout, and drops it back to _minTimeout when the
		/// host is unreachable.
		/// </summary>
		private int _minTimeout = 1000;
		private int _currentTimeOut = 1000;
		private int _maxTimeout = 10000;
		private Bitmap _red;
		private Bitmap _green;
		private Bitmap _gray;
		private System.Windows.Forms.ImageList _images;
		/// <summary>
		/// Keeps ticks from pinging at the same time: a tick that finds it set returns at once.
		/// </summary>
		private volatile bool _checking = false;
		private bool _enabled = true;

		private System.ComponentModel.IContainer components;

		public NetworkStatusPlugin()
		{
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NetworkStatusPlugin));
			this._images = new System.Windows.Forms.ImageList(this.components);
			// 
			// _images
			// 
			this._images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._images.ImageSize = new System.Drawing.Size(16, 16);
			this._images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_images.ImageStream")));
			this._images.TransparentColor = System.Drawing.Color.Transparent;
		}
		#endregion

		public Control Control 
		{
			get 
			{
				return null;
			}
		}

		public string Description 
		{
			get 
			{
				return "Network status plugin";
			}
		}

		public string Name 
		{
			get 
			{
				return "NetStatus";
			}
		}

		public void Init(Selrotia.NetSoul.Core.INetsoulApplication nsApp)
		{
			InitializeComponent();

			_nsApp = nsApp;
			BuildStatusBar();
			StartTimer();
		}

		public void ShowConfig(object[] parms)
		{
			return;
		}

		#region IPlugin Members

		public System.Windows.Forms.Control Parent
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Called by the system. Should fill the menu item.
		/// </summary>
		public bool FillMainMenu(Selrotia.NetSoul.Core.IMenuItem item)
		{
			return false;
		}

		#endregion
		void IDisposable.Dispose()
		{
			return;
		}

		private void BuildStatusBar()
		{
			// Status bar
			_statusBarItem = _nsApp.UserInterface.AddStatusBarItem();
			_statusBarItem.Clicked += new EventHandler(OnStatusBarItemClicked);
			if (System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToLower() == "devbox\\devuser") 
			{
				_statusBarItem.Width = 100;
			}
			else
			{
				_statusBarItem.Width = 23;
			}
			_statusBarItem.ToolTipText = "Inactive";

			// The ImageList resource holds the icons at these indexes: 0 is gray, 1 is green and 2
			// is red.
			_gray = (Bitmap)_images.Images[0];
			_red = (Bitmap)_images.Images[2];
			_green = (Bitmap)_images.Images[1];

			_statusBarItem.Bitmap = _gray;				
		}

		private void OnStatusBarItemClicked(object sender, EventArgs e) 
		{
			using (HostConfigurationForm hostConfigForm = new HostConfigurationForm())
			{
				hostConfigForm.textBoxHostname.Text = _host;
				hostConfigForm.checkBoxEnabled.Checked = _enabled;

				if (hostConfigForm.ShowDialog() == DialogResult.OK)
				{
					_host = hostConfigForm.textBoxHostname.Text;

					// The timer starts or stops only when the flag changes, so applying the same
					// setting leaves the running timer and its period untouched.
					if (_enabled == true && hostConfigForm.checkBoxEnabled.Checked == false)
					{
						StopTimer();
					}
					if (_enabled == false && hostConfigForm.checkBoxEnabled.Checked == true)
					{
						StartTimer();
					}

					_enabled = hostConfigForm.checkBoxEnabled.Checked;
				}
			}
		}

		private void OnTimerTick(object state) 
		{
			if (this._checking == true) return;
			using (System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent())
			{
				if (identity.Name.ToLower() == "devbox\\devuser") 
				{
					// For one specific account, the item also shows the managed heap size in MB
					// with two decimals. BuildStatusBar widens the item for the same account.
					_statusBarItem.Text = (GC.GetTotalMemory(false) / 1024.0 / 1024.0).ToString("0.00");
				}
			}
			_checking = true;
			TraceRoute tr = new TraceRoute();
			double rtt = tr.Ping(_host, 500);
			_checking = false;

			// Invoke moves the result to the UI thread, which owns the status bar item. It throws
			// if the control's handle does not exist yet, or no longer does.
			if (_nsApp.UserInterface.Control.Created) 
			{
				try
				{
					// UpdateText shows rtt scaled by 1000 with an "ms" suffix. For example, 0.0123
					// becomes 12.3 ms.
					_nsApp.UserInterface.Control.Invoke(new UpdateTextHandler(this.UpdateText), new object[] { rtt * 1000 });
				}
				catch (InvalidOperationException)
				{
					// The window closed during the ping.
				}
			}
		}

		private void StopTimer()
		{
			_timer.Dispose();
			_timer = null;
			_statusBarItem.Bitmap = _gray;
			_statusBarItem.ToolTipText = "Host checker is disabled.";
		}

		private void StartTimer()
		{
			// A due time of 0 fires the first tick at once. The period reuses _currentTimeOut, so
			// a restart keeps the period reached before the stop.
			_timer = new System.Threading.Timer(new TimerCallback(OnTimerTick), null/*state*/, 0/*dueTime*/, _currentTimeOut/*period*/);
			_statusBarItem.Bitmap = _gray;				
			_statusBarItem.ToolTipText = "Host checker is initializing...";
		}

		private void UpdateText(double rtt) 
		{
			// A result that arrives after StopTimer has nulled the timer is dropped, so the
			// disabled icon and tooltip stay.
			if (_timer == null) return;

			if (rtt < 0)
			{
				_currentTimeOut = _minTimeout;
				_timer.Change(_currentTimeOut, _currentTimeOut);
			}
			else if (_currentTimeOut < _maxTimeout)
			{
				_currentTimeOut += 1000;
				_timer.Change(_currentTimeOut, _currentTimeOut);					
			}

			if (rtt < 0) 
			{
				_statusBarItem.Bitmap = _red;
				_statusBarItem.ToolTipText = "Host " + _host +" is unreachable.";
				return;
			}

			_statusBarItem.Bitmap = _green;
			_statusBarItem.ToolTipText = "Host " + _host + " is reachable. (" + rtt.ToString("F1") + " ms)";
		}
	}
}
