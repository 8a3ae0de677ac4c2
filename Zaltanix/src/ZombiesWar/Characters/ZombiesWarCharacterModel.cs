using UnityEngine;
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.ZombiesWar.Characters
{
    /// <summary>
    /// A character the player owns, joined with its template. Its id is the template id; levels
    /// are shown one-based.
    /// </summary>
    public class ZombiesWarCharacterModel
    {
        private readonly ZombiesWarCharacterDynamicModel _data;

        public ZombiesWarCharacterModel(ZombiesWarCharacterStaticModel template, ZombiesWarCharacterDynamicModel data)
        {
            Template = template;
            _data = data;
        }

        public ZombiesWarCharacterStaticModel Template { get; private set; }
        public ZombiesWarCharacterStaticModel FullTemplate => Template;
        public string Id => Template.id;
        public int Level => _data.level;
        public int VisualLevel => _data.level + 1;
        public int Fragments => _data.fragments;
        public bool ShowIsNew { get; set; }

        /// <summary>
        /// True below max level once the fragments reach what the next level asks.
        /// </summary>
        public bool ReadyToEvolve => Level < Template.max_level && Fragments >= Template.EvolutionQuantity[Level + 1];

        /// <summary>
        /// Takes the level the server granted and spends that level's fragments.
        /// </summary>
        public void LevelUp(int level)
        {
            _data.fragments -= Template.EvolutionQuantity[level];
            _data.level = level;
        }

        public static Color GetRarityColor(ERarity rarity)
        {
            switch (rarity)
            {
                case ERarity.Rare: return new Color(0.2f, 0.5f, 1f);
                case ERarity.Epic: return new Color(0.6f, 0.2f, 0.9f);
                case ERarity.Legendary: return new Color(1f, 0.6f, 0.1f);
                default: return new Color(0.7f, 0.7f, 0.7f);
            }
        }
    }
}
