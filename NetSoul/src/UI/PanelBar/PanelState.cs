namespace Selrotia.NetSoul.UI.PanelBar
{
	/// <summary>
	/// Whether a CollapsiblePanel shows its content or only its title bar.
	/// </summary>
	public enum PanelState
	{
		Expanded,
		Collapsed
	}
}
