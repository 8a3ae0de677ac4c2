using System;
using Zaltanix.ZombiesWar.Characters;
using System.Collections.Generic;
using System.Linq;
using zaltanix.coreserver.calls;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Server;
using Zenject;

namespace Zaltanix.ZombiesWar.Systems
{
    /// <summary>
    /// The player's characters as the menus see them: owned models and templates by id (a
    /// character's id is its template id), stats per level and the level-up through the server.
    /// </summary>
    public class ZombiesWarCharacterSystem
    {
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;
        [Inject] private ZombieWarGameStaticModel _gameStaticModel;
        [Inject] private CallFactory _callFactory;

        /// <summary>Null when the player does not own the character.</summary>
        public ZombiesWarCharacterModel GetCharacterModel(string characterId)
        {
            foreach (string key in _gameDynamicModel.Characters)
            {
                var character = _gameDynamicModel.CharacterWarehouse.Find(key) as ZombiesWarCharacterModel;
                if (character != null && character.FullTemplate.id == characterId)
                {
                    return character;
                }
            }

            return null;
        }

        public ZombiesWarCharacterStaticModel GetCharacterTemplate(string characterId)
        {
            return (ZombiesWarCharacterStaticModel)_gameStaticModel.GetCharacter(characterId);
        }

        /// <summary>Usable characters the player does not own yet, rarest last.</summary>
        public List<ZombiesWarCharacterStaticModel> GetOrderedLockedCharactersIDs()
        {
            return _gameStaticModel.GetAllCharacters()
                .Where(template => template.Usable && GetCharacterModel(template.id) == null)
                .OrderBy(template => template.Rarity)
                .ToList();
        }

        public float GetStat(string characterId, int level, EStat stat)
        {
            var template = GetCharacterTemplate(characterId);
            if (stat == EStat.AttackType)
            {
                return (float)template.DamageType;
            }

            var instance = new ZombiesWarCharacterDynamicModel { templateId = characterId, level = level };
            return new CharacterGameplayModel(template, instance).Stats.Get(stat);
        }

        /// <summary>What the stat gains from level - 1 to level (0 past the last level).</summary>
        public float GetStatDelta(string characterId, int level, EStat stat)
        {
            return GetStat(characterId, level, stat) - GetStat(characterId, level - 1, stat);
        }

        /// <summary>
        /// Asks the server to level the character up; on success the character takes the new level
        /// (the call's answer has set the user's resources) before onDone(call, true) runs.
        /// </summary>
        public void LevelUp(string characterId, Action<CallBase, bool> onDone)
        {
            var call = _callFactory.Create<CallCharacterLevelUp>();
            call.characterId = characterId;
            call.Call(request =>
            {
                GetCharacterModel(characterId).LevelUp(call.level);
                onDone(request, true);
            }, request => onDone(request, false));
        }
    }
}
