/*
 * Maps each server prize record to a client prize model by its type, copying the amount. Items and
 * characters also get a template id, a new flag taken from the created lists, and a rarity looked
 * up in the static game data.
 */
using System.Linq;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zenject;
using ItemStaticModel = Zaltanix.ZombiesWar.Model.Items.ItemStaticModel;

namespace Zaltanix.ZombiesWar.Systems.Gacha
{
	/// <summary>
	/// Turns the prizes the server answers into the prize models the gacha screens show.
	/// </summary>
	public class GachaSystem
	{
		[Inject] private IGameStaticModel _gameStaticModel;

		/// <summary>
		/// Keeps the order and length of the input; a null array throws.
		/// </summary>
		public GachaPrizeModel[] ConvertFromLegacy(GachaPrizesModel[] prizes)
		{
			return prizes.Select(Convert).ToArray();
		}

		private GachaPrizeModel Convert(GachaPrizesModel prize)
		{
			switch (prize.Type)
			{
				case GachaType.ITEMS:
					// An unknown id, or a template of another type, gives the default rarity,
					// Common.
					var item = _gameStaticModel.GetItem(prize.json) as ItemStaticModel;
					return new ItemGachaPrizeModel
					{
						TemplateId = prize.json,
						AmountDelta = prize.value,
						IsNew = prize.items_created.Length > 0,
						Rarity = item != null ? item.Rarity : default(ERarity)
					};
				case GachaType.CHARACTERS:
					// json holds the character's prefab path; its last part is the template id.
					var templateId = prize.json.Substring(prize.json.LastIndexOf('/') + 1);
					var character = _gameStaticModel.GetCharacter(templateId) as ZombiesWarCharacterStaticModel;
					return new CharacterGachaPrizeModel
					{
						TemplateId = templateId,
						AmountDelta = prize.value,
						IsNew = prize.characters_created.Length > 0,
						Rarity = character != null ? character.Rarity : default(ERarity)
					};
				// Any other type is treated as a resource, with json as its id.
				default:
					return new ResourceGachaPrizeModel { ResourceId = prize.json, AmountDelta = prize.value };
			}
		}
	}
}
