using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
	/// <summary>
	/// A prize card of the gacha opening: dealt face down, turned by Reveal.
	/// </summary>
	public interface IGachaPrizeWidget : IView
	{
		ERarity Rarity { get; }
		bool IsRevealed { get; }
		void Reveal();
	}
}
