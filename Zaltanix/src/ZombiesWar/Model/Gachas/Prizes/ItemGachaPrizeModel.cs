/*
 * Item prize; Type is always ITEMS, IsNew when the box created one.
 */
using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
	public class ItemGachaPrizeModel : GachaPrizeModel
	{
		public override GachaType Type => GachaType.ITEMS;
		public string TemplateId;
		public bool IsNew;
	}
}
