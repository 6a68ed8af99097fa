using System.Drawing;
using System.Resources;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// The two fonts of the program, as FontPanel's property grid edits them.
	/// </summary>
	public class FontConfiguration : CustomTypeProperty
	{
		private Font _messageFont;
		private Font _contactListFont;

		public FontConfiguration(ResourceManager mgr) : base(mgr) {}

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
	}
}
