/*
 * Builds the request that cancels a battle. It only sets the command and session, and Call is not
 * overridden, so sending is left to CallBase.
 */
using Zaltanix.ZombiesWar.Gameplay;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace Zaltanix.ZombieWar.Gameplay {
    public class CallBattleCancel : CallBase {
        
        [Inject(Id="localplayer")]
        public IGameDynamicModel dynamicData;
        
        [Inject(Id="localplayer")]
        public UserModel player;
		
		[Inject]
               public CallBattleCancel (CoreServerSettings settings) {
			command = "/Battle/Cancel";
			AddParameter("session",settings.session);
		}
        

        public class Factory : CallCreator<CallBattleCancel>{}
    }
}
