/*
 * Supplies in-game shop settings; GetChestCardsByRarity takes an arena variant's
 * underscore-separated entry from shop_chest_cards and returns the part for a rarity, or "0-0"
 * when there is none.
 */
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Ai;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Model.Factions;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Utils;

namespace Zaltanix.ZombieWar.Game.Model
{
	public class ZombieWarIngameStaticModel : InGameStaticModel
    {

        public string[] shop_chest_cards;
        public string[] gold_amounts;

		public ZombieWarIngameStaticModel()
		{

        }

        /// <summary>
        /// Variants past the end clamp to the last entry; with entry "1-2_3-4", rarity 1 gives
        /// "3-4" and rarity 2 gives "0-0". Both arguments must be non-negative, since negative
        /// values index the arrays directly.
        /// </summary>
        public string GetChestCardsByRarity(int arenaVariant, int rarity)
        {
            if (shop_chest_cards.Length <= 0)
            {
                return "0-0";
            }

            if (arenaVariant >= shop_chest_cards.Length)
            {
                arenaVariant = shop_chest_cards.Length - 1;
            }

            string[] arenasConfig = shop_chest_cards[arenaVariant].Split('_');

            if (rarity >= arenasConfig.Length)
            {
                return "0-0";
            }

            return arenasConfig[rarity];
        }
	}
}
