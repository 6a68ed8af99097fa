using System.Windows.Forms;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// A plugin loaded by the program.
	/// </summary>
	public interface IPlugin
	{
		string Description { get; }
		string Name { get; }
		Control Parent { get; set; }
		Control Control { get; }

		void Init(INetsoulApplication nsApp);
		bool FillMainMenu(IMenuItem item);
		void ShowConfig(object[] parms);
	}
}
