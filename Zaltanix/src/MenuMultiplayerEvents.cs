/*
 * Receives matchmaking and battle-start callbacks from MultiplayerMachine, which calls it through
 * IMultiplayerEvents once Start has registered this component as its event receiver. Each callback
 * updates the status label, the match callbacks forward to the ArenaMenu, and the side in
 * BattleData is set here as well. The rival's actor number captured in OnNewInfoForPlayer is later
 * used by OnStartPreparingVisuals to build the start-battle screen and, for online or bot battles,
 * to ask the server for a battle token.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui;
using zaltanix.coreserver.calls;
using Zaltanix.ZombiesWar.Ui.Menus;
using UnityEngine;
using Zenject;
using Zaltanix.ZombieWar.Gameplay;
using TMPro;
using zaltanix.corebase.user;
using DG.Tweening;
using zaltanix.corebase;
using zaltanix.kernel;

public class MenuMultiplayerEvents : MonoBehaviour, IMultiplayerEvents
{
    [Inject] Kernel _kernel;
    [Inject] private BattleData _battleData;
    [Inject] private ZombiesWarMenuProvider _menuProvider;
    [Inject] private CallFactory _callFactory;
    [Inject] private UserController userController;

    /// <summary>
    /// Actor number of the last player whose data arrived; -1 until OnNewInfoForPlayer runs.
    /// </summary>
    private int rivalNumber = -1;

    public TextMeshProUGUI text;

    private void Start()
    {
        // MultiplayerMachine.PlayerData calls the receiver without a null check, so this
        // registration has to happen before any player data arrives.
        MultiplayerMachine.instance.eventReceiver = this;
    }

    public void OnAllInfoReady()
    {
        text.text = "Entrando en la batalla";
    }

    public void OnAllPlayersReady()
    {
        text.text = "Ready!";
        _battleData.IsMatchReady = true;
    }

    public void OnConnected()
    {
        text.text = "Conectado. Buscando partida...";
    }

    public void OnConnecting()
    {
        // Resets the side so that whichever of OnMatchCreated or OnMatchJoined fires first assigns
        // it: the match creator gets 0 and the joiner gets 1.
        _battleData.MySide = -1;
        text.text = "Conectando...";
    }

    public void OnInitialized()
    {
        text.text = "Inicializando red";
    }

    public void OnMatchCreated()
    {
        text.text = "Partida creada, esperando rival";

        // Only the first assignment after OnConnecting takes effect; if the side is already set,
        // it is kept.
        if (_battleData.MySide == -1)
        {
            _battleData.MySide = 0;
        }

        ArenaMenu arenaMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
        arenaMenu.OnMatchCreated();
    }

    public void OnMatchJoined()
    {
        ArenaMenu arenaMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
        arenaMenu.OnRivalFound();
        text.text = "Partida encontrada";

        if (_battleData.MySide == -1)
        {
            _battleData.MySide = 1;
        }
    }

    public void OnShowCancelButton()
    {
        ArenaMenu arenaMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
        arenaMenu.ShowCancelButton();
    }

    public void OnCancelled()
    {
        var arenaMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<ArenaMenu>("ArenaMenu");
        arenaMenu.OnCancelled();
    }

    public void OnNewInfoForPlayer(int actorNr)
    {
        Debug.Log("Player info received ");
        rivalNumber = actorNr;
    }

    public void OnStartPreparingPVEVisuals()
    {
        var loadingMenu = _menuProvider.GetMenuNow<LoadingPVE>("LoadingPVE");
        _kernel.EnterScene(2, loadingMenu);
    }

    public void OnStartPreparingVisuals()
    {
        _menuProvider.HideLoadingMenu();

        // Sets Photon's message queue flag to false, so incoming messages are held during the
        // scene change until ResumeProcessingNetwork sets it back.
        MultiplayerMachine.instance.StopProcessingNetwork();

        var startBattleMenu = _menuProvider.GetMenuNow<StartBattleMenu>("StartBattleMenu");

        // Relies on OnNewInfoForPlayer having set rivalNumber. GetPlayerData returns null for an
        // actor number it has not stored, and the next lines read fields from the result.
        MultiplayerPlayerData playerData =
            MultiplayerMachine.instance.GetPlayerData<MultiplayerPlayerData>(rivalNumber);

        startBattleMenu.Initialize(userController.GetNick(), userController.GetElo(), playerData.Name,
            playerData.Elo);

        _kernel.EnterScene(2, startBattleMenu);
        
        // Online battles register against the rival's id and bot battles against the bot's Elo.
        // The returned token is stored in BattleData only on success; on failure the previous
        // value stays.
        if (_battleData.IsOnline)
        {
            CallBattleStart _callBattleStart = _callFactory.Create<CallBattleStart>();
            _callBattleStart.enemyId = playerData.Id;
            _callBattleStart.Call(
                onSuccess: (rq) =>
                {
                    CallBattleStart myResponse = (CallBattleStart) rq;
                    _battleData.LastBattleToken = myResponse.lastBattleToken;
                },
                onFailure: (rq) =>
                {
                }
            );
        }
        else if (_battleData.IsBot)
        {
            var _callBattleStartSolo = _callFactory.Create<CallBattleStartSolo>();
            _callBattleStartSolo.Elo = _battleData.botElo;
            _callBattleStartSolo.Call(
                onSuccess: (rq) =>
                {
                    CallBattleStartSolo myResponse = (CallBattleStartSolo) rq;
                    _battleData.LastBattleToken = myResponse.lastBattleToken;
                },
                onFailure: (rq) =>
                {
                }
            );
        }
    }

    public bool IsOnline()
    {
        return _battleData.IsOnline;
    }
}
