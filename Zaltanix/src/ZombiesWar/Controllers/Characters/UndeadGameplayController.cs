/*
 * Lets a character go down several times before it truly dies. Each time its health runs out,
 * OnNoHealth counts a kill. Until KilledCount reaches KillsToDie, it broadcasts a simulated death
 * to all clients and returns true instead of running the base death. Resurrect refuses once the
 * limit is reached; otherwise it plays the view's resurrection and restores full health when that
 * ends. The counter is reset on initialize and on dispose.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using Zaltanix.ZombieWar.Model.Characters;

namespace ZombiesWar.Controllers.Characters
{
    public class UndeadGameplayController : CharacterGameplayController
    {
        [SerializeField]
        private int _killsToDie;
        public int KillsToDie { get { return this._killsToDie; } set { this._killsToDie = value; } }                
        public int KilledCount { get; set; }

        [SerializeField, Range(0, 10)]
        private float _resurrecionDelay;
        public float ResurrectionDelay { get { return this._resurrecionDelay; } set { this._resurrecionDelay = value; } }

        protected override void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, Vector3 pos, Vector3 dir, HealthBar healthbar)
        {
            this.KilledCount = 0;            
        }

        protected override bool OnNoHealth()
        {
            // With KillsToDie 3, the first two calls send the RPC and the third falls through to
            // the base death; with 0 or less, the first call does.
            this.KilledCount++;
            if ( this.KilledCount >= this.KillsToDie)
            

                return base.OnNoHealth();
    
            BattleController.Network.photonView.RPC("RPCSimulateCharacterDeath", PhotonTargets.All, this.Model.Id, 0, BattleController.Network.NextSafeTime);

            return true;
        }

        protected override void PreDispose()
        {
            this.KilledCount = 0;
        }        

        public override bool Resurrect()
        {
            if (KilledCount >= KillsToDie)
                return false;

            View.Resurrect(()=> {
                Model.IsDead = false;
                Model.Hp = Model.MaxHp;
                View.HealthBar.RefreshValues(Model);
            });

            return true;
        }
    }
}
