/*
 * Card template read from JSON. An owned character pairs it with its saved level and fragments to
 * decide when it can evolve. The hand and the bot read WaterCost to decide what is affordable, and
 * Type chooses between casting a spell and spawning a unit.
 */
using Newtonsoft.Json;
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Characters
{
    /// <summary>
    /// Card template. Arrays hold one value per level (0..max_level); evolution arrays are
    /// indexed by the level reached. Resistances are fractions 0..1, attack speed in attacks per
    /// second, movement speed in units per second.
    /// </summary>
    public class ZombiesWarCharacterStaticModel : CharacterStaticModel
    {
        /// <summary>
        /// Spell cards are cast from the faction's vehicle rather than spawned over the network,
        /// and a Turret's death during overtime ends the battle.
        /// </summary>
        [JsonProperty] public readonly ECardType Type;
        [JsonProperty] public readonly ERarity Rarity;
        [JsonProperty] public readonly EDamageType DamageType;
        [JsonProperty] public readonly bool Usable;
        [JsonProperty] public readonly bool IsSelectableByBot;
        [JsonProperty] public readonly int UnlockInArena;
        /// <summary>
        /// The hand refuses a card with WaterCost 3 while 5 water remains and a held card costs 3,
        /// since 3 + 3 is more than 5.
        /// </summary>
        [JsonProperty] public readonly float WaterCost;
        [JsonProperty] public readonly float WaterReward;
        [JsonProperty] public readonly float MovementSpeed;
        [JsonProperty] public readonly float AttackRange;
        [JsonProperty] public readonly float SightRange;
        [JsonProperty] public readonly bool IsOneShot;
        [JsonProperty] public readonly float[] HP;
        [JsonProperty] public readonly float[] Damage;
        [JsonProperty] public readonly float[] AttackSpeed;
        [JsonProperty] public readonly float[] MeleeResistance;
        [JsonProperty] public readonly float[] RangedResistance;
        [JsonProperty] public readonly float[] FireResistance;
        [JsonProperty] public readonly float[] Values;
        [JsonProperty] public readonly int[] SpellHealAmount;
        [JsonProperty] public readonly float[] SpellDamageAmount;
        [JsonProperty] public readonly float[] SpellRadius;
        [JsonProperty] public readonly float[] SpellDuration;
        [JsonProperty] public readonly float[] SpellTicksPerSecond;
        /// <summary>
        /// At level 1, ReadyToEvolve needs at least EvolutionQuantity[2] fragments, and LevelUp to
        /// level 2 subtracts that same entry.
        /// </summary>
        [JsonProperty] public readonly int[] EvolutionQuantity;
        [JsonProperty] public readonly string[] EvolutionResources;
        [JsonProperty] public readonly int[] EvolutionAmount;
    }
}
