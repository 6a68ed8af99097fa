using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace NetSoul
{
	/// <summary>
	/// A smiley of smileys.xml: the text typed and the image drawn for it, a file of the Smileys
	/// folder beside the program (chat windows link the file itself and size it from the bitmap).
	/// </summary>
	public class Smiley
	{
		string		_smileyString;
		string		_fileName;
		Bitmap		_bitmap;

		public Smiley(string smiley, string file)
		{
			_smileyString = smiley;
			_fileName = Path.Combine(Path.Combine(Application.StartupPath, "Smileys"), file);
			_bitmap = new Bitmap(_fileName);
		}

		public string SmileyString
		{
			get { return _smileyString; }
		}

		public string FileName
		{
			get { return _fileName; }
		}

		public Bitmap Bitmap
		{
			get { return _bitmap; }
		}
	}
}
