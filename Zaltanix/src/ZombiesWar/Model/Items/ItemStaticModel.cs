/*
 * Extends the base item template with a rarity and two fragment string fields, read from the JSON
 * keys named in the attributes.
 */
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Characters;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Model.Items
{
	public class ItemStaticModel : zaltanix.corebase.ItemStaticModel
	{
		[JsonProperty("rarity")] public ERarity Rarity;
		[JsonProperty("fragment_character")] public string FragmentCharacter;
		[JsonProperty("fragment_item")] public string FragmentItem;
	}
}
