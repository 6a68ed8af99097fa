// Stand-in for onlyconnect.HtmlEditor, the browser control that shows a conversation's HTML.
// It keeps the document's body HTML and shows its text in a read-only text box, with line
// breaks where the HTML breaks lines (<br>, <hr>, block elements); style sheets are not
// applied. The text box gives the selection, copying and scrolling.
using System;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using mshtml;

namespace onlyconnect
{
	public enum EncodingType
	{
		ISO_8859_1
	}

	public class HtmlEditor : Control
	{
		// The head and the html and body tags around the body's content.
		private static readonly Regex Frame = new Regex(@"<head\b.*?</head>|</?(html|body)\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private TextBox _view;
		private HtmlDocument _document;
		private ComposeSettings _composeSettings;

		public HtmlEditor()
		{
			_view = new TextBox();
			_view.Multiline = true;
			_view.ReadOnly = true;
			_view.ScrollBars = ScrollBars.Vertical;
			_view.Dock = DockStyle.Fill;
			Controls.Add(_view);
			_document = new HtmlDocument(_view);
			_composeSettings = new ComposeSettings(_view);
		}

		#region Properties

		/// <summary>
		/// The loaded document; an empty one until LoadDocument.
		/// </summary>
		public DispHTMLDocument Document
		{
			get { return _document; }
		}

		/// <summary>
		/// Colours and font of the shown text.
		/// </summary>
		public ComposeSettings DefaultComposeSettings
		{
			get { return _composeSettings; }
		}

		// Settings of editing and of following links: the stand-in is read-only and shows no
		// links, so these are kept but change nothing.
		public EncodingType DocumentEncoding { get; set; }
		public bool OpenLinksInNewWindow { get; set; }
		public HorizontalAlignment SelectionAlignment { get; set; }
		public Color SelectionBackColor { get; set; }
		public bool SelectionBullets { get; set; }
		public Font SelectionFont { get; set; }
		public Color SelectionForeColor { get; set; }
		public bool SelectionNumbering { get; set; }

		#endregion

		/// <summary>
		/// Replaces the document with the given page's body; null loads an empty one. Loading
		/// is done on return.
		/// </summary>
		public void LoadDocument(string html)
		{
			_document.innerHTML = Frame.Replace(html == null ? "" : html, "");
		}

		protected override void OnContextMenuChanged(EventArgs e)
		{
			base.OnContextMenuChanged(e);
			_view.ContextMenu = ContextMenu;
		}
	}

	/// <summary>
	/// The colours and font the document's text is shown in.
	/// </summary>
	public class ComposeSettings
	{
		private TextBox _view;

		internal ComposeSettings(TextBox view)
		{
			_view = view;
		}

		public Color BackColor
		{
			get { return _view.BackColor; }
			set { _view.BackColor = value; }
		}

		public Color ForeColor
		{
			get { return _view.ForeColor; }
			set { _view.ForeColor = value; }
		}

		public Font DefaultFont
		{
			get { return _view.Font; }
			set { _view.Font = value; }
		}

		/// <summary>
		/// Whether the document may be edited; kept only, the stand-in's view stays read-only.
		/// </summary>
		public bool Enabled { get; set; }
	}

	/// <summary>
	/// The document, its body, its window and its selection, over the text box that shows it.
	/// </summary>
	internal class HtmlDocument : DispHTMLDocument, IHTMLElement, IHTMLWindow2, IHTMLSelectionObject
	{
		private static readonly Regex Space = new Regex(@"\s+");
		private static readonly Regex Rule = new Regex(@" ?<hr\b[^>]*> ?", RegexOptions.IgnoreCase);
		private static readonly Regex Block = new Regex(@" ?</?(p|div|h[1-6]|li|ul|ol|tr|table|pre|blockquote)\b[^>]*> ?", RegexOptions.IgnoreCase);
		private static readonly Regex Break = new Regex(@" ?<br\b[^>]*> ?", RegexOptions.IgnoreCase);
		private static readonly Regex Tag = new Regex(@"<[^>]*>");

		private TextBox _view;
		private StringBuilder _body = new StringBuilder();
		private bool _atLineStart = true;

		public HtmlDocument(TextBox view)
		{
			_view = view;
		}

		/// <summary>
		/// The text HTML shows: white space collapsed, a line break for each break, a new line
		/// at each block edge or rule (a dashed line), tags dropped, entities decoded.
		/// </summary>
		private string ToText(string html)
		{
			string text = Space.Replace(html, " ");
			text = Rule.Replace(text, "\f" + new string('-', 40) + "\f");
			text = Block.Replace(text, "\f");
			text = Break.Replace(text, "\n");
			text = WebUtility.HtmlDecode(Tag.Replace(text, ""));

			// A block edge starts a new line only where one is not already started.
			StringBuilder shown = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\n' || (c == '\f' && !_atLineStart))
					shown.Append("\r\n");
				else if (c != '\f')
					shown.Append(c);
				_atLineStart = c == '\n' || c == '\f';
			}
			return shown.ToString();
		}

		#region DispHTMLDocument

		/// <summary>
		/// Loading is synchronous, so the document is always complete.
		/// </summary>
		public string readyState
		{
			get { return "complete"; }
		}

		public IHTMLElement body
		{
			get { return this; }
		}

		public IHTMLWindow2 parentWindow
		{
			get { return this; }
		}

		public IHTMLSelectionObject selection
		{
			get { return this; }
		}

		/// <summary>
		/// Runs "copy" (the selected text to the clipboard); other commands are not run.
		/// </summary>
		public bool execCommand(string cmdID, bool showUI, object value)
		{
			if (string.Compare(cmdID, "copy", true) != 0 || _view.SelectionLength == 0)
				return false;
			_view.Copy();
			return true;
		}

		public IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex)
		{
			return new StyleSheet();
		}

		#endregion

		#region IHTMLElement

		public string innerHTML
		{
			get { return _body.ToString(); }
			set
			{
				_body.Length = 0;
				_body.Append(value);
				_atLineStart = true;
				_view.Text = ToText(_body.ToString());
			}
		}

		public void insertAdjacentHTML(string where, string html)
		{
			if (string.Compare(where, "beforeEnd", true) != 0)
				throw new NotSupportedException(where);
			_body.Append(html);
			_view.AppendText(ToText(html));
		}

		#endregion

		#region IHTMLWindow2

		/// <summary>
		/// Scrolls to the end for any y past the top, otherwise to the top.
		/// </summary>
		public void scrollTo(int x, int y)
		{
			_view.SelectionStart = y > 0 ? _view.TextLength : 0;
			_view.ScrollToCaret();
		}

		#endregion

		#region IHTMLSelectionObject

		public string type
		{
			get { return _view.SelectionLength > 0 ? "Text" : "None"; }
		}

		public object createRange()
		{
			return new TextRange(_view.SelectedText);
		}

		#endregion
	}

	internal class TextRange : IHTMLTxtRange
	{
		private string _text;

		public TextRange(string text)
		{
			_text = text;
		}

		public string text
		{
			get { return _text; }
		}

		public string htmlText
		{
			get { return WebUtility.HtmlEncode(_text); }
		}
	}

	/// <summary>
	/// A style sheet of the document; the stand-in does not apply it.
	/// </summary>
	internal class StyleSheet : IHTMLStyleSheet
	{
		public bool disabled { get; set; }
	}
}
