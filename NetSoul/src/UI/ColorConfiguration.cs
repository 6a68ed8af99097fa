using System.Drawing;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Colours of GuiConfiguration, saved with it under their property names.
	/// </summary>
	public class ColorConfiguration
	{
		private Color _messageWindowColor1 = Color.White;
		private Color _messageWindowColor2 = Color.FromArgb(199, 212, 247);
		private Color _listBackgroundColor = Color.White;

		/// <summary>
		/// Left end of the message windows' gradient.
		/// </summary>
		public Color MessageWindowColor1
		{
			get { return _messageWindowColor1; }
			set { _messageWindowColor1 = value; }
		}

		/// <summary>
		/// Right end of the message windows' gradient.
		/// </summary>
		public Color MessageWindowColor2
		{
			get { return _messageWindowColor2; }
			set { _messageWindowColor2 = value; }
		}

		/// <summary>
		/// Background of the contact list.
		/// </summary>
		public Color ListBackgroundColor
		{
			get { return _listBackgroundColor; }
			set { _listBackgroundColor = value; }
		}
	}
}
