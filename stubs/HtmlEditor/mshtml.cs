// Stand-in for the mshtml interop types that onlyconnect.HtmlEditor's document hands out:
// only the members the program calls. onlyconnect.HtmlEditor implements them.
namespace mshtml
{
	public interface DispHTMLDocument
	{
		/// <summary>
		/// "complete" once the document is loaded.
		/// </summary>
		string readyState { get; }

		IHTMLElement body { get; }

		IHTMLWindow2 parentWindow { get; }

		IHTMLSelectionObject selection { get; }

		/// <returns>Whether the command ran.</returns>
		bool execCommand(string cmdID, bool showUI, object value);

		/// <param name="lIndex">Where the sheet goes among the others; -1 for last.</param>
		IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);
	}

	public interface IHTMLElement
	{
		string innerHTML { get; set; }

		/// <param name="where">"beforeEnd": after the element's last child.</param>
		void insertAdjacentHTML(string where, string html);
	}

	public interface IHTMLWindow2
	{
		void scrollTo(int x, int y);
	}

	public interface IHTMLSelectionObject
	{
		/// <summary>
		/// "Text" when text is selected, otherwise "None".
		/// </summary>
		string type { get; }

		/// <returns>An IHTMLTxtRange over the selection.</returns>
		object createRange();
	}

	public interface IHTMLTxtRange
	{
		string text { get; }

		string htmlText { get; }
	}

	public interface IHTMLStyleSheet
	{
		bool disabled { get; set; }
	}
}
