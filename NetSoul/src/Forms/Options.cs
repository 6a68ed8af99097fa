/*
 * Presents the settings dialog for the chat client. The constructor stores the client and the main
 * form, and Options_Load copies both configurations into the controls, including the style sheet
 * list and its preview. The side links switch tab pages, and every tab switch rebuilds the
 * contact, sound, group and ignore lists from the shared objects. Contact and group edits change
 * the client's collections at once and raise a flag. Apply, OK and OK + Reconnect go through
 * ApplyChanges, which writes the controls back, uploads list edits when connected, then saves and
 * applies the GUI configuration. A file watcher on the Styles folder hands CSS file events to the
 * UI thread, which refreshes the list and the preview.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Xsl;
using Microsoft.Win32;
using NetSoul.Forms.Controls;

namespace NetSoul.Forms
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private Selrotia.NetSoul.UI.PanelBar.CollapsiblePanelBar collapsiblePanelBar1;
		private Selrotia.NetSoul.UI.PanelBar.CollapsiblePanel collapsiblePanel1;
		private Selrotia.NetSoul.UI.PanelBar.CollapsiblePanel collapsiblePanel2;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.LinkLabel linkLabel3;
		private System.Windows.Forms.TabPage tabPage3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.TextBox textBox5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.LinkLabel linkLabel4;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBox6;
		private System.Windows.Forms.LinkLabel linkLabel5;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.ListView listView2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// Client whose Configuration, UserList and Groups the handlers read and change in place.
		/// It is assigned in the constructor and never replaced.
		/// </summary>
		private Selrotia.NetSoul.Core.NetSoulClient nsClient;
		/// <summary>
		/// Main window that supplies the GUI configuration, the sound handler, the chat window
		/// manager, the opacity and the version string. Several handlers write into its objects
		/// directly, so those changes survive Cancel.
		/// </summary>
		private MainForm m_MainForm;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.LinkLabel linkLabel6;
		private System.Windows.Forms.TabPage tabPage6;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.ListView listViewGroups;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.TextBox textBox7;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.CheckBox checkBox8;
		private System.Windows.Forms.CheckBox checkBox9;
		/// <summary>
		/// The OK + Reconnect button. Its handler applies the changes, reconnects and closes the
		/// dialog, in that order.
		/// </summary>
		public Selrotia.NetSoul.UI.ButtonEx buttonEx1;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx3;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx4;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx5;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx6;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx7;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx8;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx9;
		private Selrotia.NetSoul.UI.ButtonEx buttonRemoveGroup;
		private System.Windows.Forms.Panel panel1;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx12;
		private System.Windows.Forms.Label label4;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx13;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.Label label10;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx14;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TabControl tabControl2;
		private System.Windows.Forms.TabPage tabPage7;
		private System.Windows.Forms.TabPage tabPage8;
		private System.Windows.Forms.ListView listView4;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx15;
		private System.Windows.Forms.TextBox textBox8;
		private System.Windows.Forms.Label label11;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx16;
		private System.Windows.Forms.CheckBox checkBox10;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox checkBox11;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.FontDialog fontDialog2;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox checkBox12;
		private System.Windows.Forms.CheckBox checkBox13;
		private System.Windows.Forms.CheckBox checkBox14;
		private System.Windows.Forms.CheckBox checkBox15;
		private System.Windows.Forms.CheckBox checkBox16;
		private System.Windows.Forms.CheckBox checkBox17;
		private Selrotia.NetSoul.UI.ButtonEx buttonEx19;
		private Selrotia.NetSoul.UI.ButtonEx buttonAddGroup;
		private Selrotia.NetSoul.UI.ButtonEx buttonGroupMoveUp;
		private Selrotia.NetSoul.UI.ButtonEx buttonGroupMoveDown;
		private Selrotia.NetSoul.UI.ButtonEx buttonOk;
		/// <summary>
		/// Row index of the last sound event selected in listView2, read by the Preview button. It
		/// keeps its old value when the selection is cleared or the list is rebuilt.
		/// </summary>
		private int CurrentSoundIndex;
		private CheckBox checkBoxAllowMultipleInstance;
		private CheckBox checkBoxZLockFullScreen;
		private GroupBox groupBox8;
		private Label label19;
		private Label label20;
		private Label label21;
		private Label label22;
		private ComboBox comboBoxProxyType;
		private TextBox textBoxProxyHost;
		private TextBox textBoxProxyUser;
		private TextBox textBoxProxyPass;
		private CheckBox checkBoxShowMultipleLogins;
		private Label label12;
		private NetSoul.Forms.Controls.HtmlZoneControl htmlZoneControl1;
		private Label label14;
		private ComboBox comboBoxCSSFiles;
		private Label label16;
		private Button buttonOpenStylesDir;
		private TextBox textBoxStylesDir;
		private Label label17;
		private Label label23;
		private Label label18;
		/// <summary>
		/// Raised by the contact, group and export handlers. SaveUserGroupsChanges uploads only
		/// while it is true, and nothing in the dialog resets it.
		/// </summary>
		private bool _userGroupsChanged = false;
		/// <summary>
		/// Watches the Styles folder for .css files. InitStyleSheets disposes this instance and
		/// replaces it, and Dispose releases whichever instance is current at that point.
		/// </summary>
		private FileSystemWatcher _cssWatcher = new FileSystemWatcher();

		/// <summary>
		/// Returns the base window parameters unchanged.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				return base.CreateParams;
			}
		}
		/// <summary>
		/// Both references must be set here, because Options_Load reads them.
		/// </summary>
		internal Options(Selrotia.NetSoul.Core.NetSoulClient client, MainForm mainForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			nsClient = client;
			m_MainForm = mainForm;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components and the watcher are released only on an explicit Dispose call, not
			// when running from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The watcher is not added to components, so it has to be disposed here on its
				// own.
				_cssWatcher.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof (Options));
			this.collapsiblePanelBar1 = new Selrotia.NetSoul.UI.PanelBar.CollapsiblePanelBar();
			this.collapsiblePanel2 = new Selrotia.NetSoul.UI.PanelBar.CollapsiblePanel();
			this.linkLabel3 = new System.Windows.Forms.LinkLabel();
			this.linkLabel6 = new System.Windows.Forms.LinkLabel();
			this.collapsiblePanel1 = new Selrotia.NetSoul.UI.PanelBar.CollapsiblePanel();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.linkLabel4 = new System.Windows.Forms.LinkLabel();
			this.linkLabel5 = new System.Windows.Forms.LinkLabel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.comboBoxProxyType = new System.Windows.Forms.ComboBox();
			this.label19 = new System.Windows.Forms.Label();
			this.textBoxProxyHost = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.textBoxProxyUser = new System.Windows.Forms.TextBox();
			this.label21 = new System.Windows.Forms.Label();
			this.textBoxProxyPass = new System.Windows.Forms.TextBox();
			this.label22 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label18 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.textBox6 = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonEx12 = new Selrotia.NetSoul.UI.ButtonEx();
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBoxAllowMultipleInstance = new System.Windows.Forms.CheckBox();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.checkBox9 = new System.Windows.Forms.CheckBox();
			this.buttonEx13 = new Selrotia.NetSoul.UI.ButtonEx();
			this.label10 = new System.Windows.Forms.Label();
			this.buttonEx14 = new Selrotia.NetSoul.UI.ButtonEx();
			this.panel2 = new System.Windows.Forms.Panel();
			this.checkBox10 = new System.Windows.Forms.CheckBox();
			this.checkBox11 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox12 = new System.Windows.Forms.CheckBox();
			this.checkBox13 = new System.Windows.Forms.CheckBox();
			this.checkBox14 = new System.Windows.Forms.CheckBox();
			this.checkBox15 = new System.Windows.Forms.CheckBox();
			this.checkBox16 = new System.Windows.Forms.CheckBox();
			this.checkBox17 = new System.Windows.Forms.CheckBox();
			this.checkBoxZLockFullScreen = new System.Windows.Forms.CheckBox();
			this.checkBoxShowMultipleLogins = new System.Windows.Forms.CheckBox();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.buttonEx5 = new Selrotia.NetSoul.UI.ButtonEx();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.listView2 = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.buttonEx6 = new Selrotia.NetSoul.UI.ButtonEx();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label23 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.textBoxStylesDir = new System.Windows.Forms.TextBox();
			this.buttonOpenStylesDir = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.htmlZoneControl1 = new NetSoul.Forms.Controls.HtmlZoneControl();
			this.comboBoxCSSFiles = new System.Windows.Forms.ComboBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.tabControl2 = new System.Windows.Forms.TabControl();
			this.tabPage7 = new System.Windows.Forms.TabPage();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.buttonEx7 = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonEx8 = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonEx9 = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonEx19 = new Selrotia.NetSoul.UI.ButtonEx();
			this.tabPage8 = new System.Windows.Forms.TabPage();
			this.textBox8 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.buttonEx15 = new Selrotia.NetSoul.UI.ButtonEx();
			this.listView4 = new System.Windows.Forms.ListView();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.buttonEx16 = new Selrotia.NetSoul.UI.ButtonEx();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.label15 = new System.Windows.Forms.Label();
			this.listViewGroups = new System.Windows.Forms.ListView();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.textBox7 = new System.Windows.Forms.TextBox();
			this.buttonAddGroup = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonRemoveGroup = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonGroupMoveUp = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonGroupMoveDown = new Selrotia.NetSoul.UI.ButtonEx();
			this.label3 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.buttonEx1 = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonOk = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonEx3 = new Selrotia.NetSoul.UI.ButtonEx();
			this.buttonEx4 = new Selrotia.NetSoul.UI.ButtonEx();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.fontDialog2 = new System.Windows.Forms.FontDialog();
			((System.ComponentModel.ISupportInitialize) (this.collapsiblePanelBar1)).BeginInit();
			this.collapsiblePanelBar1.SuspendLayout();
			this.collapsiblePanel2.SuspendLayout();
			this.collapsiblePanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.trackBar1)).BeginInit();
			this.tabPage5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabControl2.SuspendLayout();
			this.tabPage7.SuspendLayout();
			this.tabPage8.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.SuspendLayout();
			// 
			// collapsiblePanelBar1
			// 
			this.collapsiblePanelBar1.BackColor = System.Drawing.SystemColors.Control;
			this.collapsiblePanelBar1.Border = 8;
			this.collapsiblePanelBar1.Controls.Add (this.collapsiblePanel2);
			this.collapsiblePanelBar1.Controls.Add (this.collapsiblePanel1);
			this.collapsiblePanelBar1.Location = new System.Drawing.Point (0, 0);
			this.collapsiblePanelBar1.Name = "collapsiblePanelBar1";
			this.collapsiblePanelBar1.Size = new System.Drawing.Size (152, 372);
			this.collapsiblePanelBar1.Spacing = 8;
			this.collapsiblePanelBar1.TabIndex = 0;
			// 
			// collapsiblePanel2
			// 
			this.collapsiblePanel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.collapsiblePanel2.BackColor = System.Drawing.Color.AliceBlue;
			this.collapsiblePanel2.Controls.Add (this.linkLabel3);
			this.collapsiblePanel2.Controls.Add (this.linkLabel6);
			this.collapsiblePanel2.EndColour = System.Drawing.Color.FromArgb ((byte) (199), (byte) (212), (byte) (247));
			this.collapsiblePanel2.Image = null;
			this.collapsiblePanel2.Location = new System.Drawing.Point (8, 144);
			this.collapsiblePanel2.Name = "collapsiblePanel2";
			this.collapsiblePanel2.PanelState = Selrotia.NetSoul.UI.PanelBar.PanelState.Expanded;
			this.collapsiblePanel2.Size = new System.Drawing.Size (136, 220);
			this.collapsiblePanel2.StartColour = System.Drawing.Color.White;
			this.collapsiblePanel2.TabIndex = 1;
			this.collapsiblePanel2.TitleFont = new System.Drawing.Font ("Tahoma", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.collapsiblePanel2.TitleFontColour = System.Drawing.Color.Goldenrod;
			this.collapsiblePanel2.TitleText = "Contact List";
			// 
			// linkLabel3
			// 
			this.linkLabel3.Location = new System.Drawing.Point (8, 30);
			this.linkLabel3.Name = "linkLabel3";
			this.linkLabel3.Size = new System.Drawing.Size (118, 16);
			this.linkLabel3.TabIndex = 1;
			this.linkLabel3.TabStop = true;
			this.linkLabel3.Text = "Manage Contact List";
			this.linkLabel3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel3_LinkClicked);
			// 
			// linkLabel6
			// 
			this.linkLabel6.Location = new System.Drawing.Point (8, 56);
			this.linkLabel6.Name = "linkLabel6";
			this.linkLabel6.Size = new System.Drawing.Size (118, 16);
			this.linkLabel6.TabIndex = 1;
			this.linkLabel6.TabStop = true;
			this.linkLabel6.Text = "Manage Groups";
			this.linkLabel6.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel6_LinkClicked);
			// 
			// collapsiblePanel1
			// 
			this.collapsiblePanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.collapsiblePanel1.BackColor = System.Drawing.Color.AliceBlue;
			this.collapsiblePanel1.Controls.Add (this.linkLabel1);
			this.collapsiblePanel1.Controls.Add (this.linkLabel2);
			this.collapsiblePanel1.Controls.Add (this.linkLabel4);
			this.collapsiblePanel1.Controls.Add (this.linkLabel5);
			this.collapsiblePanel1.EndColour = System.Drawing.Color.FromArgb ((byte) (199), (byte) (212), (byte) (247));
			this.collapsiblePanel1.Image = null;
			this.collapsiblePanel1.Location = new System.Drawing.Point (8, 8);
			this.collapsiblePanel1.Name = "collapsiblePanel1";
			this.collapsiblePanel1.PanelState = Selrotia.NetSoul.UI.PanelBar.PanelState.Expanded;
			this.collapsiblePanel1.Size = new System.Drawing.Size (136, 128);
			this.collapsiblePanel1.StartColour = System.Drawing.Color.White;
			this.collapsiblePanel1.TabIndex = 0;
			this.collapsiblePanel1.TitleFont = new System.Drawing.Font ("Tahoma", 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.collapsiblePanel1.TitleFontColour = System.Drawing.Color.Goldenrod;
			this.collapsiblePanel1.TitleText = "General";
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point (8, 34);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size (118, 16);
			this.linkLabel1.TabIndex = 1;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Connection";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel1_LinkClicked);
			// 
			// linkLabel2
			// 
			this.linkLabel2.Location = new System.Drawing.Point (8, 56);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size (118, 16);
			this.linkLabel2.TabIndex = 1;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "Chat Windows Style";
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel2_LinkClicked);
			// 
			// linkLabel4
			// 
			this.linkLabel4.Location = new System.Drawing.Point (8, 80);
			this.linkLabel4.Name = "linkLabel4";
			this.linkLabel4.Size = new System.Drawing.Size (118, 16);
			this.linkLabel4.TabIndex = 1;
			this.linkLabel4.TabStop = true;
			this.linkLabel4.Text = "Miscellaneous";
			this.linkLabel4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel4_LinkClicked);
			// 
			// linkLabel5
			// 
			this.linkLabel5.Location = new System.Drawing.Point (8, 104);
			this.linkLabel5.Name = "linkLabel5";
			this.linkLabel5.Size = new System.Drawing.Size (118, 16);
			this.linkLabel5.TabIndex = 1;
			this.linkLabel5.TabStop = true;
			this.linkLabel5.Text = "Sounds";
			this.linkLabel5.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler (this.linkLabel5_LinkClicked);
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add (this.tabPage1);
			this.tabControl1.Controls.Add (this.tabPage4);
			this.tabControl1.Controls.Add (this.tabPage5);
			this.tabControl1.Controls.Add (this.tabPage2);
			this.tabControl1.Controls.Add (this.tabPage3);
			this.tabControl1.Controls.Add (this.tabPage6);
			this.tabControl1.HotTrack = true;
			this.tabControl1.Location = new System.Drawing.Point (166, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size (422, 330);
			this.tabControl1.TabIndex = 4;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler (this.tabControl1_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add (this.groupBox8);
			this.tabPage1.Controls.Add (this.groupBox2);
			this.tabPage1.Controls.Add (this.groupBox1);
			this.tabPage1.Location = new System.Drawing.Point (4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size (414, 301);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "A";
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add (this.comboBoxProxyType);
			this.groupBox8.Controls.Add (this.label19);
			this.groupBox8.Controls.Add (this.textBoxProxyHost);
			this.groupBox8.Controls.Add (this.label20);
			this.groupBox8.Controls.Add (this.textBoxProxyUser);
			this.groupBox8.Controls.Add (this.label21);
			this.groupBox8.Controls.Add (this.textBoxProxyPass);
			this.groupBox8.Controls.Add (this.label22);
			this.groupBox8.Location = new System.Drawing.Point (6, 182);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size (404, 114);
			this.groupBox8.TabIndex = 8;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Proxy";
			// 
			// comboBoxProxyType
			// 
			this.comboBoxProxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxProxyType.Items.AddRange (new object[] {
				"None",
				"Socks5"
			});
			this.comboBoxProxyType.Location = new System.Drawing.Point (124, 16);
			this.comboBoxProxyType.Name = "comboBoxProxyType";
			this.comboBoxProxyType.Size = new System.Drawing.Size (121, 21);
			this.comboBoxProxyType.TabIndex = 0;
			this.comboBoxProxyType.SelectedIndexChanged += new System.EventHandler (this.comboBoxProxyType_SelectedIndexChanged);
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point (10, 18);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size (100, 16);
			this.label19.TabIndex = 4;
			this.label19.Text = "Proxy type :";
			// 
			// textBoxProxyHost
			// 
			this.textBoxProxyHost.Location = new System.Drawing.Point (124, 40);
			this.textBoxProxyHost.Name = "textBoxProxyHost";
			this.textBoxProxyHost.Size = new System.Drawing.Size (250, 20);
			this.textBoxProxyHost.TabIndex = 0;
			this.textBoxProxyHost.Text = "";
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point (10, 42);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size (100, 16);
			this.label20.TabIndex = 1;
			this.label20.Text = "Host :";
			// 
			// textBoxProxyUser
			// 
			this.textBoxProxyUser.Location = new System.Drawing.Point (124, 64);
			this.textBoxProxyUser.Name = "textBoxProxyUser";
			this.textBoxProxyUser.Size = new System.Drawing.Size (250, 20);
			this.textBoxProxyUser.TabIndex = 0;
			this.textBoxProxyUser.Text = "";
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point (10, 66);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size (100, 16);
			this.label21.TabIndex = 1;
			this.label21.Text = "Username :";
			// 
			// textBoxProxyPass
			// 
			this.textBoxProxyPass.Font = new System.Drawing.Font ("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.textBoxProxyPass.Location = new System.Drawing.Point (124, 88);
			this.textBoxProxyPass.Name = "textBoxProxyPass";
			this.textBoxProxyPass.PasswordChar = '*';
			this.textBoxProxyPass.Size = new System.Drawing.Size (250, 18);
			this.textBoxProxyPass.TabIndex = 0;
			this.textBoxProxyPass.Text = "";
			// 
			// label22
			// 
			this.label22.Location = new System.Drawing.Point (10, 90);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size (100, 16);
			this.label22.TabIndex = 1;
			this.label22.Text = "Password :";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add (this.label18);
			this.groupBox2.Controls.Add (this.label7);
			this.groupBox2.Controls.Add (this.label6);
			this.groupBox2.Controls.Add (this.label13);
			this.groupBox2.Controls.Add (this.textBox4);
			this.groupBox2.Controls.Add (this.textBox5);
			this.groupBox2.Controls.Add (this.textBox6);
			this.groupBox2.Location = new System.Drawing.Point (6, 68);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size (404, 112);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Login / Pass :";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point (120, 84);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size (244, 26);
			this.label18.TabIndex = 5;
			this.label18.Text = "Note: The %L sequence is  translated into your current location, if known.";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point (8, 64);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size (100, 16);
			this.label7.TabIndex = 4;
			this.label7.Text = "Location : ";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point (8, 20);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size (100, 16);
			this.label6.TabIndex = 4;
			this.label6.Text = "Login :";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point (8, 42);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size (100, 16);
			this.label13.TabIndex = 4;
			this.label13.Text = "Socks Password : ";
			// 
			// textBox4
			// 
			this.textBox4.Location = new System.Drawing.Point (120, 18);
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size (104, 20);
			this.textBox4.TabIndex = 2;
			this.textBox4.Text = "someone_m";
			// 
			// textBox5
			// 
			this.textBox5.BackColor = System.Drawing.Color.White;
			this.textBox5.Location = new System.Drawing.Point (120, 40);
			this.textBox5.Name = "textBox5";
			this.textBox5.PasswordChar = '*';
			this.textBox5.Size = new System.Drawing.Size (104, 20);
			this.textBox5.TabIndex = 2;
			this.textBox5.Text = "";
			// 
			// textBox6
			// 
			this.textBox6.Location = new System.Drawing.Point (120, 62);
			this.textBox6.Name = "textBox6";
			this.textBox6.Size = new System.Drawing.Size (280, 20);
			this.textBox6.TabIndex = 2;
			this.textBox6.Text = "Home with .netSoul";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add (this.label1);
			this.groupBox1.Controls.Add (this.textBox1);
			this.groupBox1.Controls.Add (this.label2);
			this.groupBox1.Controls.Add (this.textBox2);
			this.groupBox1.Location = new System.Drawing.Point (6, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size (404, 66);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Connection Parameters :";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point (8, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (100, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "NetSoul Server :";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point (120, 18);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size (250, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "ns-server.school.example";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point (8, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size (100, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Port :";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point (120, 40);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size (250, 20);
			this.textBox2.TabIndex = 0;
			this.textBox2.Text = "4242";
			// 
			// tabPage4
			// 
			this.tabPage4.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage4.Controls.Add (this.groupBox5);
			this.tabPage4.Location = new System.Drawing.Point (4, 25);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size (414, 301);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "C";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add (this.label4);
			this.groupBox5.Controls.Add (this.buttonEx12);
			this.groupBox5.Controls.Add (this.panel1);
			this.groupBox5.Controls.Add (this.checkBox5);
			this.groupBox5.Controls.Add (this.label9);
			this.groupBox5.Controls.Add (this.trackBar1);
			this.groupBox5.Controls.Add (this.checkBox3);
			this.groupBox5.Controls.Add (this.checkBox2);
			this.groupBox5.Controls.Add (this.checkBox6);
			this.groupBox5.Controls.Add (this.checkBoxAllowMultipleInstance);
			this.groupBox5.Controls.Add (this.checkBox8);
			this.groupBox5.Controls.Add (this.checkBox9);
			this.groupBox5.Controls.Add (this.buttonEx13);
			this.groupBox5.Controls.Add (this.label10);
			this.groupBox5.Controls.Add (this.buttonEx14);
			this.groupBox5.Controls.Add (this.panel2);
			this.groupBox5.Controls.Add (this.checkBox10);
			this.groupBox5.Controls.Add (this.checkBox11);
			this.groupBox5.Controls.Add (this.checkBox4);
			this.groupBox5.Controls.Add (this.checkBox12);
			this.groupBox5.Controls.Add (this.checkBox13);
			this.groupBox5.Controls.Add (this.checkBox14);
			this.groupBox5.Controls.Add (this.checkBox15);
			this.groupBox5.Controls.Add (this.checkBox16);
			this.groupBox5.Controls.Add (this.checkBox17);
			this.groupBox5.Controls.Add (this.checkBoxZLockFullScreen);
			this.groupBox5.Controls.Add (this.checkBoxShowMultipleLogins);
			this.groupBox5.Location = new System.Drawing.Point (8, 8);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size (396, 286);
			this.groupBox5.TabIndex = 4;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Options";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point (18, 230);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size (100, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Caption bar Color :";
			this.label4.Visible = false;
			// 
			// buttonEx12
			// 
			this.buttonEx12.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx12.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx12.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx12.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx12.ButtonImage = null;
			this.buttonEx12.FillColor1 = System.Drawing.Color.White;
			this.buttonEx12.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx12.Location = new System.Drawing.Point (120, 228);
			this.buttonEx12.Name = "buttonEx12";
			this.buttonEx12.ShowSelectionBorder = true;
			this.buttonEx12.Size = new System.Drawing.Size (50, 20);
			this.buttonEx12.TabIndex = 6;
			this.buttonEx12.Text = "Color 1";
			this.buttonEx12.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx12.TextColor2 = System.Drawing.Color.White;
			this.buttonEx12.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx12.Visible = false;
			this.buttonEx12.Click += new System.EventHandler (this.buttonEx12_Click);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point (18, 250);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size (368, 10);
			this.panel1.TabIndex = 5;
			this.panel1.Visible = false;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler (this.panel1_Paint);
			// 
			// checkBox5
			// 
			this.checkBox5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox5.Location = new System.Drawing.Point (16, 44);
			this.checkBox5.Name = "checkBox5";
			this.checkBox5.Size = new System.Drawing.Size (190, 18);
			this.checkBox5.TabIndex = 4;
			this.checkBox5.Text = "Hide Offline Contacts";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point (13, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size (56, 16);
			this.label9.TabIndex = 1;
			this.label9.Text = "Opacity :";
			// 
			// trackBar1
			// 
			this.trackBar1.AutoSize = false;
			this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
			this.trackBar1.Location = new System.Drawing.Point (72, 24);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size (316, 15);
			this.trackBar1.TabIndex = 0;
			this.trackBar1.TickFrequency = 5;
			this.trackBar1.Value = 100;
			this.trackBar1.ValueChanged += new System.EventHandler (this.trackBar1_ValueChanged);
			// 
			// checkBox3
			// 
			this.checkBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox3.Location = new System.Drawing.Point (16, 152);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size (190, 16);
			this.checkBox3.TabIndex = 3;
			this.checkBox3.Text = "Start Minimized";
			// 
			// checkBox2
			// 
			this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox2.Location = new System.Drawing.Point (16, 132);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size (190, 16);
			this.checkBox2.TabIndex = 3;
			this.checkBox2.Text = "Always On Top";
			// 
			// checkBox6
			// 
			this.checkBox6.Enabled = false;
			this.checkBox6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox6.Location = new System.Drawing.Point (16, 88);
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.Size = new System.Drawing.Size (190, 18);
			this.checkBox6.TabIndex = 4;
			this.checkBox6.Text = "Tek1 Option : Infinite Log ... :-)";
			this.toolTip1.SetToolTip (this.checkBox6, "Enabled Infinite log for Tek1. ($129.99), nope, kidding ... ;-)");
			// 
			// checkBoxAllowMultipleInstance
			// 
			this.checkBoxAllowMultipleInstance.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxAllowMultipleInstance.Location = new System.Drawing.Point (208, 44);
			this.checkBoxAllowMultipleInstance.Name = "checkBoxAllowMultipleInstance";
			this.checkBoxAllowMultipleInstance.Size = new System.Drawing.Size (184, 18);
			this.checkBoxAllowMultipleInstance.TabIndex = 4;
			this.checkBoxAllowMultipleInstance.Text = "Allow multiple instances";
			// 
			// checkBox8
			// 
			this.checkBox8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox8.Location = new System.Drawing.Point (208, 66);
			this.checkBox8.Name = "checkBox8";
			this.checkBox8.Size = new System.Drawing.Size (184, 18);
			this.checkBox8.TabIndex = 4;
			this.checkBox8.Text = "Save Password";
			// 
			// checkBox9
			// 
			this.checkBox9.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox9.Location = new System.Drawing.Point (16, 66);
			this.checkBox9.Name = "checkBox9";
			this.checkBox9.Size = new System.Drawing.Size (190, 18);
			this.checkBox9.TabIndex = 4;
			this.checkBox9.Text = "Start With Windows";
			this.checkBox9.CheckedChanged += new System.EventHandler (this.checkBox9_CheckedChanged);
			// 
			// buttonEx13
			// 
			this.buttonEx13.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx13.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx13.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx13.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx13.ButtonImage = null;
			this.buttonEx13.FillColor1 = System.Drawing.Color.White;
			this.buttonEx13.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx13.Location = new System.Drawing.Point (172, 228);
			this.buttonEx13.Name = "buttonEx13";
			this.buttonEx13.ShowSelectionBorder = true;
			this.buttonEx13.Size = new System.Drawing.Size (50, 20);
			this.buttonEx13.TabIndex = 6;
			this.buttonEx13.Text = "Color 2";
			this.buttonEx13.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx13.TextColor2 = System.Drawing.Color.White;
			this.buttonEx13.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx13.Visible = false;
			this.buttonEx13.Click += new System.EventHandler (this.buttonEx13_Click);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point (18, 266);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size (122, 16);
			this.label10.TabIndex = 7;
			this.label10.Text = "List Background Color : ";
			this.label10.Visible = false;
			// 
			// buttonEx14
			// 
			this.buttonEx14.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx14.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx14.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx14.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx14.ButtonImage = null;
			this.buttonEx14.FillColor1 = System.Drawing.Color.White;
			this.buttonEx14.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx14.Location = new System.Drawing.Point (146, 264);
			this.buttonEx14.Name = "buttonEx14";
			this.buttonEx14.ShowSelectionBorder = true;
			this.buttonEx14.Size = new System.Drawing.Size (50, 20);
			this.buttonEx14.TabIndex = 6;
			this.buttonEx14.Text = "Color";
			this.buttonEx14.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx14.TextColor2 = System.Drawing.Color.White;
			this.buttonEx14.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx14.Visible = false;
			this.buttonEx14.Click += new System.EventHandler (this.buttonEx14_Click);
			// 
			// panel2
			// 
			this.panel2.Location = new System.Drawing.Point (202, 268);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size (184, 10);
			this.panel2.TabIndex = 5;
			this.panel2.Visible = false;
			this.panel2.Paint += new System.Windows.Forms.PaintEventHandler (this.panel2_Paint);
			// 
			// checkBox10
			// 
			this.checkBox10.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox10.Location = new System.Drawing.Point (16, 110);
			this.checkBox10.Name = "checkBox10";
			this.checkBox10.Size = new System.Drawing.Size (190, 18);
			this.checkBox10.TabIndex = 4;
			this.checkBox10.Text = "Group Multiple Locations Contacts";
			this.toolTip1.SetToolTip (this.checkBox10, "When Enabled, contacts that are logged at several locations will be grouped.");
			// 
			// checkBox11
			// 
			this.checkBox11.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox11.Location = new System.Drawing.Point (16, 172);
			this.checkBox11.Name = "checkBox11";
			this.checkBox11.Size = new System.Drawing.Size (190, 16);
			this.checkBox11.TabIndex = 3;
			this.checkBox11.Text = "Check For New Versions";
			// 
			// checkBox4
			// 
			this.checkBox4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox4.Location = new System.Drawing.Point (208, 88);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size (184, 18);
			this.checkBox4.TabIndex = 4;
			this.checkBox4.Text = "Use Standard Windows";
			this.toolTip1.SetToolTip (this.checkBox4, "When activated, .netsoul messages windows will have the standard Windows look. Oth" +
					"erwise, they\'ll be skinned.");
			this.checkBox4.Click += new System.EventHandler (this.checkBox4_Click);
			// 
			// checkBox12
			// 
			this.checkBox12.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox12.Location = new System.Drawing.Point (208, 110);
			this.checkBox12.Name = "checkBox12";
			this.checkBox12.Size = new System.Drawing.Size (184, 18);
			this.checkBox12.TabIndex = 4;
			this.checkBox12.Text = "Close with Cross";
			this.toolTip1.SetToolTip (this.checkBox12, "When activated, dotnetSoul will close instead of minimizing when you click on Ca" +
					"ption bar close button.");
			// 
			// checkBox13
			// 
			this.checkBox13.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox13.Location = new System.Drawing.Point (208, 132);
			this.checkBox13.Name = "checkBox13";
			this.checkBox13.Size = new System.Drawing.Size (184, 16);
			this.checkBox13.TabIndex = 4;
			this.checkBox13.Text = "Disable Smileys";
			this.toolTip1.SetToolTip (this.checkBox13, "Disables the smileys in messages ... why would anybody want to do that ???");
			// 
			// checkBox14
			// 
			this.checkBox14.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox14.Location = new System.Drawing.Point (208, 152);
			this.checkBox14.Name = "checkBox14";
			this.checkBox14.Size = new System.Drawing.Size (184, 16);
			this.checkBox14.TabIndex = 4;
			this.checkBox14.Text = "Popup New Windows";
			this.toolTip1.SetToolTip (this.checkBox14, "When checked, new chat windows will pop on foreground.");
			// 
			// checkBox15
			// 
			this.checkBox15.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox15.Location = new System.Drawing.Point (208, 172);
			this.checkBox15.Name = "checkBox15";
			this.checkBox15.Size = new System.Drawing.Size (184, 16);
			this.checkBox15.TabIndex = 4;
			this.checkBox15.Text = "Ask Location when Signing In";
			this.toolTip1.SetToolTip (this.checkBox15, "When checked, dotnetSoul will ask user to enter location for 10 seconds before c" +
					"onnecting.");
			// 
			// checkBox16
			// 
			this.checkBox16.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox16.Location = new System.Drawing.Point (16, 192);
			this.checkBox16.Name = "checkBox16";
			this.checkBox16.Size = new System.Drawing.Size (190, 16);
			this.checkBox16.TabIndex = 3;
			this.checkBox16.Text = "Display Contact\'s Pictures";
			// 
			// checkBox17
			// 
			this.checkBox17.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox17.Location = new System.Drawing.Point (232, 228);
			this.checkBox17.Name = "checkBox17";
			this.checkBox17.Size = new System.Drawing.Size (146, 18);
			this.checkBox17.TabIndex = 4;
			this.checkBox17.Text = "Enable Logging";
			this.toolTip1.SetToolTip (this.checkBox17, "When checked, new chat windows will pop on foreground.");
			this.checkBox17.Visible = false;
			// 
			// checkBoxZLockFullScreen
			// 
			this.checkBoxZLockFullScreen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxZLockFullScreen.Location = new System.Drawing.Point (208, 192);
			this.checkBoxZLockFullScreen.Name = "checkBoxZLockFullScreen";
			this.checkBoxZLockFullScreen.Size = new System.Drawing.Size (184, 16);
			this.checkBoxZLockFullScreen.TabIndex = 4;
			this.checkBoxZLockFullScreen.Text = "ZLock on FullScreen application";
			this.toolTip1.SetToolTip (this.checkBoxZLockFullScreen, "When checked, dotnetSoul will ask user to enter location for 10 seconds before c" +
					"onnecting.");
			// 
			// checkBoxShowMultipleLogins
			// 
			this.checkBoxShowMultipleLogins.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxShowMultipleLogins.Location = new System.Drawing.Point (16, 212);
			this.checkBoxShowMultipleLogins.Name = "checkBoxShowMultipleLogins";
			this.checkBoxShowMultipleLogins.Size = new System.Drawing.Size (190, 16);
			this.checkBoxShowMultipleLogins.TabIndex = 3;
			this.checkBoxShowMultipleLogins.Text = "Show Multiple Logins in ContactList";
			// 
			// tabPage5
			// 
			this.tabPage5.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage5.Controls.Add (this.groupBox4);
			this.tabPage5.Location = new System.Drawing.Point (4, 25);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size (414, 301);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "D";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add (this.buttonEx5);
			this.groupBox4.Controls.Add (this.checkBox1);
			this.groupBox4.Controls.Add (this.listView2);
			this.groupBox4.Controls.Add (this.buttonEx6);
			this.groupBox4.Location = new System.Drawing.Point (8, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size (396, 284);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Sounds :";
			// 
			// buttonEx5
			// 
			this.buttonEx5.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx5.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx5.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx5.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx5.ButtonImage = null;
			this.buttonEx5.FillColor1 = System.Drawing.Color.White;
			this.buttonEx5.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx5.Location = new System.Drawing.Point (310, 226);
			this.buttonEx5.Name = "buttonEx5";
			this.buttonEx5.ShowSelectionBorder = true;
			this.buttonEx5.Size = new System.Drawing.Size (76, 23);
			this.buttonEx5.TabIndex = 7;
			this.buttonEx5.Text = "Preview";
			this.buttonEx5.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx5.TextColor2 = System.Drawing.Color.White;
			this.buttonEx5.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx5.Click += new System.EventHandler (this.buttonEx5_Click);
			// 
			// checkBox1
			// 
			this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox1.Location = new System.Drawing.Point (18, 228);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.TabIndex = 6;
			this.checkBox1.Text = "Disable Sound";
			// 
			// listView2
			// 
			this.listView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView2.Columns.AddRange (new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader3,
				this.columnHeader4
			});
			this.listView2.Font = new System.Drawing.Font ("Arial", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.listView2.FullRowSelect = true;
			this.listView2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView2.Location = new System.Drawing.Point (8, 20);
			this.listView2.MultiSelect = false;
			this.listView2.Name = "listView2";
			this.listView2.Size = new System.Drawing.Size (378, 200);
			this.listView2.SmallImageList = this.imageList1;
			this.listView2.TabIndex = 4;
			this.listView2.View = System.Windows.Forms.View.Details;
			this.listView2.DoubleClick += new System.EventHandler (this.listView2_DoubleClick);
			this.listView2.SelectedIndexChanged += new System.EventHandler (this.listView2_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Event";
			this.columnHeader3.Width = 125;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "File";
			this.columnHeader4.Width = 180;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size (16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject ("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// buttonEx6
			// 
			this.buttonEx6.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx6.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx6.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx6.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx6.ButtonImage = null;
			this.buttonEx6.FillColor1 = System.Drawing.Color.White;
			this.buttonEx6.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx6.Location = new System.Drawing.Point (310, 252);
			this.buttonEx6.Name = "buttonEx6";
			this.buttonEx6.ShowSelectionBorder = true;
			this.buttonEx6.Size = new System.Drawing.Size (76, 23);
			this.buttonEx6.TabIndex = 7;
			this.buttonEx6.Text = "Browse ...";
			this.buttonEx6.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx6.TextColor2 = System.Drawing.Color.White;
			this.buttonEx6.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx6.Click += new System.EventHandler (this.buttonEx6_Click);
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Controls.Add (this.label23);
			this.tabPage2.Controls.Add (this.label17);
			this.tabPage2.Controls.Add (this.textBoxStylesDir);
			this.tabPage2.Controls.Add (this.buttonOpenStylesDir);
			this.tabPage2.Controls.Add (this.label16);
			this.tabPage2.Controls.Add (this.label12);
			this.tabPage2.Controls.Add (this.label14);
			this.tabPage2.Controls.Add (this.htmlZoneControl1);
			this.tabPage2.Controls.Add (this.comboBoxCSSFiles);
			this.tabPage2.Location = new System.Drawing.Point (4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size (414, 301);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "B";
			// 
			// label23
			// 
			this.label23.Font = new System.Drawing.Font ("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.label23.Location = new System.Drawing.Point (6, 266);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size (50, 32);
			this.label23.TabIndex = 7;
			this.label23.Text = "Note :";
			this.label23.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point (56, 266);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size (354, 32);
			this.label17.TabIndex = 6;
			this.label17.Text = "Updating the selected Style Sheet file automatically updates this preview as wel" +
			"l as all opened Chat Windows.";
			// 
			// textBoxStylesDir
			// 
			this.textBoxStylesDir.Location = new System.Drawing.Point (108, 4);
			this.textBoxStylesDir.Name = "textBoxStylesDir";
			this.textBoxStylesDir.ReadOnly = true;
			this.textBoxStylesDir.Size = new System.Drawing.Size (222, 20);
			this.textBoxStylesDir.TabIndex = 4;
			this.textBoxStylesDir.Text = "textBox10";
			// 
			// buttonOpenStylesDir
			// 
			this.buttonOpenStylesDir.Location = new System.Drawing.Point (332, 4);
			this.buttonOpenStylesDir.Name = "buttonOpenStylesDir";
			this.buttonOpenStylesDir.Size = new System.Drawing.Size (76, 20);
			this.buttonOpenStylesDir.TabIndex = 5;
			this.buttonOpenStylesDir.Text = "&Open";
			this.buttonOpenStylesDir.Click += new System.EventHandler (this.buttonOpenStylesDir_Click);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point (8, 6);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size (98, 18);
			this.label16.TabIndex = 0;
			this.label16.Text = "Styles Directory :";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point (8, 30);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size (98, 18);
			this.label12.TabIndex = 0;
			this.label12.Text = "Style Sheet :";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point (6, 52);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size (52, 16);
			this.label14.TabIndex = 3;
			this.label14.Text = "Preview :";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// htmlZoneControl1
			// 
			this.htmlZoneControl1.CSSFile = null;
			this.htmlZoneControl1.HtmlText = null;
			this.htmlZoneControl1.Location = new System.Drawing.Point (4, 68);
			this.htmlZoneControl1.Name = "htmlZoneControl1";
			this.htmlZoneControl1.Size = new System.Drawing.Size (406, 196);
			this.htmlZoneControl1.TabIndex = 2;
			// 
			// comboBoxCSSFiles
			// 
			this.comboBoxCSSFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCSSFiles.Location = new System.Drawing.Point (108, 28);
			this.comboBoxCSSFiles.Name = "comboBoxCSSFiles";
			this.comboBoxCSSFiles.Size = new System.Drawing.Size (302, 21);
			this.comboBoxCSSFiles.TabIndex = 1;
			this.comboBoxCSSFiles.SelectedIndexChanged += new System.EventHandler (this.comboBoxCSSFiles_SelectedIndexChanged);
			// 
			// tabPage3
			// 
			this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage3.Controls.Add (this.groupBox3);
			this.tabPage3.Location = new System.Drawing.Point (4, 25);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size (414, 301);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "E";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add (this.tabControl2);
			this.groupBox3.Location = new System.Drawing.Point (4, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size (400, 286);
			this.groupBox3.TabIndex = 10;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Contact List Options ";
			// 
			// tabControl2
			// 
			this.tabControl2.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl2.Controls.Add (this.tabPage7);
			this.tabControl2.Controls.Add (this.tabPage8);
			this.tabControl2.Location = new System.Drawing.Point (4, 18);
			this.tabControl2.Name = "tabControl2";
			this.tabControl2.SelectedIndex = 0;
			this.tabControl2.Size = new System.Drawing.Size (392, 262);
			this.tabControl2.TabIndex = 9;
			// 
			// tabPage7
			// 
			this.tabPage7.Controls.Add (this.listView1);
			this.tabPage7.Controls.Add (this.textBox3);
			this.tabPage7.Controls.Add (this.label5);
			this.tabPage7.Controls.Add (this.buttonEx7);
			this.tabPage7.Controls.Add (this.buttonEx8);
			this.tabPage7.Controls.Add (this.buttonEx9);
			this.tabPage7.Controls.Add (this.buttonEx19);
			this.tabPage7.Location = new System.Drawing.Point (4, 25);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Size = new System.Drawing.Size (384, 233);
			this.tabPage7.TabIndex = 0;
			this.tabPage7.Text = "Contact List";
			// 
			// listView1
			// 
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView1.Columns.AddRange (new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2
			});
			this.listView1.Font = new System.Drawing.Font ("Arial", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.listView1.FullRowSelect = true;
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.Location = new System.Drawing.Point (5, 6);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size (227, 220);
			this.listView1.SmallImageList = this.imageList1;
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 85;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Alias";
			this.columnHeader2.Width = 80;
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point (248, 26);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size (110, 20);
			this.textBox3.TabIndex = 5;
			this.textBox3.Text = "";
			this.textBox3.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.textBox3_KeyPress);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point (248, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size (40, 16);
			this.label5.TabIndex = 6;
			this.label5.Text = "Login : ";
			// 
			// buttonEx7
			// 
			this.buttonEx7.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx7.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx7.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx7.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx7.ButtonImage = null;
			this.buttonEx7.FillColor1 = System.Drawing.Color.White;
			this.buttonEx7.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx7.Location = new System.Drawing.Point (244, 52);
			this.buttonEx7.Name = "buttonEx7";
			this.buttonEx7.ShowSelectionBorder = true;
			this.buttonEx7.Size = new System.Drawing.Size (130, 24);
			this.buttonEx7.TabIndex = 6;
			this.buttonEx7.Text = "Add";
			this.buttonEx7.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx7.TextColor2 = System.Drawing.Color.White;
			this.buttonEx7.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx7.Click += new System.EventHandler (this.buttonEx7_Click);
			// 
			// buttonEx8
			// 
			this.buttonEx8.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx8.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx8.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx8.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx8.ButtonImage = null;
			this.buttonEx8.FillColor1 = System.Drawing.Color.White;
			this.buttonEx8.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx8.Location = new System.Drawing.Point (244, 80);
			this.buttonEx8.Name = "buttonEx8";
			this.buttonEx8.ShowSelectionBorder = true;
			this.buttonEx8.Size = new System.Drawing.Size (130, 24);
			this.buttonEx8.TabIndex = 6;
			this.buttonEx8.Text = "Remove";
			this.buttonEx8.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx8.TextColor2 = System.Drawing.Color.White;
			this.buttonEx8.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx8.Click += new System.EventHandler (this.buttonEx8_Click);
			// 
			// buttonEx9
			// 
			this.buttonEx9.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx9.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx9.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx9.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx9.ButtonImage = null;
			this.buttonEx9.FillColor1 = System.Drawing.Color.White;
			this.buttonEx9.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx9.Location = new System.Drawing.Point (244, 108);
			this.buttonEx9.Name = "buttonEx9";
			this.buttonEx9.ShowSelectionBorder = true;
			this.buttonEx9.Size = new System.Drawing.Size (130, 24);
			this.buttonEx9.TabIndex = 6;
			this.buttonEx9.Text = "Import From bNetSoul";
			this.buttonEx9.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx9.TextColor2 = System.Drawing.Color.White;
			this.buttonEx9.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx9.Click += new System.EventHandler (this.buttonEx9_Click);
			// 
			// buttonEx19
			// 
			this.buttonEx19.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx19.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx19.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx19.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx19.ButtonImage = null;
			this.buttonEx19.FillColor1 = System.Drawing.Color.White;
			this.buttonEx19.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx19.Location = new System.Drawing.Point (244, 136);
			this.buttonEx19.Name = "buttonEx19";
			this.buttonEx19.ShowSelectionBorder = true;
			this.buttonEx19.Size = new System.Drawing.Size (130, 24);
			this.buttonEx19.TabIndex = 6;
			this.buttonEx19.Text = "Export";
			this.buttonEx19.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx19.TextColor2 = System.Drawing.Color.White;
			this.buttonEx19.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx19.Visible = false;
			this.buttonEx19.Click += new System.EventHandler (this.buttonEx19_Click);
			// 
			// tabPage8
			// 
			this.tabPage8.Controls.Add (this.textBox8);
			this.tabPage8.Controls.Add (this.label11);
			this.tabPage8.Controls.Add (this.buttonEx15);
			this.tabPage8.Controls.Add (this.listView4);
			this.tabPage8.Controls.Add (this.buttonEx16);
			this.tabPage8.Location = new System.Drawing.Point (4, 25);
			this.tabPage8.Name = "tabPage8";
			this.tabPage8.Size = new System.Drawing.Size (384, 233);
			this.tabPage8.TabIndex = 1;
			this.tabPage8.Text = "Ignore List";
			// 
			// textBox8
			// 
			this.textBox8.Location = new System.Drawing.Point (256, 24);
			this.textBox8.Name = "textBox8";
			this.textBox8.Size = new System.Drawing.Size (110, 20);
			this.textBox8.TabIndex = 7;
			this.textBox8.Text = "";
			this.textBox8.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.textBox8_KeyPress);
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point (256, 6);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size (40, 16);
			this.label11.TabIndex = 8;
			this.label11.Text = "Login : ";
			// 
			// buttonEx15
			// 
			this.buttonEx15.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx15.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx15.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx15.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx15.ButtonImage = null;
			this.buttonEx15.FillColor1 = System.Drawing.Color.White;
			this.buttonEx15.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx15.Location = new System.Drawing.Point (252, 50);
			this.buttonEx15.Name = "buttonEx15";
			this.buttonEx15.ShowSelectionBorder = true;
			this.buttonEx15.Size = new System.Drawing.Size (130, 24);
			this.buttonEx15.TabIndex = 5;
			this.buttonEx15.Text = "Add";
			this.buttonEx15.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx15.TextColor2 = System.Drawing.Color.White;
			this.buttonEx15.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx15.Click += new System.EventHandler (this.buttonEx15_Click);
			// 
			// listView4
			// 
			this.listView4.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.listView4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView4.Columns.AddRange (new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader6,
				this.columnHeader7
			});
			this.listView4.Font = new System.Drawing.Font ("Arial", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.listView4.FullRowSelect = true;
			this.listView4.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView4.Location = new System.Drawing.Point (4, 2);
			this.listView4.Name = "listView4";
			this.listView4.Size = new System.Drawing.Size (234, 226);
			this.listView4.SmallImageList = this.imageList1;
			this.listView4.TabIndex = 4;
			this.listView4.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Name";
			this.columnHeader6.Width = 93;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Alias";
			this.columnHeader7.Width = 80;
			// 
			// buttonEx16
			// 
			this.buttonEx16.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx16.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx16.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx16.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx16.ButtonImage = null;
			this.buttonEx16.FillColor1 = System.Drawing.Color.White;
			this.buttonEx16.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx16.Location = new System.Drawing.Point (252, 78);
			this.buttonEx16.Name = "buttonEx16";
			this.buttonEx16.ShowSelectionBorder = true;
			this.buttonEx16.Size = new System.Drawing.Size (130, 24);
			this.buttonEx16.TabIndex = 5;
			this.buttonEx16.Text = "Remove";
			this.buttonEx16.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx16.TextColor2 = System.Drawing.Color.White;
			this.buttonEx16.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx16.Click += new System.EventHandler (this.buttonEx16_Click);
			// 
			// tabPage6
			// 
			this.tabPage6.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage6.Controls.Add (this.groupBox7);
			this.tabPage6.Location = new System.Drawing.Point (4, 25);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Size = new System.Drawing.Size (414, 301);
			this.tabPage6.TabIndex = 5;
			this.tabPage6.Text = "F";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add (this.label15);
			this.groupBox7.Controls.Add (this.listViewGroups);
			this.groupBox7.Controls.Add (this.textBox7);
			this.groupBox7.Controls.Add (this.buttonAddGroup);
			this.groupBox7.Controls.Add (this.buttonRemoveGroup);
			this.groupBox7.Controls.Add (this.buttonGroupMoveUp);
			this.groupBox7.Controls.Add (this.buttonGroupMoveDown);
			this.groupBox7.Location = new System.Drawing.Point (8, 8);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size (396, 284);
			this.groupBox7.TabIndex = 9;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Groups :";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point (284, 22);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size (88, 16);
			this.label15.TabIndex = 10;
			this.label15.Text = "Group Name :";
			// 
			// listViewGroups
			// 
			this.listViewGroups.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.listViewGroups.Columns.AddRange (new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader5
			});
			this.listViewGroups.Font = new System.Drawing.Font ("Arial", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.listViewGroups.FullRowSelect = true;
			this.listViewGroups.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewGroups.HideSelection = false;
			this.listViewGroups.Location = new System.Drawing.Point (10, 22);
			this.listViewGroups.MultiSelect = false;
			this.listViewGroups.Name = "listViewGroups";
			this.listViewGroups.Size = new System.Drawing.Size (262, 252);
			this.listViewGroups.SmallImageList = this.imageList1;
			this.listViewGroups.TabIndex = 6;
			this.listViewGroups.View = System.Windows.Forms.View.Details;
			this.listViewGroups.SelectedIndexChanged += new System.EventHandler (this.listViewGroups_SelectedIndexChanged);
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Group Name";
			this.columnHeader5.Width = 190;
			// 
			// textBox7
			// 
			this.textBox7.Location = new System.Drawing.Point (284, 40);
			this.textBox7.Name = "textBox7";
			this.textBox7.Size = new System.Drawing.Size (102, 20);
			this.textBox7.TabIndex = 9;
			this.textBox7.Text = "";
			this.textBox7.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.textBox7_KeyPress);
			// 
			// buttonAddGroup
			// 
			this.buttonAddGroup.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonAddGroup.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonAddGroup.BorderColor3 = System.Drawing.Color.White;
			this.buttonAddGroup.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonAddGroup.ButtonImage = null;
			this.buttonAddGroup.FillColor1 = System.Drawing.Color.White;
			this.buttonAddGroup.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonAddGroup.Location = new System.Drawing.Point (284, 64);
			this.buttonAddGroup.Name = "buttonAddGroup";
			this.buttonAddGroup.ShowSelectionBorder = true;
			this.buttonAddGroup.Size = new System.Drawing.Size (102, 24);
			this.buttonAddGroup.TabIndex = 6;
			this.buttonAddGroup.Text = "Add";
			this.buttonAddGroup.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonAddGroup.TextColor2 = System.Drawing.Color.White;
			this.buttonAddGroup.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonAddGroup.Click += new System.EventHandler (this.buttonAddGroup_Click);
			// 
			// buttonRemoveGroup
			// 
			this.buttonRemoveGroup.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonRemoveGroup.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonRemoveGroup.BorderColor3 = System.Drawing.Color.White;
			this.buttonRemoveGroup.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonRemoveGroup.ButtonImage = null;
			this.buttonRemoveGroup.FillColor1 = System.Drawing.Color.White;
			this.buttonRemoveGroup.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonRemoveGroup.Location = new System.Drawing.Point (284, 92);
			this.buttonRemoveGroup.Name = "buttonRemoveGroup";
			this.buttonRemoveGroup.ShowSelectionBorder = true;
			this.buttonRemoveGroup.Size = new System.Drawing.Size (102, 24);
			this.buttonRemoveGroup.TabIndex = 6;
			this.buttonRemoveGroup.Text = "Remove";
			this.buttonRemoveGroup.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonRemoveGroup.TextColor2 = System.Drawing.Color.White;
			this.buttonRemoveGroup.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonRemoveGroup.Click += new System.EventHandler (this.buttonRemoveGroup_Click);
			// 
			// buttonGroupMoveUp
			// 
			this.buttonGroupMoveUp.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonGroupMoveUp.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonGroupMoveUp.BorderColor3 = System.Drawing.Color.White;
			this.buttonGroupMoveUp.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonGroupMoveUp.ButtonImage = null;
			this.buttonGroupMoveUp.FillColor1 = System.Drawing.Color.White;
			this.buttonGroupMoveUp.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonGroupMoveUp.Location = new System.Drawing.Point (284, 126);
			this.buttonGroupMoveUp.Name = "buttonGroupMoveUp";
			this.buttonGroupMoveUp.ShowSelectionBorder = true;
			this.buttonGroupMoveUp.Size = new System.Drawing.Size (102, 24);
			this.buttonGroupMoveUp.TabIndex = 6;
			this.buttonGroupMoveUp.Text = "Move Up";
			this.buttonGroupMoveUp.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonGroupMoveUp.TextColor2 = System.Drawing.Color.White;
			this.buttonGroupMoveUp.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonGroupMoveUp.Click += new System.EventHandler (this.buttonGroupMoveUp_Click);
			// 
			// buttonGroupMoveDown
			// 
			this.buttonGroupMoveDown.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonGroupMoveDown.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonGroupMoveDown.BorderColor3 = System.Drawing.Color.White;
			this.buttonGroupMoveDown.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonGroupMoveDown.ButtonImage = null;
			this.buttonGroupMoveDown.FillColor1 = System.Drawing.Color.White;
			this.buttonGroupMoveDown.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonGroupMoveDown.Location = new System.Drawing.Point (284, 154);
			this.buttonGroupMoveDown.Name = "buttonGroupMoveDown";
			this.buttonGroupMoveDown.ShowSelectionBorder = true;
			this.buttonGroupMoveDown.Size = new System.Drawing.Size (102, 24);
			this.buttonGroupMoveDown.TabIndex = 6;
			this.buttonGroupMoveDown.Text = "Move Down";
			this.buttonGroupMoveDown.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonGroupMoveDown.TextColor2 = System.Drawing.Color.White;
			this.buttonGroupMoveDown.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonGroupMoveDown.Click += new System.EventHandler (this.buttonGroupMoveDown_Click);
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point (6, 378);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size (584, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = ".NetSoul  1.00 member_a@school.example";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point (160, 4);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size (430, 26);
			this.label8.TabIndex = 5;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Wav files (*.wav)|*.wav|All files (*.*)|*.*";
			this.openFileDialog1.RestoreDirectory = true;
			this.openFileDialog1.Title = "Select Sound File";
			// 
			// buttonEx1
			// 
			this.buttonEx1.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx1.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx1.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx1.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx1.ButtonImage = null;
			this.buttonEx1.FillColor1 = System.Drawing.Color.White;
			this.buttonEx1.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx1.Location = new System.Drawing.Point (246, 346);
			this.buttonEx1.Name = "buttonEx1";
			this.buttonEx1.ShowSelectionBorder = true;
			this.buttonEx1.Size = new System.Drawing.Size (100, 24);
			this.buttonEx1.TabIndex = 6;
			this.buttonEx1.Text = "OK + Reconnect";
			this.buttonEx1.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx1.TextColor2 = System.Drawing.Color.White;
			this.buttonEx1.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx1.Click += new System.EventHandler (this.buttonEx1_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonOk.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonOk.BorderColor3 = System.Drawing.Color.White;
			this.buttonOk.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonOk.ButtonImage = null;
			this.buttonOk.FillColor1 = System.Drawing.Color.White;
			this.buttonOk.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonOk.Location = new System.Drawing.Point (350, 346);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.ShowSelectionBorder = true;
			this.buttonOk.Size = new System.Drawing.Size (76, 24);
			this.buttonOk.TabIndex = 6;
			this.buttonOk.Text = "OK";
			this.buttonOk.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonOk.TextColor2 = System.Drawing.Color.White;
			this.buttonOk.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonOk.Click += new System.EventHandler (this.buttonEx2_Click);
			// 
			// buttonEx3
			// 
			this.buttonEx3.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx3.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx3.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx3.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx3.ButtonImage = null;
			this.buttonEx3.FillColor1 = System.Drawing.Color.White;
			this.buttonEx3.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx3.Location = new System.Drawing.Point (430, 346);
			this.buttonEx3.Name = "buttonEx3";
			this.buttonEx3.ShowSelectionBorder = true;
			this.buttonEx3.Size = new System.Drawing.Size (76, 24);
			this.buttonEx3.TabIndex = 6;
			this.buttonEx3.Text = "Cancel";
			this.buttonEx3.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx3.TextColor2 = System.Drawing.Color.White;
			this.buttonEx3.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx3.Click += new System.EventHandler (this.buttonEx3_Click);
			// 
			// buttonEx4
			// 
			this.buttonEx4.BorderColor1 = System.Drawing.Color.FromArgb ((byte) (132), (byte) (150), (byte) (206));
			this.buttonEx4.BorderColor2 = System.Drawing.Color.FromArgb ((byte) (90), (byte) (109), (byte) (165));
			this.buttonEx4.BorderColor3 = System.Drawing.Color.White;
			this.buttonEx4.BorderColor4 = System.Drawing.Color.FromArgb ((byte) (189), (byte) (203), (byte) (239));
			this.buttonEx4.ButtonImage = null;
			this.buttonEx4.FillColor1 = System.Drawing.Color.White;
			this.buttonEx4.FillColor2 = System.Drawing.Color.FromArgb ((byte) (222), (byte) (223), (byte) (247));
			this.buttonEx4.Location = new System.Drawing.Point (512, 346);
			this.buttonEx4.Name = "buttonEx4";
			this.buttonEx4.ShowSelectionBorder = true;
			this.buttonEx4.Size = new System.Drawing.Size (76, 24);
			this.buttonEx4.TabIndex = 6;
			this.buttonEx4.Text = "Apply";
			this.buttonEx4.TextColor1 = System.Drawing.Color.FromArgb ((byte) (82), (byte) (134), (byte) (206));
			this.buttonEx4.TextColor2 = System.Drawing.Color.White;
			this.buttonEx4.Text2Offset = new System.Drawing.Point (1, 1);
			this.buttonEx4.Click += new System.EventHandler (this.buttonEx4_Click);
			// 
			// Options
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size (596, 397);
			this.Controls.Add (this.buttonEx1);
			this.Controls.Add (this.label8);
			this.Controls.Add (this.label3);
			this.Controls.Add (this.tabControl1);
			this.Controls.Add (this.collapsiblePanelBar1);
			this.Controls.Add (this.buttonOk);
			this.Controls.Add (this.buttonEx3);
			this.Controls.Add (this.buttonEx4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.Load += new System.EventHandler (this.Options_Load);
			((System.ComponentModel.ISupportInitialize) (this.collapsiblePanelBar1)).EndInit ();
			this.collapsiblePanelBar1.ResumeLayout (false);
			this.collapsiblePanel2.ResumeLayout (false);
			this.collapsiblePanel1.ResumeLayout (false);
			this.tabControl1.ResumeLayout (false);
			this.tabPage1.ResumeLayout (false);
			this.groupBox8.ResumeLayout (false);
			this.groupBox2.ResumeLayout (false);
			this.groupBox1.ResumeLayout (false);
			this.tabPage4.ResumeLayout (false);
			this.groupBox5.ResumeLayout (false);
			((System.ComponentModel.ISupportInitialize) (this.trackBar1)).EndInit ();
			this.tabPage5.ResumeLayout (false);
			this.groupBox4.ResumeLayout (false);
			this.tabPage2.ResumeLayout (false);
			this.tabPage3.ResumeLayout (false);
			this.groupBox3.ResumeLayout (false);
			this.tabControl2.ResumeLayout (false);
			this.tabPage7.ResumeLayout (false);
			this.tabPage8.ResumeLayout (false);
			this.tabPage6.ResumeLayout (false);
			this.groupBox7.ResumeLayout (false);
			this.ResumeLayout (false);
		}
		#endregion

		/// <summary>
		/// Index 0 is tabPage1, the connection, login and proxy page. Changing SelectedIndex raises
		/// tabControl1_SelectedIndexChanged, which reloads all the lists.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			tabControl1.SelectedIndex = 0;
		}
		/// <summary>
		/// Index 3 is tabPage2, the style sheet page with the HTML preview.
		/// </summary>
		private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			tabControl1.SelectedIndex = 3;
		}
		private void linkLabel3_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Indexes follow the order in which pages are added to tabControl1. Index 4 is
			// tabPage3, the contact list page.
			tabControl1.SelectedIndex = 4;
		}
		/// <summary>
		/// Index 1 is tabPage4, the miscellaneous check boxes and the opacity bar.
		/// </summary>
		private void linkLabel4_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			tabControl1.SelectedIndex = 1;
		}
		/// <summary>
		/// Index 2 is tabPage5, the sound event list.
		/// </summary>
		private void linkLabel5_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			tabControl1.SelectedIndex = 2;
		}
		private void linkLabel6_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Index 5 is tabPage6, the groups page.
			tabControl1.SelectedIndex = 5;
		}

		/// <summary>
		/// Runs when the form is first shown. It reads the Run key first, then the client's
		/// connection settings, then the GUI settings, and the proxy fields last.
		/// </summary>
		private void Options_Load(object sender, System.EventArgs e)
		{
			// A value named "dotnetSoul" under the per-user Run key is what marks "Start With
			// Windows".
			RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
			// GetValue returns null when the value is absent, and the box then stays unchecked.
			string val = (string) key.GetValue("dotnetSoul");
			key.Close();
			if (val != null)
			{
				// Checking the box here raises checkBox9_CheckedChanged, which rewrites the Run
				// value with the current executable path.
				checkBox9.Checked = true;
			}
			// A stored password of "0" leaves the login and password boxes at their designer
			// values.
			if (nsClient.Configuration.Password != "0")
			{
				textBox4.Text = nsClient.Configuration.Login;
				textBox5.Text = nsClient.Configuration.Password;
			}
			// The style sheets are set up before the other fields. At this point the combo box has
			// no selection, so UpdateStyleSheets falls back to the saved ChatWindowCSS value.
			InitStyleSheets();
			textBox1.Text = nsClient.Configuration.Server;
			textBox6.Text = nsClient.Configuration.Location;
			// Port is an integer, and formatting it gives the text that ApplyChanges parses back
			// with int.Parse.
			textBox2.Text = String.Format("{0}",nsClient.Configuration.Port);
			// Opacity from 0.0 to 1.0 maps to the 0–100 track bar. The cast truncates, so 0.857
			// becomes 85.
			trackBar1.Value = (int) (m_MainForm.Configuration.Opacity * 100);
			checkBox2.Checked = m_MainForm.Configuration.AlwaysOnTop;
			checkBox1.Checked = m_MainForm.Configuration.DisableSounds;
			checkBox3.Checked = m_MainForm.Configuration.MinimizeOnStartup;
			checkBox5.Checked = m_MainForm.Configuration.HideOfflineContacts;
			checkBoxAllowMultipleInstance.Checked = m_MainForm.Configuration.AllowMultipleInstances;
			checkBox8.Checked = m_MainForm.Configuration.SavePassword;
			checkBox10.Checked = m_MainForm.Configuration.GroupUsers;
			checkBox11.Checked = m_MainForm.Configuration.CheckForNewVersions;
			checkBox4.Checked = m_MainForm.Configuration.UseStandardMessageWindows;
			checkBox12.Checked = m_MainForm.Configuration.ExitWithCross;
			checkBox13.Checked = m_MainForm.Configuration.DisableSmileys;
			checkBox14.Checked = m_MainForm.Configuration.PopupNewWindowsToFront;
			checkBox15.Checked = m_MainForm.Configuration.AskLocationWhenSigningUp;
			checkBox16.Checked = m_MainForm.Configuration.DisplayPicture;
			checkBox17.Checked = m_MainForm.Configuration.EnableLogging;
			checkBoxZLockFullScreen.Checked = m_MainForm.Configuration.ZLockOnFullScreen;
			label14.Font = m_MainForm.Configuration.MessageFont;
			label16.Font = m_MainForm.Configuration.ContactListFont;
			// The footer label shows the main form's version string in place of its designer text.
			label3.Text = m_MainForm.VersionString;
			checkBoxShowMultipleLogins.Checked = m_MainForm.Configuration.ShowMultipleLogins;

			// The combo items must stay in the same order as ConnectMethod, because the index is
			// cast straight to and from the enum. Setting it also runs
			// comboBoxProxyType_SelectedIndexChanged.
			this.comboBoxProxyType.SelectedIndex = (int)nsClient.Configuration.ConnectMethod;
			// Host and port are edited as one "host:port" string. ApplyChanges splits them back
			// apart.
			this.textBoxProxyHost.Text = nsClient.Configuration.ProxyAddress + ":" + nsClient.Configuration.ProxyPort;
			this.textBoxProxyUser.Text = nsClient.Configuration.ProxyUsername;
			this.textBoxProxyPass.Text = nsClient.Configuration.ProxyPassword;


		}
		/// <summary>
		/// Public, and called after each contact edit and on every tab switch. Each row shows the
		/// login with image 0, and the alias goes in the second column.
		/// </summary>
		public void LoadContactList()
		{
			System.Windows.Forms.ListViewItem item;
			// The user list is shared with the client, so it is read under its SyncRoot while the
			// view is rebuilt.
			lock (m_MainForm.NsClient.UserList.SyncRoot)
			{
				listView1.Items.Clear();
				foreach(Selrotia.NetSoul.Core.UserContainer container in nsClient.UserList)
				{
					item = new System.Windows.Forms.ListViewItem(container.Login, 0);
					item.SubItems.Add(container.Alias);
					listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {item});
				}
			}
		}
		/// <summary>
		/// Rebuilds the ignore view from the chat window manager's list, one row per login, with no
		/// alias column filled. No lock is taken here.
		/// </summary>
		private void LoadIgnoreList()
		{
			listView4.Items.Clear();
			foreach(Selrotia.NetSoul.Core.User user in m_MainForm.ChatWindowManager.IgnoreList)
			{
				System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(user.Login, 0);
				listView4.Items.AddRange(new System.Windows.Forms.ListViewItem[] {item});
			}
		}

		/// <summary>
		/// Every tab switch reloads all four lists from their sources.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			LoadContactList();
			LoadSoundList();
			LoadGroupList();
			LoadIgnoreList();
		}
		/// <summary>
		/// Rows are added in nsClient.Groups order. The move handlers depend on this, because they
		/// match a row's position to a position in the collection.
		/// </summary>
		private void LoadGroupList()
		{
			System.Windows.Forms.ListViewItem item;
			listViewGroups.Items.Clear();
			foreach(Selrotia.NetSoul.Core.Group group in nsClient.Groups)
			{
				// Every group row uses image 8 of imageList1.
				item = new System.Windows.Forms.ListViewItem(group.Name, 8);
				listViewGroups.Items.AddRange(new System.Windows.Forms.ListViewItem[] {item});
			}
		}

		private void LoadSoundList()
		{
			listView2.Items.Clear();
			// Row i is SoundEventList[i]. The preview and browse handlers depend on this row
			// order.
			for (int i=0;i<m_MainForm.SoundHandler.SoundEventList.Length;++i)
			{
				// Image 6 is for an event that has a file. It is replaced by 7 below when Filename
				// is empty.
				int index = 6;
				// The icon shows whether a sound file is assigned to the event.
				if (m_MainForm.SoundHandler.SoundEventList[i].Filename.Length == 0)
				{
					index = 7;
				}
				System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(m_MainForm.SoundHandler.SoundEventList[i].EventName, index);
				// The loop expects every Filename to be non-null, since Length is read on it
				// above.
				item.SubItems.Add(m_MainForm.SoundHandler.SoundEventList[i].Filename);
				listView2.Items.AddRange(new System.Windows.Forms.ListViewItem[] {item});
			}

		}

		/// <summary>
		/// Writes every control back into the client and GUI configurations in a single pass, then
		/// persists and applies them. It is called by Apply, OK and OK + Reconnect.
		/// </summary>
		private void ApplyChanges()
		{
			// Login and password are stored exactly as shown. If Options_Load left the designer
			// defaults in place, those defaults are written back.
			nsClient.Configuration.Login = textBox4.Text;
			nsClient.Configuration.Password = textBox5.Text;
			nsClient.Configuration.Server = textBox1.Text;
			// A port that is not a number throws here, before any later setting is stored.
			nsClient.Configuration.Port = int.Parse(textBox2.Text);
			nsClient.Configuration.Location = textBox6.Text;
			// The check box is also written into the GUI configuration further down.
			nsClient.Configuration.SavePassword = checkBox8.Checked;
			nsClient.Configuration.ConnectMethod = (Selrotia.NetSoul.Core.ConnectMethod)comboBoxProxyType.SelectedIndex;
			nsClient.Configuration.ProxyUsername = this.textBoxProxyUser.Text;
			nsClient.Configuration.ProxyPassword = this.textBoxProxyPass.Text;
			
			// "gate:1080" gives address "gate" and port 1080. Text without a colon keeps the
			// previous port.
			string[] addrportarray = textBoxProxyHost.Text.Split(':');
			// Text that starts with a colon, such as ":1080", leaves the address empty.
			nsClient.Configuration.ProxyAddress = addrportarray[0];
			if (addrportarray.Length > 1)
			{
				// Parts after a second colon are ignored, so "h:1:2" stores port 1. A non-numeric
				// port throws after the earlier settings have already been stored.
				nsClient.Configuration.ProxyPort = int.Parse(addrportarray[1]);
			}

			// This is null when no style sheet is selected.
			m_MainForm.Configuration.ChatWindowCSS = comboBoxCSSFiles.SelectedItem as string;
			m_MainForm.Configuration.AlwaysOnTop = checkBox2.Checked;
			m_MainForm.Configuration.DisableSounds = checkBox1.Checked;
			m_MainForm.Configuration.MinimizeOnStartup = checkBox3.Checked;
			m_MainForm.Configuration.HideOfflineContacts = checkBox5.Checked;
			m_MainForm.Configuration.SavePassword = checkBox8.Checked;
			m_MainForm.Configuration.GroupUsers = checkBox10.Checked;
			m_MainForm.Configuration.CheckForNewVersions = checkBox11.Checked;
			// The fonts are taken from the preview labels that Options_Load and the font handlers
			// set.
			m_MainForm.Configuration.MessageFont = label14.Font;
			m_MainForm.Configuration.ContactListFont = label16.Font;
			m_MainForm.Configuration.UseStandardMessageWindows = checkBox4.Checked;
			m_MainForm.Configuration.ExitWithCross = checkBox12.Checked;
			m_MainForm.Configuration.DisableSmileys = checkBox13.Checked;
			m_MainForm.Configuration.PopupNewWindowsToFront = checkBox14.Checked;
			m_MainForm.Configuration.AskLocationWhenSigningUp = checkBox15.Checked;
			m_MainForm.Configuration.DisplayPicture = checkBox16.Checked;
			m_MainForm.Configuration.EnableLogging = checkBox17.Checked;
			m_MainForm.Configuration.ZLockOnFullScreen = checkBoxZLockFullScreen.Checked;
			m_MainForm.Configuration.AllowMultipleInstances = checkBoxAllowMultipleInstance.Checked;
			m_MainForm.Configuration.ShowMultipleLogins = checkBoxShowMultipleLogins.Checked;
			// Contact and group edits are sent first. The GUI configuration is then saved, and
			// only after that applied to the main form.
			SaveUserGroupsChanges();
			m_MainForm.SaveGUIConfiguration();
			m_MainForm.ApplyOptionChanges();
		}
		private void SaveUserGroupsChanges()
		{
			// The flag is not cleared here, so each later Apply, OK or Cancel in this dialog
			// uploads again. Nothing is sent while disconnected.
			if (_userGroupsChanged)
			{
				if (m_MainForm.NsClient.IsConnected)
				{
					// The upload is requested before the contact list refresh. Both calls go
					// through the same client object.
					m_MainForm.NsClient.BeginUploadUserListToServer();
					nsClient.BeginRefreshContactList();

				}
			}
		}

		/// <summary>
		/// Enter in the login box adds the contact exactly as the Add button does. The key is not
		/// marked as handled.
		/// </summary>
		private void textBox3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// The handler does not read its event args, so null is passed.
				buttonEx7_Click(sender, null);
			}
		}

		/// <summary>
		/// Records the row index of the selected sound event. MultiSelect is off, so at most one
		/// row is ever selected.
		/// </summary>
		private void listView2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listView2.SelectedItems.Count > 0)
			{
				System.Windows.Forms.ListViewItem item = listView2.SelectedItems[0];
				CurrentSoundIndex = item.Index;
			}
		}

		private void trackBar1_ValueChanged(object sender, System.EventArgs e)
		{
			// A value of 0 is skipped so the main window never becomes fully transparent. The
			// change is live and is not undone by Cancel. For example, 75 becomes 0.75.
			if (trackBar1.Value != 0)
			{
				// Dragging the bar to 0 leaves the window at whatever opacity the previous value
				// set.
				m_MainForm.Opacity = trackBar1.Value / 100.0;
			}
		}

		/// <summary>
		/// Enter adds the group and then empties the box. The Add button on its own leaves the text
		/// in place.
		/// </summary>
		private void textBox7_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				buttonAddGroup_Click(sender, null);
				textBox7.Text = "";
			}
		}

		private void button9_Click(object sender, System.EventArgs e)
		{
		
		}

		private void button8_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Fires both on user clicks and when Options_Load checks the box, so opening the dialog
		/// rewrites the Run value whenever one exists.
		/// </summary>
		private void checkBox9_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The key is opened writable. The value name must match the one read in
				// Options_Load. Any registry failure is swallowed, so the box can disagree with
				// the registry.
				RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				if (checkBox9.Checked)
				{
					// The stored path is the startup folder plus a fixed executable name. For
					// example, "C:\App" gives "C:\App\NetSoul.exe".
					key.SetValue("dotnetSoul", Application.StartupPath + "\\NetSoul.exe");
				}
				else
				{
					// DeleteValue throws when the value is absent, and the catch below absorbs
					// that.
					key.DeleteValue("dotnetSoul");
				}
				key.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Applies without closing, so the dialog stays open for further edits. The change flag
		/// stays raised.
		/// </summary>
		private void buttonEx4_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();
		}

		private void buttonEx3_Click(object sender, System.EventArgs e)
		{
			// Contact and group edits already changed the client's lists in memory, so Cancel
			// still uploads them. Only the form settings are discarded.
			SaveUserGroupsChanges();
			this.Close();
		}

		/// <summary>
		/// Handler of the OK button (buttonOk). It applies the changes and then closes.
		/// </summary>
		private void buttonEx2_Click(object sender, System.EventArgs e)
		{
			ApplyChanges(); 
			this.Close();
		}

		private void buttonEx1_Click(object sender, System.EventArgs e)
		{
			ApplyChanges(); 
			// Reconnect runs after ApplyChanges, so it sees the server, port, login and proxy
			// values just written to the client configuration.
			m_MainForm.Reconnect();
			this.Close();
		}

		private void buttonEx5_Click(object sender, System.EventArgs e)
		{
			// The selected row index is cast to SoundEvents, so the event list order must match
			// the enum order. With no row ever selected, the index is 0.
			m_MainForm.SoundHandler.Play((SoundEvents) CurrentSoundIndex);
		}

		/// <summary>
		/// The file dialog opens even when no row is selected, and the chosen file is then dropped.
		/// The list is rebuilt either way, which also clears the selection.
		/// </summary>
		private void buttonEx6_Click(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK && listView2.SelectedItems.Count > 0)
			{
				System.Windows.Forms.ListViewItem item = listView2.SelectedItems[0];
				// The file is assigned straight into the SoundEventList entry, so the change takes
				// effect at once and Cancel does not undo it.
				m_MainForm.SoundHandler.SoundEventList[item.Index].Filename = openFileDialog1.FileName;
			}
			LoadSoundList();
		}

		private void buttonEx7_Click(object sender, System.EventArgs e)
		{
			lock (m_MainForm.NsClient.UserList.SyncRoot)
			{
				if (textBox3.Text.Length > 0)
				{
					// A newly added contact uses the login as its alias too.
					nsClient.UserList.Add(new Selrotia.NetSoul.Core.UserContainer(textBox3.Text, textBox3.Text, ""));
				}			
				textBox3.Text = "";
				// The flag is raised even when the box was empty and nothing was added, so a later
				// Apply still uploads.
				_userGroupsChanged = true;
				LoadContactList();
			}
		}

		private void buttonEx8_Click(object sender, System.EventArgs e)
		{
			lock (m_MainForm.NsClient.UserList.SyncRoot)
			{
				if (listView1.SelectedItems.Count > 0)
				{
					System.Windows.Forms.ListViewItem item = listView1.SelectedItems[0];
					if (MessageBox.Show(this, "Remove contact : " + item.Text + " from contact list ?", ".netSoul",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						// The row's Text is the login column that LoadContactList fills, so it
						// finds the matching container.
						Selrotia.NetSoul.Core.UserContainer container = nsClient.UserList.GetContainerFromLogin(item.Text) ;
						nsClient.UserList.Remove(container);
					}
				}
				// Raised even when no row was selected or the user answered No.
				_userGroupsChanged = true;
				LoadContactList();
			}
		}

		/// <summary>
		/// Imports contacts from another client's registry setup key, adding each one as a new
		/// container. Logins already in the list are not checked for.
		/// </summary>
		private void buttonEx9_Click(object sender, System.EventArgs e)
		{
			lock (m_MainForm.NsClient.UserList.SyncRoot)
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\bNetSoul\\setup");
				if (key == null)
				{
					// With no key, the method returns before the flag is raised or the list is
					// reloaded.
					return;
				}
				// A missing value gives an empty string, which splits into one empty entry and
				// adds nothing.
				string contactList = (string) key.GetValue("contact-list", "");
				key.Close();
			
				// Entries are separated by ':' and fields within an entry by ';'. For example,
				// "a;b:c;d" gives two entries. An entry without a second field is skipped.
				string[] contacts = contactList.Split(':');
				foreach(string contact in contacts)
				{
					string[] detail = contact.Split(';');
					if (detail[0].Length > 0 && detail.Length > 1)
					{
						// The fields are passed in reverse order: the second field first, the
						// first field second.
						nsClient.UserList.Add(new Selrotia.NetSoul.Core.UserContainer(detail[1], detail[0], ""));
					}
				}
				_userGroupsChanged = true;
				LoadContactList();
			}
		}

		/// <summary>
		/// An empty name, or a name already present, returns early without raising the change flag.
		/// </summary>
		private void buttonAddGroup_Click(object sender, System.EventArgs e)
		{
			lock (m_MainForm.NsClient.UserList.SyncRoot)
			{
				if (textBox7.Text.Length == 0)
				{
					return;
				}
				// Duplicate group names are ignored. The comparison is case-sensitive.
				foreach(Selrotia.NetSoul.Core.Group group in nsClient.Groups)
				{
					if (group.Name == textBox7.Text)
					{
						return;
					}
				}
				nsClient.Groups.Add(new Selrotia.NetSoul.Core.Group(textBox7.Text));
				_userGroupsChanged = true;
				LoadGroupList();
			}
		}

		/// <summary>
		/// Removes the first group whose name equals the row's text. Unlike the add and move
		/// handlers, this one takes no lock.
		/// </summary>
		private void buttonRemoveGroup_Click(object sender, System.EventArgs e)
		{
			if (listViewGroups.SelectedItems.Count == 0)
			{
				return;
			}
			System.Windows.Forms.ListViewItem item = listViewGroups.SelectedItems[0];
			if (MessageBox.Show(this, "Remove Group : " + item.Text + " from contact list ?", ".netSoul",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				foreach(Selrotia.NetSoul.Core.Group group in nsClient.Groups)
				{
					if (group.Name == item.Text)
					{
						nsClient.Groups.Remove(group);
						// Leaving the loop right after Remove avoids continuing an enumeration
						// over a collection that has just been modified.
						break;
					}
				}
				// Raised after a confirmed Yes, even if no group with that name was found.
				_userGroupsChanged = true;
				LoadGroupList();
			}

		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Both gradient stops come from the stored message window colours. The panel repaints
			// when either colour button invalidates it.
			LinearGradientBrush lgb = new LinearGradientBrush(new Rectangle(0,0,panel1.Width,20), m_MainForm.Configuration.Colors.MessageWindowColor1, m_MainForm.Configuration.Colors.MessageWindowColor2, LinearGradientMode.Horizontal);
			// The brush rectangle is 20 pixels tall while the panel is 10. A horizontal blend
			// varies only across the width, so the height difference does not show.
			g.FillRectangle(lgb, 0,0,panel1.Width, panel1.Height);
		}

		/// <summary>
		/// Writes the colour straight into the GUI configuration, so Cancel does not revert it. The
		/// panel repaints even when the dialog is cancelled.
		/// </summary>
		private void buttonEx12_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.OK == colorDialog1.ShowDialog())
			{
				m_MainForm.Configuration.Colors.MessageWindowColor1 = colorDialog1.Color;
			}
			panel1.Invalidate();
		}

		/// <summary>
		/// Sets the gradient's end colour. It shares colorDialog1 with the other colour buttons, so
		/// the dialog opens on the last colour picked.
		/// </summary>
		private void buttonEx13_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.OK == colorDialog1.ShowDialog())
			{
				m_MainForm.Configuration.Colors.MessageWindowColor2 = colorDialog1.Color;
			}
			panel1.Invalidate();
		}

		/// <summary>
		/// Sets the list background colour and repaints panel2, whose fill shows that colour.
		/// </summary>
		private void buttonEx14_Click(object sender, System.EventArgs e)
		{
			if (DialogResult.OK == colorDialog1.ShowDialog())
			{
				m_MainForm.Configuration.Colors.ListBackgroundColor = colorDialog1.Color;
			}
			panel2.Invalidate();		
		}

		private void panel2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Both stops use the same colour, so the fill is solid.
			LinearGradientBrush lgb = new LinearGradientBrush(new Rectangle(0,0,Width,20), m_MainForm.Configuration.Colors.ListBackgroundColor, m_MainForm.Configuration.Colors.ListBackgroundColor, LinearGradientMode.Horizontal);
			g.FillRectangle(lgb, 0,0,panel2.Width, panel2.Height);
		}

		private void buttonEx15_Click(object sender, System.EventArgs e)
		{
			// These fixed logins can never be added to the ignore list; the method returns without
			// a message.
			if (textBox8.Text == "member_a" || textBox8.Text == "member_b" || textBox8.Text == "member_c" ||
				textBox8.Text == "member_d" || textBox8.Text == "member_e" || textBox8.Text == "member_f" || textBox8.Text == "member_g")
			{
				return;
			}

			if (MessageBox.Show(this, "Add contact : " + textBox8.Text + " to IgnoreList ?", ".netSoul",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				// Every user added from this dialog is created with false as the second
				// constructor argument.
				Selrotia.NetSoul.Core.User user = new Selrotia.NetSoul.Core.User(textBox8.Text, false);
				m_MainForm.ChatWindowManager.IgnoreList.Add(user);
			}

			// The box is cleared and the view rebuilt whether or not the user confirmed.
			textBox8.Text = "";
			LoadIgnoreList();
		}

		/// <summary>
		/// Enter goes through the Add handler, so the same blocked logins and the same confirmation
		/// prompt apply.
		/// </summary>
		private void textBox8_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				buttonEx15_Click(sender, null);
			}
		}

		private void buttonEx16_Click(object sender, System.EventArgs e)
		{
			if (listView4.SelectedItems.Count > 0)
			{
				System.Windows.Forms.ListViewItem item = listView4.SelectedItems[0];
				if (MessageBox.Show(this, "Remove contact : " + item.Text + " from IgnoreList ?", ".netSoul",MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// LoadIgnoreList builds each row from user.Login, so the row text is the login
					// used for this lookup.
					Selrotia.NetSoul.Core.User user = m_MainForm.ChatWindowManager.GetIgnoredUser(item.Text);
					m_MainForm.ChatWindowManager.IgnoreList.Remove(user);
				}
			}
			LoadIgnoreList();
		}

		private void buttonEx17_Click(object sender, System.EventArgs e)
		{
			// The chosen font is kept on the label, and ApplyChanges saves it from there.
			fontDialog1.Font = label14.Font;
			// The dialog result is not checked. On cancel, fontDialog1.Font still holds the
			// label's own font, so the label keeps that font.
			fontDialog1.ShowDialog();
			// The label text takes the name of the font in use before the dialog, because Font is
			// replaced only on the next line.
			label14.Text = label14.Font.Name;
			label14.Font = fontDialog1.Font;
		}

		/// <summary>
		/// Same flow as buttonEx17_Click, for the contact list font held on label16. It also uses
		/// fontDialog1.
		/// </summary>
		private void buttonEx18_Click(object sender, System.EventArgs e)
		{
			fontDialog1.Font = label16.Font;
			fontDialog1.ShowDialog();
			label16.Text = label16.Font.Name;
			label16.Font = fontDialog1.Font;
		}

		/// <summary>
		/// Double-clicking a sound row runs the same steps as the Browse button.
		/// </summary>
		private void listView2_DoubleClick(object sender, System.EventArgs e)
		{
			if (openFileDialog1.ShowDialog() == DialogResult.OK && listView2.SelectedItems.Count > 0)
			{
				System.Windows.Forms.ListViewItem item = listView2.SelectedItems[0];
				m_MainForm.SoundHandler.SoundEventList[item.Index].Filename = openFileDialog1.FileName;
			}
			LoadSoundList();		
		}

		private void checkBox4_Click(object sender, System.EventArgs e)
		{
			// Click is raised after the box has toggled, so Checked already shows the new state.
			// Setting Checked from Options_Load does not raise Click, so loading shows no warning.
			if (checkBox4.Checked)
			{
				// The warning is shown only when the option is being turned on.
				MessageBox.Show("This option requires the restart of dotnetSoul in case you already have active chat windows", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// RegistryKey has no save method, so this handler opens the application's key through the
		/// raw API and writes it to a hive file.
		/// </summary>
		private void buttonEx19_Click(object sender, System.EventArgs e)
		{
			uint HKEY_CURRENT_USER = 0x80000001;
			uint KEY_QUERY_VALUE = 0x0001;
			uint KEY_ENUMERATE_SUB_KEYS = 0x0008;
			uint KEY_NOTIFY = 0x0010;
			uint READ_CONTROL = 0x00020000;
			// 0x1 | 0x8 | 0x10 | 0x20000 = 0x20019, the read access mask.
			uint KEY_READ = KEY_QUERY_VALUE | KEY_ENUMERATE_SUB_KEYS | KEY_NOTIFY | READ_CONTROL;
			int result;
			// The returned code is 0 on success. Only this code is written to the console, and the
			// result of RegSaveKey is discarded.
			int error = RegOpenKeyEx(HKEY_CURRENT_USER, "Software\\dotnetSoul", 0, KEY_READ, out result);
			// The key is saved as a hive file in the process's current directory, not the
			// application folder.
			RegSaveKey(result, Environment.CurrentDirectory + "\\Contacts.reg", 0);
			System.Console.WriteLine("RegOpenKeyEx returned " + error);
			// The change flag is raised here, although no contact or group was edited.
			_userGroupsChanged = true;
		}

		/// <summary>
		/// Opens a subkey under a root key. The new handle comes back through hKeyResult, and the
		/// return value is a Win32 error code.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("advapi32.dll")]
		public static extern int RegOpenKeyEx(uint hKey, string subKey, uint options, uint sam, out int hKeyResult);
		/// <summary>
		/// Writes the key and all its subkeys to the named file. Passing 0 as the last argument
		/// asks for default security on that file.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("advapi32.dll")]
		public static extern long RegSaveKey(int hKey, string lpFile, uint lpSecurityAttributes);

		private void buttonGroupMoveDown_Click(object sender, System.EventArgs e)
		{
			// This handler relies on the list rows being in the same order as nsClient.Groups, as
			// LoadGroupList builds them.
			lock (nsClient.UserList.SyncRoot)
			{
				if (listViewGroups.SelectedIndices.Count == 0)
				{
					return;
				}
				// idx follows the position of each group during the scan. The first group whose
				// name matches the selected row is the one that moves.
				int idx = 0;
				foreach(Selrotia.NetSoul.Core.Group group in nsClient.Groups)
				{
					if (group.Name == listViewGroups.SelectedItems[0].Text)
					{
						// The Move Down button is disabled on the last row, so idx + 1 stays in
						// range.
						nsClient.Groups[idx] = nsClient.Groups[idx + 1];
						// For example, with groups A, B, C and B selected, idx is 1. Groups
						// becomes A, C, B, and the row is re-inserted at index 2.
						nsClient.Groups[idx + 1] = group;

						// The row is cloned, removed and re-inserted. Selecting the clone raises
						// SelectedIndexChanged, which recomputes the button states.
						System.Windows.Forms.ListViewItem item = listViewGroups.SelectedItems[0].Clone() as System.Windows.Forms.ListViewItem;
						listViewGroups.SelectedItems[0].Remove();
						listViewGroups.Items.Insert(idx + 1, item);
						item.Selected = true;
						_userGroupsChanged = true;
						// Writing to an index mid-foreach invalidates the enumerator, so the loop
						// must stop here.
						break;
					}
					idx++;
				}
			}
		}

		private void buttonGroupMoveUp_Click(object sender, System.EventArgs e)
		{
			lock (nsClient.UserList.SyncRoot)
			{
				if (listViewGroups.SelectedIndices.Count == 0)
				{
					return;
				}
				int idx = 0;
				foreach(Selrotia.NetSoul.Core.Group group in nsClient.Groups)
				{
					if (group.Name == listViewGroups.SelectedItems[0].Text)
					{
						// The Move Up button is disabled on the first row, so idx - 1 stays at 0
						// or above.
						nsClient.Groups[idx] = nsClient.Groups[idx - 1];
						// For example, with groups A, B, C and C selected, idx is 2. Groups
						// becomes A, C, B, and the row is re-inserted at index 1.
						nsClient.Groups[idx - 1] = group;

						System.Windows.Forms.ListViewItem item = listViewGroups.SelectedItems[0].Clone() as System.Windows.Forms.ListViewItem;
						listViewGroups.SelectedItems[0].Remove();
						listViewGroups.Items.Insert(idx - 1, item);
						item.Selected = true;
						_userGroupsChanged = true;
						break;
					}
					idx++;
				}
			}
		}

		/// <summary>
		/// Also runs when the move handlers remove a row and select its clone, so the button states
		/// follow the moved row.
		/// </summary>
		private void listViewGroups_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listViewGroups.SelectedIndices.Count == 0)
			{
				buttonRemoveGroup.Enabled = false;
				buttonGroupMoveDown.Enabled = false;
				buttonGroupMoveUp.Enabled = false;
			}
			else
			{
				buttonRemoveGroup.Enabled = true;
				// Move Down is disabled on the last row and Move Up on the first, so the swap
				// handlers never step out of range.
				buttonGroupMoveDown.Enabled = !(listViewGroups.SelectedIndices[0] == listViewGroups.Items.Count - 1);
				// With three rows, row 0 enables only Move Down, row 2 enables only Move Up, and
				// row 1 enables both.
				buttonGroupMoveUp.Enabled = !(listViewGroups.SelectedIndices[0] == 0);
			}
		}

		private void comboBoxProxyType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is "None", which needs no proxy host or credentials.
			this.textBoxProxyHost.Enabled = !(this.comboBoxProxyType.SelectedIndex == 0);
			// Also runs when Options_Load sets the saved method, so the fields start out enabled
			// or disabled to match it.
			this.textBoxProxyPass.Enabled = !(this.comboBoxProxyType.SelectedIndex == 0);
			this.textBoxProxyUser.Enabled = !(this.comboBoxProxyType.SelectedIndex == 0);
		}

		/// <summary>
		/// Called from Options_Load. It points the folder box at Styles under the startup path,
		/// replaces the watcher, then fills the list and the preview.
		/// </summary>
		private void InitStyleSheets()
		{
			// The folder is always fixed relative to the startup path. For example, "C:\App" gives
			// "C:\App\Styles".
			textBoxStylesDir.Text = Application.StartupPath + "\\Styles";

			// The watcher from an earlier call is stopped and disposed so it no longer raises
			// events. The field initializer makes sure there is always an instance to dispose,
			// even on the first call.
			_cssWatcher.EnableRaisingEvents = false;
			_cssWatcher.Dispose();
			try
			{
				// If the Styles folder is missing, the watcher cannot be created. The exception is
				// shown in a message box, and the style list and preview are then left unfilled.
				_cssWatcher = new FileSystemWatcher(textBoxStylesDir.Text, "*.css");
				// LastWrite reports edits to a file, and FileName reports files created or
				// deleted. All three events go to the same handler below.
				_cssWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
				_cssWatcher.Changed += new FileSystemEventHandler(CssWatcher_FileChanged);
				_cssWatcher.Created += new FileSystemEventHandler(CssWatcher_FileChanged);
				_cssWatcher.Deleted += new FileSystemEventHandler(CssWatcher_FileChanged);
				// Events start only from here, once every handler has been attached.
				_cssWatcher.EnableRaisingEvents = true;

				// The combo box has to be filled before the preview reads its selected item to
				// build the CSS path.
				UpdateStyleSheets();
				UpdateStyleSheetPreview();
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}

		/// <summary>
		/// Rebuilds the list from the .css files in the Styles folder and restores the previous
		/// choice if it is still there.
		/// </summary>
		private void UpdateStyleSheets()
		{
			String selected = String.Empty;
			// The current choice is captured before DataSource is replaced, because rebinding
			// resets the selection. On first load, nothing is selected yet, so the saved
			// configuration value is used.
			if (comboBoxCSSFiles.SelectedItem == null)
			{
				selected = m_MainForm.Configuration.ChatWindowCSS;
			}
			else
			{
				selected = (String) comboBoxCSSFiles.SelectedItem;
			}

			// A missing folder throws here. From InitStyleSheets that exception reaches its
			// message box.
			String[] files = System.IO.Directory.GetFiles(textBoxStylesDir.Text, "*.css");
			// get rid of any full paths.
			for(int i=0; i<files.Length; i++)
				files[i] = System.IO.Path.GetFileName(files[i]).ToLower();
			
			// Assigning DataSource raises SelectedIndexChanged, which queues a preview refresh.
			comboBoxCSSFiles.DataSource = files;
			
			// The lookup compares against the lower-cased names. A saved name that does not match
			// stays unselected, and the combo box keeps the item the binding chose.
			if (selected != null)
				comboBoxCSSFiles.SelectedItem = selected;
		}			

		private void comboBoxCSSFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedItem is null when the folder holds no .css files, and then no preview is
			// queued.
			if (comboBoxCSSFiles.SelectedItem != null)
			{
				// this needs to happen asynch for several reasons.  First, if you double-click
				// on the CB, both handlers fire.  THEN when you stop double-clicking, too bad
				// it's too late to cancel the process.  Second, until you get out of this method
				// the IDE won't let you change the selection and fire the handler again.  With
				// the BeginInvoke() approach, you'll get yet one more update automatically after
				// this one completes.
				this.BeginInvoke(new MethodInvoker(UpdateStyleSheetPreview));
			}
		}

		/// <summary>
		/// Clears the preview and writes one sample of each styled part: history, system text,
		/// contact online and offline, plain text, the peer and own message lines, and a /me line.
		/// Each call passes a style name along with its sample text.
		/// </summary>
		private void UpdateStyleSheetPreview()
		{
			// The CSS path is the styles folder plus the selected file name, for example
			// "...\Styles" + "\" + "blue.css".
			htmlZoneControl1.CSSFile = textBoxStylesDir.Text + "\\" + (string) comboBoxCSSFiles.SelectedItem;

			htmlZoneControl1.ClearHtml();

			htmlZoneControl1.AppendText("History", "this is some history...");
			htmlZoneControl1.AppendRawHtml("<hr/>");
			
			htmlZoneControl1.AppendTextLine("SystemText", "System Text.");
			htmlZoneControl1.AppendTextLine("contactOnlineText", "Contact online text.");
			htmlZoneControl1.AppendTextLine("contactOfflineText", "Contact offline text.");

			// Time/Login/Text uses different CSS chunks for time/login/text
			htmlZoneControl1.AppendTextLine("", "Standard text.");
			htmlZoneControl1.AppendRawHtml("<br/>");

			htmlZoneControl1.AppendText( "Time", "[Time] " );
			htmlZoneControl1.AppendText("PeerLogin", "PeerLogin");
			htmlZoneControl1.AppendText("", " : ");		
			htmlZoneControl1.AppendTextLine("PeerText", "Some of the peer text...");

			htmlZoneControl1.AppendText( "Time", "[Time] " );
			htmlZoneControl1.AppendText("MyLogin", "MyLogin");
			htmlZoneControl1.AppendText("", " : ");
			htmlZoneControl1.AppendTextLine("MyText", "Some of my own text...");

			htmlZoneControl1.AppendText( "Time", "[Time] " );
			htmlZoneControl1.AppendTextLine("MeText", "* /me special text");
		}

		/// <summary>
		/// Runs on the UI thread. A created or deleted file rebuilds the list, and a changed file
		/// refreshes the preview only if it is the selected one.
		/// </summary>
		private void SyncCssWatcherFileChanged(object sender, FileSystemEventArgs e) 
		{
			switch (e.ChangeType)
			{
				case WatcherChangeTypes.Created:
				case WatcherChangeTypes.Deleted:
					// Rebuilding the list rebinds the combo box, which queues a preview refresh
					// through its SelectedIndexChanged handler.
					UpdateStyleSheets();
					break;
				case WatcherChangeTypes.Changed:
					// Only edits to the style sheet currently shown refresh the preview. Both
					// sides are lower-cased because the list holds lower-case names while the
					// watcher reports names as they are on disk.
					if (e.Name.ToLower() == ((string)comboBoxCSSFiles.SelectedItem).ToLower())
					{
						UpdateStyleSheetPreview();
					}
					break;
			}
		}

		private void CssWatcher_FileChanged(object sender, FileSystemEventArgs e) 
		{
			// FileSystemWatcher raises its events on a worker thread. BeginInvoke hands them to
			// the UI thread before the combo box or the preview is touched.
			BeginInvoke( new FileSystemEventHandler( SyncCssWatcherFileChanged), new object[]{ sender, e } );
		}

		private void buttonOpenStylesDir_Click(object sender, System.EventArgs e)
		{
			// Starting a folder path opens it in the shell's file browser.
			System.Diagnostics.Process.Start(textBoxStylesDir.Text);
		}
	}
}
