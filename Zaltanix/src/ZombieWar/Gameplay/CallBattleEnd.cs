/*
 * Builds the request that reports the end of a battle. Callers set enemyId and victory through
 * write-only properties that add parameters. Call then appends the battle token kept on the local
 * player and the server timestamp, and sends the request through CallBase.
 */
using Zaltanix.ZombiesWar.Gameplay;
using System;
using Zaltanix.ZombiesWar.User;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;
using UnityEngine;

namespace Zaltanix.ZombieWar.Gameplay {
    public class CallBattleEnd : CallBase {

        public int eloDelta=0;
        
        [Inject(Id="localplayer")]
        public IGameDynamicModel dynamicData;
        
        [Inject(Id="localplayer")]
        public UserModel player;
        public GachaPrizesModel[] battleEndGacha;
		
		[Inject]
		public CallBattleEnd (CoreServerSettings settings)  {
			command = "/Battle/End";
			AddParameter("session",settings.session);
		}
		
		public string enemyId{
			set {
				AddParameter("enemyId",value);
			}
		}
		
		/// <summary>
		/// Sent as a string exactly as the caller provides it, with no conversion here.
		/// </summary>
		public string victory{
			set {
				AddParameter("victory",value);
			}
		}

        public override void Call (Action<CallBase> actionOnOk=null, Action<CallBase> actionOnFail=null){    
            // The explicit cast needs the injected player to be a ZombiesWarUserModel, because a
            // player of another UserModel type makes it throw InvalidCastException.
            AddParameter("battleToken",((ZombiesWarUserModel)player).lastBattleToken);
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());
            base.Call(actionOnOk, actionOnFail);
		}

        public class Factory : CallCreator<CallBattleEnd>{}
    }
}
