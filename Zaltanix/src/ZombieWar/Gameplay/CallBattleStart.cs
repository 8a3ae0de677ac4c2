/*
 * Builds the request that starts a battle against a given enemy. The constructor sets the command
 * and session, the enemyId setter adds that parameter, and Call adds the server timestamp before
 * sending through CallBase.
 */
using Zaltanix.ZombiesWar.Gameplay;
using System;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;
using UnityEngine;

namespace Zaltanix.ZombieWar.Gameplay {
    public class CallBattleStart : CallBase {
        
        [Inject(Id="localplayer")]
        public IGameDynamicModel dynamicData;
        
        [Inject(Id="localplayer")]
        public UserModel player;
        public string lastBattleToken;
		
		[Inject]
               public CallBattleStart (CoreServerSettings settings) {
			command = "/Battle/Start";
			AddParameter("session",settings.session);
		}
		
		public string enemyId{
			set {
				AddParameter("enemyId",value);
			}
		}

        public override void Call (Action<CallBase> onSuccess=null, Action<CallBase> onFailure=null){
            // The timestamp is added in Call and not in the constructor, so it records when the
            // request is sent rather than when it was built.
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());
            base.Call(onSuccess, onFailure);
		}


        public class Factory : CallCreator<CallBattleStart>{}
    }
}
