/*
 * Shows a read-only HTML log inside an HtmlEditor. Text and raw markup are appended to the
 * document body, and the view scrolls to the bottom after each append and on resize. Setting
 * CSSFile reloads an empty document before attaching the stylesheet, so it belongs before any
 * content is appended. The context menu enables Copy and Google search only while text is
 * selected; Copy opens through copy commands, search by launching a browser URL. Errors in CSSFile
 * are logged and swallowed, but the other members let MSHTML exceptions propagate.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace NetSoul.Forms.Controls
{
	using log4net;
	using mshtml;
	using onlyconnect;

	/// <summary>
	/// Summary description for HtmlZoneControl.
	/// </summary>
	public class HtmlZoneControl : System.Windows.Forms.UserControl
	{
		#region Static Stuff

		/// <summary>
		/// The logger is named after the declaring type.
		/// </summary>
		static readonly ILog log = LogManager.GetLogger(
			MethodInfo.GetCurrentMethod().DeclaringType);

		#endregion

		#region WinForm Stuff

		private onlyconnect.HtmlEditor htmlEditor1;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemSearch;
		#endregion

		#region Member Data

        /// <summary>
        /// The stylesheet currently attached, kept so the next CSSFile assignment can disable it.
        /// </summary>
        private mshtml.IHTMLStyleSheet _styleSheet = null;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemCopyHTML;
		private string _cssFile;

		#endregion

		#region Constructor & dispose

		public HtmlZoneControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.htmlEditor1 = new onlyconnect.HtmlEditor();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemSearch = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.menuItemCopyHTML = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// htmlEditor1
			// 
			this.htmlEditor1.BackColor = System.Drawing.SystemColors.Control;
			this.htmlEditor1.ContextMenu = this.contextMenu1;
			this.htmlEditor1.DefaultComposeSettings.BackColor = System.Drawing.Color.White;
			this.htmlEditor1.DefaultComposeSettings.DefaultFont = new System.Drawing.Font("Arial", 10F);
			this.htmlEditor1.DefaultComposeSettings.Enabled = false;
			this.htmlEditor1.DefaultComposeSettings.ForeColor = System.Drawing.Color.Black;
			this.htmlEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlEditor1.DocumentEncoding = onlyconnect.EncodingType.ISO_8859_1;
			this.htmlEditor1.Location = new System.Drawing.Point(0, 0);
			this.htmlEditor1.Name = "htmlEditor1";
			this.htmlEditor1.OpenLinksInNewWindow = true;
			this.htmlEditor1.SelectionAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			this.htmlEditor1.SelectionBackColor = System.Drawing.Color.Empty;
			this.htmlEditor1.SelectionBullets = false;
			this.htmlEditor1.SelectionFont = null;
			this.htmlEditor1.SelectionForeColor = System.Drawing.Color.Empty;
			this.htmlEditor1.SelectionNumbering = false;
			this.htmlEditor1.Size = new System.Drawing.Size(308, 260);
			this.htmlEditor1.TabIndex = 0;
			this.htmlEditor1.Text = "htmlEditor1";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemCopy,
																						 this.menuItem2,
																						 this.menuItemSearch,
																						 this.menuItemCopyHTML});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 0;
			this.menuItemCopy.Text = "&Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItemSearch
			// 
			this.menuItemSearch.Index = 2;
			this.menuItemSearch.Text = "Search with Google";
			this.menuItemSearch.Click += new System.EventHandler(this.menuItemSearchGoogle_Click);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.htmlEditor1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(312, 264);
			this.panel1.TabIndex = 1;
			// 
			// menuItemCopyHTML
			// 
			this.menuItemCopyHTML.Index = 3;
			this.menuItemCopyHTML.Text = "Copy HTML";
			this.menuItemCopyHTML.Visible = false;
			this.menuItemCopyHTML.Click += new System.EventHandler(this.menuItemCopyHTML_Click);
			// 
			// HtmlZoneControl
			// 
			this.Controls.Add(this.panel1);
			this.Name = "HtmlZoneControl";
			this.Size = new System.Drawing.Size(312, 264);
			this.Resize += new System.EventHandler(this.HtmlZoneControl_Resize);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Properties

		public string CSSFile
		{
			get
			{
				return _cssFile;
			}
			set
			{
				// A null value is ignored, so the previous stylesheet stays in effect.
				if (value == null)
					return;

				try
				{
					// The editor's document exists only once the control is created, so it is
					// forced into existence before the Document is touched.
					if (!htmlEditor1.Created)
						htmlEditor1.CreateControl();
					 
					// Remove prevous stylesheet
					try
					{
						if (_styleSheet != null)
							_styleSheet.disabled = true;
					}
					catch (Exception ex)
					{
						if (log.IsErrorEnabled)
						{
							log.Error(ex.ToString());
						}
						
						_styleSheet = null;
					}

					// The document need to b initialised first of all!!
					try
					{
						// This replaces the document with an empty one, dropping any appended
						// content. The loop then pumps messages for up to one second until
						// readyState is "complete", and on timeout it carries on anyway.
						htmlEditor1.LoadDocument("<html></html>");
						DateTime start = DateTime.Now;
						
						while (((mshtml.DispHTMLDocument)htmlEditor1.Document).readyState.ToLower() != "complete"
							&& (DateTime.Now - start).TotalSeconds < 1)
						{
							try { Application.DoEvents(); } 
							catch (Exception ex)
							{
								if (log.IsErrorEnabled)
								{
									log.Error(ex.ToString());
								}
							}
							
							System.Threading.Thread.Sleep(0);
						}
				
						_styleSheet = ((DispHTMLDocument)htmlEditor1.Document).createStyleSheet("file://" + value.Replace("\\", "/"), -1);
						_cssFile = value;
					}
					catch (Exception ex)
					{
						if (log.IsErrorEnabled)
						{
							log.Error(ex.ToString());
						}

						// On failure both fields are cleared, so CSSFile then reads null.
						_cssFile = null;
						_styleSheet = null;
					}
				}
				catch (Exception ex)
				{
					if (log.IsErrorEnabled)
					{
						log.Error(ex.ToString());
					}
				}
			}
		}

		#endregion

		#region Public methods

		public void ClearHtml()
		{
			// mshtml problem: "HTMLDocumentClass" does not contain a member "body"!!
            ((mshtml.DispHTMLDocument)htmlEditor1.Document).body.innerHTML = "";
		}

		/// <summary>
		/// The value is inserted unencoded as markup. Scrolling to Int32.MaxValue lands on the
		/// bottom, because the window clamps the offset to the document height.
		/// </summary>
		public void AppendRawHtml(string value)
		{
            ((mshtml.DispHTMLDocument)htmlEditor1.Document).body.insertAdjacentHTML("beforeEnd", value);
			((mshtml.DispHTMLDocument)htmlEditor1.Document).parentWindow.scrollTo(0, Int32.MaxValue);
		}

		/// <summary>
		/// Text is HTML-encoded, so "&lt;b&gt;" shows literally, and the first argument is
		/// attribute-encoded into the span's id.
		/// </summary>
		public void AppendText(string CSSClass, string text)
		{
            ((mshtml.DispHTMLDocument)htmlEditor1.Document).body.insertAdjacentHTML("beforeEnd", 
				string.Format("<span id=\"{0}\">{1}</span>", System.Web.HttpUtility.HtmlAttributeEncode(CSSClass), System.Web.HttpUtility.HtmlEncode(text)));
			((mshtml.DispHTMLDocument)htmlEditor1.Document).parentWindow.scrollTo(0, Int32.MaxValue);
		}

		/// <summary>
		/// Same as AppendText, with a &lt;br&gt; after the span so the next append starts a new
		/// line.
		/// </summary>
		public void AppendTextLine(string CSSClass, string text)
		{
            ((mshtml.DispHTMLDocument)htmlEditor1.Document).body.insertAdjacentHTML("beforeEnd", 
				string.Format("<span id=\"{0}\">{1}</span><br>", System.Web.HttpUtility.HtmlAttributeEncode(CSSClass), System.Web.HttpUtility.HtmlEncode(text)));
			((mshtml.DispHTMLDocument)htmlEditor1.Document).parentWindow.scrollTo(0, Int32.MaxValue);
		}

		public string HtmlText
		{
			set
			{
				// This replaces the whole document, including any stylesheet that CSSFile
				// attached.
				htmlEditor1.LoadDocument(value);
			}
			get
			{
				return null;
			}
		}

		#endregion

		#region WinForm events

		private void HtmlZoneControl_Resize(object sender, System.EventArgs e)
		{
			((mshtml.DispHTMLDocument)htmlEditor1.Document).parentWindow.scrollTo(0, Int32.MaxValue);
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			((mshtml.DispHTMLDocument)htmlEditor1.Document).execCommand("copy", false, null);
		}

		private void menuItemSearchGoogle_Click(object sender, System.EventArgs e)
		{
			// A search runs only for a text selection, whose text is URL-encoded; for example,
			// "net soul" becomes "net+soul". Process.Start then opens the query with the default
			// handler.
			if (((mshtml.DispHTMLDocument)htmlEditor1.Document).selection.type == "Text")
			{
				mshtml.IHTMLTxtRange txt = (mshtml.IHTMLTxtRange)((mshtml.DispHTMLDocument)htmlEditor1.Document).selection.createRange();
				System.Diagnostics.Process.Start("http://www.google.com/search?q=" + System.Web.HttpUtility.UrlEncode(txt.text));
			}
		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// The menu state is recomputed on each popup, so Copy and Search are disabled when
			// nothing or a non-text element is selected.
			bool isText = ((DispHTMLDocument)htmlEditor1.Document).selection.type.ToLower() == "text";
			
			menuItemCopy.Enabled = isText;
			menuItemSearch.Enabled = isText;
		}

		private void menuItemCopyHTML_Click(object sender, System.EventArgs e)
		{
			// This item is hidden by default; when used, it shows the selected range's markup in a
			// message box.
			if (((DispHTMLDocument)htmlEditor1.Document).selection.type.ToLower() == "text")
			{
				mshtml.IHTMLTxtRange txt = (mshtml.IHTMLTxtRange)((DispHTMLDocument)htmlEditor1.Document).selection.createRange();
				System.Windows.Forms.MessageBox.Show(txt.htmlText);
			}

		}

		#endregion
	}
}
