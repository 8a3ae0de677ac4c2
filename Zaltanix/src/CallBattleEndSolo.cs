/*
 * Sends the end-of-battle request to the solo endpoint, reusing the session setup inherited from
 * CallBattleEnd and adding the local player's battle token and the server timestamp just before
 * sending.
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

public class CallBattleEndSolo : Zaltanix.ZombieWar.Gameplay.CallBattleEnd {

    [Inject]
    public CallBattleEndSolo (CoreServerSettings settings)  : base(settings){
        // Assigned after the base constructor has run, so it replaces the command that
        // CallBattleEnd set.
        command = "/Battle/EndSolo";
    }

    public override void Call (Action<CallBase> actionOnOk=null, Action<CallBase> actionOnFail=null){    
        AddParameter("battleToken",((ZombiesWarUserModel)player).lastBattleToken);
        AddParameter<int>("time", _serverTimeController.GetServerTimestamp());
        base.Call(actionOnOk, actionOnFail);
    }

    public new class Factory : CallCreator<CallBattleEndSolo>{}
}
