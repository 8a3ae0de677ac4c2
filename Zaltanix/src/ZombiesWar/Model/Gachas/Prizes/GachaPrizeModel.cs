using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
	/// <summary>
	/// One prize of an opened box as the client shows it; Type names the widget that shows it.
	/// </summary>
	public abstract class GachaPrizeModel
	{
		public abstract GachaType Type { get; }
		public int AmountDelta;
		public ERarity Rarity;
	}
}
