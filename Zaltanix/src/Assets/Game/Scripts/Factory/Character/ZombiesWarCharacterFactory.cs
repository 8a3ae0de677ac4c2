/*
 * Joins a character template with its dynamic data into a ZombiesWarCharacterModel; each call
 * builds a new model.
 */
using Zaltanix.ZombiesWar.Characters;

namespace Zaltanix.Assets.Game.Scripts.Factory.Character
{
    public class ZombiesWarCharacterFactory
    {
        public ZombiesWarCharacterModel CreateZombieWarCharacter(ZombiesWarCharacterStaticModel template, ZombiesWarCharacterDynamicModel data)
        {
            return new ZombiesWarCharacterModel(template, data);
        }
    }
}
