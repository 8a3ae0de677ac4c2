/*
 * Character prize; Type is always CHARACTERS, IsNew when the box created one.
 */
using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
	public class CharacterGachaPrizeModel : GachaPrizeModel
	{
		public override GachaType Type => GachaType.CHARACTERS;
		public string TemplateId;
		public bool IsNew;
	}
}
