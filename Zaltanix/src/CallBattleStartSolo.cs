/*
 * Builds the request that starts a solo battle. The constructor fixes the command and session, the
 * Elo setter queues an elo parameter, and Call adds the server timestamp before passing the
 * request to CallBase.
 */
using Zaltanix.ZombiesWar.Gameplay;
using System;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;
using UnityEngine;

public class CallBattleStartSolo : CallBase {
        
        [Inject(Id="localplayer")]
        public IGameDynamicModel dynamicData;
        
        [Inject(Id="localplayer")]
        public UserModel player;
        public string lastBattleToken;
		
		[Inject]
               public CallBattleStartSolo (CoreServerSettings settings) {
			command = "/Battle/StartSolo";
			AddParameter("session",settings.session);
		}
		
		/// <summary>
		/// Write-only: each assignment adds an elo parameter, and there is no stored value to read
		/// back.
		/// </summary>
		public int Elo{
			set {
				AddParameter<int>("elo",value);
			}
		}

        public override void Call (Action<CallBase> onSuccess=null, Action<CallBase> onFailure=null){
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());
            base.Call(onSuccess, onFailure);
		}


        public class Factory : CallCreator<CallBattleStartSolo>{}
    }
