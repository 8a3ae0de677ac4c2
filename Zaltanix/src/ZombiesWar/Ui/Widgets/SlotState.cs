namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	/// <summary>
	/// What a chest slot shows: empty, a chest not started, a chest unlocking, a chest ready to open.
	/// </summary>
	public enum SlotState
	{
		free,
		occupied,
		unlocking,
		preparedToOpen
	}
}
