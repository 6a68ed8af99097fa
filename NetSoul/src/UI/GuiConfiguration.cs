using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Options of the program's windows, kept as strings under HKCU\Software\dotnetSoul, the key
	/// EntryPoint reads AllowMultipleInstances from. Each value is named after its property.
	/// </summary>
	public class GuiConfiguration
	{
		private const string RegistryPath = @"Software\dotnetSoul";
		private const string RunPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

		private double _opacity = 1.0;
		private bool _alwaysOnTop = false;
		private bool _disableSounds = false;
		private bool _minimizeOnStartup = false;
		private bool _hideOfflineContacts = false;
		private bool _allowMultipleInstances = false;
		private bool _savePassword = false;
		private bool _groupUsers = true;
		private bool _checkForNewVersions = true;
		private bool _useStandardMessageWindows = false;
		private bool _exitWithCross = false;
		private bool _disableSmileys = false;
		private bool _popupNewWindowsToFront = true;
		private bool _askLocationWhenSigningUp = false;
		private bool _displayPicture = true;
		private bool _enableLogging = false;
		private bool _showMultipleLogins = true;
		private bool _zLockOnFullScreen = false;
		private string _chatWindowCSS = "default.css";
		private Font _messageFont = new Font("Tahoma", 8.25f);
		private Font _contactListFont = new Font("Tahoma", 8.25f);
		private ColorConfiguration _colors = new ColorConfiguration();

		/// <summary>
		/// Reads the saved options; the defaults stand for every value not saved yet.
		/// </summary>
		public static GuiConfiguration Load()
		{
			GuiConfiguration config = new GuiConfiguration();
			RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath);
			if (key != null)
			{
				ReadValues(key, config);
				ReadValues(key, config.Colors);
				key.Close();
			}
			return config;
		}

		/// <summary>
		/// Writes every option, as a string, under the registry key.
		/// </summary>
		public void Save()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath);
			WriteValues(key, this);
			WriteValues(key, _colors);
			key.Close();
		}

		/// <summary>
		/// Saved options are the writable properties; one marked hidden is kept elsewhere.
		/// </summary>
		private static bool IsSaved(PropertyDescriptor property)
		{
			return !property.IsReadOnly && property.SerializationVisibility != DesignerSerializationVisibility.Hidden;
		}

		private static void ReadValues(RegistryKey key, object options)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(options))
			{
				string value = key.GetValue(property.Name) as string;
				if (value != null && IsSaved(property))
				{
					property.SetValue(options, property.Converter.ConvertFromInvariantString(value));
				}
			}
		}

		private static void WriteValues(RegistryKey key, object options)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(options))
			{
				if (IsSaved(property))
				{
					// A null value (no style sheet chosen) is kept as an empty string.
					object value = property.GetValue(options);
					key.SetValue(property.Name, value == null ? string.Empty : property.Converter.ConvertToInvariantString(value));
				}
			}
		}

		/// <summary>
		/// Opacity of the main window, from 0.0 to 1.0.
		/// </summary>
		public double Opacity
		{
			get { return _opacity; }
			set { _opacity = value; }
		}

		/// <summary>
		/// Keeps the main window above the others.
		/// </summary>
		public bool AlwaysOnTop
		{
			get { return _alwaysOnTop; }
			set { _alwaysOnTop = value; }
		}

		/// <summary>
		/// Plays no event sounds.
		/// </summary>
		public bool DisableSounds
		{
			get { return _disableSounds; }
			set { _disableSounds = value; }
		}

		/// <summary>
		/// Starts with the main window minimized.
		/// </summary>
		public bool MinimizeOnStartup
		{
			get { return _minimizeOnStartup; }
			set { _minimizeOnStartup = value; }
		}

		/// <summary>
		/// Leaves offline contacts out of the contact list.
		/// </summary>
		public bool HideOfflineContacts
		{
			get { return _hideOfflineContacts; }
			set { _hideOfflineContacts = value; }
		}

		/// <summary>
		/// Read by EntryPoint before any window opens.
		/// </summary>
		public bool AllowMultipleInstances
		{
			get { return _allowMultipleInstances; }
			set { _allowMultipleInstances = value; }
		}

		/// <summary>
		/// Keeps the password with the login settings.
		/// </summary>
		public bool SavePassword
		{
			get { return _savePassword; }
			set { _savePassword = value; }
		}

		/// <summary>
		/// Shows a contact logged in from several places as one entry.
		/// </summary>
		public bool GroupUsers
		{
			get { return _groupUsers; }
			set { _groupUsers = value; }
		}

		/// <summary>
		/// Asks the update feed for a newer version at start.
		/// </summary>
		public bool CheckForNewVersions
		{
			get { return _checkForNewVersions; }
			set { _checkForNewVersions = value; }
		}

		/// <summary>
		/// Opens messages in standard windows; Options warns that chat windows already open keep
		/// the old kind until a restart.
		/// </summary>
		public bool UseStandardMessageWindows
		{
			get { return _useStandardMessageWindows; }
			set { _useStandardMessageWindows = value; }
		}

		/// <summary>
		/// The main window's close box exits the program instead of hiding it.
		/// </summary>
		public bool ExitWithCross
		{
			get { return _exitWithCross; }
			set { _exitWithCross = value; }
		}

		/// <summary>
		/// Shows smileys as text in the chat windows.
		/// </summary>
		public bool DisableSmileys
		{
			get { return _disableSmileys; }
			set { _disableSmileys = value; }
		}

		/// <summary>
		/// Brings a chat window opened by an incoming message to the front.
		/// </summary>
		public bool PopupNewWindowsToFront
		{
			get { return _popupNewWindowsToFront; }
			set { _popupNewWindowsToFront = value; }
		}

		/// <summary>
		/// Asks for the location at each connection.
		/// </summary>
		public bool AskLocationWhenSigningUp
		{
			get { return _askLocationWhenSigningUp; }
			set { _askLocationWhenSigningUp = value; }
		}

		/// <summary>
		/// Shows the contact's picture in chat windows.
		/// </summary>
		public bool DisplayPicture
		{
			get { return _displayPicture; }
			set { _displayPicture = value; }
		}

		/// <summary>
		/// Writes the chat windows' conversations to log files.
		/// </summary>
		public bool EnableLogging
		{
			get { return _enableLogging; }
			set { _enableLogging = value; }
		}

		/// <summary>
		/// Lists each login of a contact under it in the contact list.
		/// </summary>
		public bool ShowMultipleLogins
		{
			get { return _showMultipleLogins; }
			set { _showMultipleLogins = value; }
		}

		/// <summary>
		/// Sets the locked state while a full-screen program runs.
		/// </summary>
		public bool ZLockOnFullScreen
		{
			get { return _zLockOnFullScreen; }
			set { _zLockOnFullScreen = value; }
		}

		/// <summary>
		/// Starting with the session is the "dotnetSoul" value under the per-user Run key, as
		/// Options reads and writes it; it is not saved with the other options.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool StartWithWindows
		{
			get
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(RunPath);
				return key != null && key.GetValue("dotnetSoul") != null;
			}
			set
			{
				RegistryKey key = Registry.CurrentUser.CreateSubKey(RunPath);
				if (value)
				{
					key.SetValue("dotnetSoul", Application.StartupPath + "\\NetSoul.exe");
				}
				else
				{
					key.DeleteValue("dotnetSoul", false);
				}
				key.Close();
			}
		}

		/// <summary>
		/// File name of the chat windows' style sheet, in the Styles folder beside the program.
		/// </summary>
		public string ChatWindowCSS
		{
			get { return _chatWindowCSS; }
			set { _chatWindowCSS = value; }
		}

		/// <summary>
		/// Font of the chat windows' messages.
		/// </summary>
		public Font MessageFont
		{
			get { return _messageFont; }
			set { _messageFont = value; }
		}

		/// <summary>
		/// Font of the contact list.
		/// </summary>
		public Font ContactListFont
		{
			get { return _contactListFont; }
			set { _contactListFont = value; }
		}

		/// <summary>
		/// Colours of the message windows and of the contact list.
		/// </summary>
		public ColorConfiguration Colors
		{
			get { return _colors; }
		}
	}
}
