/*
 * Sets up a heal area on the character when it is initialized and advances it on every tick.
 * PosInitialize configures a full-circle, repeating area owned by this view and faction, then
 * starts it. Damage and stat amounts are set to zero, and the heal amount comes from the template.
 * PosTick passes the time on to the area.
 */
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Battle;

namespace ZombiesWar.Controllers.Characters
{
    public class NurseGameplayController : CharacterGameplayController
    {
        [SerializeField]
        private Area _healArea;

        protected override void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, Vector3 pos, Vector3 dir, Zaltanix.ZombiesWar.Ui.Widgets.HealthBar healthbar)
        {
            _healArea.Initialize();
            _healArea.Owner = View;
            _healArea.Faction = Model.Faction;
            _healArea.Angle = 360;
            _healArea.DamageType = EDamageType.Ranged;
            // With IsOneShot false and a 3600-second duration, the area keeps applying for up to
            // an hour of play instead of once.
            _healArea.Duration = 3600f;
            _healArea.IsOneShot = false;
            _healArea.Radius = 6;
            _healArea.TicksPerSecond = 0.25f;
            _healArea.DamageEffectApplier.Amount = 0;
            _healArea.DamageEffectApplier.DamageType = EDamageType.Ranged;
            _healArea.DamageEffectApplier.Faction = Model.Faction;
            _healArea.StatsEffectApplier.AffectAllies = false;
            _healArea.StatsEffectApplier.AffectEnemies = false;
            _healArea.StatsEffectApplier.Amount = 0;
            _healArea.StatsEffectApplier.Faction = Model.Faction;
            _healArea.HealEffectApplier.Faction = Model.Faction;
            // The heal amount is read from the template's Damage table at the character's level,
            // e.g. level 2 reads Damage[2].
            _healArea.HealEffectApplier.Amount = template.Damage[model.Level];
            _healArea.Play();
        }

        protected override void PosTick(double time, float deltaTime)
        {
            _healArea.Tick(time, deltaTime);
        }
    }
}
