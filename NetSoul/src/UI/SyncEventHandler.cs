using System;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Handler that a SyncProxy runs on its control's thread.
	/// </summary>
	public delegate void SyncEventHandler(object sender, EventArgs e);
}
