using System.Windows.Forms;

namespace Selrotia.NetSoul.Core
{
	/// <summary>
	/// The program's main window as the plugins see it.
	/// </summary>
	public interface IUserInterface
	{
		IStatusBarItem AddStatusBarItem();
		Control Control { get; }
	}
}
