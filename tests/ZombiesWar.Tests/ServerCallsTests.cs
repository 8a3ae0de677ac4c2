/*
 * Exercises the client's server calls and its chest and spin systems against a GameServerHost
 * started for each test, checking both the client models and the server player's state after each
 * operation. The constructor resets the engine loop, installs the bindings through
 * BattleScene.Install and the gacha installer, and resolves the models and systems the tests
 * share; Dispose stops the server. Send, Open and the local Launch turn callback-style operations
 * into one value to assert on: an outcome label for calls, or 0 or an error code for chest and
 * spin operations. SetResource writes the same amount on both sides so client and server checks
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.User;
using zaltanix.chests;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.chests;
using zaltanix.coreserver.calls.gachas;
using zaltanix.gacha;
using zaltanix.game;
using Zenject;
using ZombiesWar.Example;

/// <summary>
/// The client's server calls against the game server stand-in, started on a free port; the game's
/// installers bind the client, pointed at the stand-in as the scene would set them.
/// </summary>
public class ServerCallsTests : IDisposable
{
    private readonly GameServerHost _server = GameServerHost.Start();
    private readonly GameServer.Player _player;
    private readonly DiContainer _container = new DiContainer();
    private readonly CoreServerSettings _settings;
    private readonly ZombiesWarUserModel _user;
    private readonly ZombieWarGameStaticModel _statics;
    private readonly ZombiesWarGameDynamicModel _dynamic;
    private readonly ChestWarehouse _chests;
    private readonly CallFactory _calls;
    private GachaPrizesModel[] _prizes;

    public ServerCallsTests()
    {
        // Resets the shared engine loop first, since the chest tests advance it with
        // EngineLoop.Step to run chest timers.
        EngineLoop.Reset();
        _player = BattleScene.Install(_container, _server);
        // The gacha installer is a component, so it is added to a GameObject and injected before
        // its bindings are installed.
        var gachaInstaller = new GameObject("Installers").AddComponent<DIGachaInstaller>();
        _container.Inject(gachaInstaller);
        gachaInstaller.InstallBindings();

        _settings = _container.Resolve<CoreServerSettings>();
        _user = _container.ResolveId<ZombiesWarUserModel>("localplayer");
        _statics = _container.Resolve<ZombieWarGameStaticModel>();
        _dynamic = _container.ResolveId<ZombiesWarGameDynamicModel>("localplayer");
        _chests = _container.Resolve<ChestWarehouse>();
        _calls = _container.Resolve<CallFactory>();
    }

    public void Dispose() => _server.Dispose();

    /// <summary>Sends the call and checks which action ran, with the call itself.</summary>
    private static void Send(CallBase call, bool ok = true)
    {
        string outcome = null;
        // Both actions receive a call object; "other" is recorded when that object is not the one
        // sent, and the check then fails.
        call.Call(c => outcome = c == call ? "ok" : "other", c => outcome = c == call ? "fail" : "other");
        Assert.Equal(ok ? "ok" : "fail", outcome);
    }

    /// <summary>
    /// Writes the amount to the server player and the local model in one chained assignment, so
    /// both sides hold the same value.
    /// </summary>
    private void SetResource(string id, int amount) => _user.GetResource(id).Value = _player.Resources[id] = amount;

    /// <summary>A new chest from the server's test chest command, as its answer gives it to the client.</summary>
    private string NewChest()
    {
        var before = new HashSet<string>(_player.Chests.Keys);
        Send(_calls.Create<CallGenerateTestChest>());
        // The new chest is the one key that was not there before the call; Single fails if none or
        // several appeared.
        return _player.Chests.Keys.Single(key => !before.Contains(key));
    }

    /// <summary>
    /// Finds the dynamic model slot holding the chest with that id; Single fails unless exactly one
    /// slot does.
    /// </summary>
    private string Slot(string id) => _dynamic.PlayerChests.Single(slot => _dynamic.GetPlayerChest(slot).id == id);

    /// <summary>The error code the chest operation gives, or 0 when it succeeds (its prizes in _prizes).</summary>
    private int Open(Action<ChestSystem.OnChestSuccess, ChestSystem.OnChestError> open)
    {
        // The code stays -1 when neither callback runs.
        var code = -1;
        open(p => { _prizes = p; code = 0; }, e => code = e);
        return code;
    }

    /// <summary>
    /// The premium price for a number of seconds, rounded up: at a rate of 0.5, 90 seconds cost 45
    /// and 91 seconds cost 46.
    /// </summary>
    private int Premium(double seconds) => (int)Math.Ceiling(seconds * _statics.GetResource("time").premium_rate);

    /// <summary>
    /// A solo start returns a token that the user model also stores. A solo win then gives 16 elo
    /// and 30 gold on both sides, and an online draw against a rival 400 elo above gives 13 elo and
    /// 10 gold.
    /// </summary>
    [Fact]
    public void BattleStartGivesTheTokenThatBattleEndSpendsForEloAndGold()
    {
        _player.Elo = 1000;
        var start = _calls.Create<CallBattleStartSolo>();
        start.Elo = 1000;
        Send(start);
        Assert.NotEmpty(start.lastBattleToken);
        Assert.Equal(start.lastBattleToken, _user.lastBattleToken);

        var gold = _player.Resources.GetValueOrDefault("gold");
        var end = _calls.Create<CallBattleEndSolo>();
        end.victory = "true";
        Send(end);
        Assert.Equal(16, end.eloDelta);
        Assert.Equal(("gold", 30), (end.battleEndGacha[0].json, end.battleEndGacha[0].value));
        // Elo and gold match on the server and the client after the win.
        Assert.Equal((1016, 1016, gold + 30), (_player.Elo, _user.elo.Value, _player.Resources["gold"]));
        Assert.Equal(_player.Resources["gold"], _user.GetResource("gold").Value);

        var rival = _server.AddPlayer();
        rival.Elo = 1416;
        var online = _calls.Create<CallBattleStart>();
        online.enemyId = rival.Id;
        Send(online);
        var draw = _calls.Create<CallBattleEnd>();
        draw.enemyId = rival.Id;
        draw.victory = "draw";
        Send(draw);
        Assert.Equal((13, 10), (draw.eloDelta, draw.battleEndGacha[0].value));
    }

    [Fact]
    public void RefusedOrUnreachableCallsRunTheFailAction()
    {
        // Cancelling with no battle started is refused; after a start, cancelling succeeds.
        Send(_calls.Create<CallBattleCancel>(), ok: false);
        Send(_calls.Create<CallBattleStart>());
        Send(_calls.Create<CallBattleCancel>());
        // Pointing the client at a port where the call cannot connect also runs the fail action.
        _settings.url = "http://127.0.0.1:1/";
        Send(_calls.Create<CallBattleStart>(), ok: false);
    }

    /// <summary>
    /// Starts a chest timer, checks the refusals and the instant price while it runs, then finishes
    /// it once the time is over and checks the prizes on both sides.
    /// </summary>
    [Fact]
    public void TimedChestOpensWithTheServersPrizesOnceItsTimeHasRun()
    {
        var chests = _container.Resolve<ChestSystem>();
        var id = NewChest();
        var chest = _chests.Find(id);
        var seconds = chest.template.time_to_open;
        // Before it is started, a new chest reports its full template time as the time left.
        Assert.Equal(TimeSpan.FromSeconds(seconds), chests.GetOpenTimeLeft(chest));

        var started = 0;
        // Success counts up, and failure stores the error code negated.
        chests.StartOpen(id, () => started++, e => started = -e);
        Assert.Equal(1, started);
        chest = _chests.Find(id);
        var slot = Slot(id);
        // A second start is refused with ChestsInvalidState, leaving one chest opening and not yet
        // ready.
        chests.StartOpen(id, () => started++, e => started = -e);
        Assert.Equal(-ErrorCodes.ChestsInvalidState, started);
        Assert.Equal((1, false), (chests.GetChestOpeningCount(), chests.IsReadyToBeOpened(chest)));
        // Finishing before the time has run is refused.
        Assert.Equal(ErrorCodes.ChestsInvalidTime, Open((ok, fail) => chests.FinishOpen(id, slot, ok, fail)));

        EngineLoop.Step(seconds / 2);
        var left = TimeSpan.Zero;
        // seconds - seconds / 2 is the time still left after stepping seconds / 2, and the instant
        // price covers only that.
        Assert.Equal(Premium(seconds - seconds / 2), chests.GetOpenInstantlyPriceQuantity(chest, ref left));
        Assert.Equal(seconds - seconds / 2, left.TotalSeconds, 3);

        // One second past the end, the chest is ready and no longer counted as opening.
        EngineLoop.Step(seconds - seconds / 2 + 1);
        Assert.Equal((0, true), (chests.GetChestOpeningCount(), chests.IsReadyToBeOpened(chest)));
        SetResource("gems", 1000);
        // An instant finish is refused once the time has run, even with gems to pay for it.
        Assert.Equal(ErrorCodes.ChestsInvalidTime, Open((ok, fail) => chests.FinishOpenInstantly(id, slot, ok, fail)));
        var gold = _player.Resources.GetValueOrDefault("gold");
        Assert.Equal(0, Open((ok, fail) => chests.FinishOpen(id, slot, ok, fail)));
        // The prize is 10 gold plus seconds / 60, so 3600 seconds of opening time give 70.
        Assert.Equal((GachaType.RESOURCES, "gold", 10 + seconds / 60), (_prizes[0].Type, _prizes[0].json, _prizes[0].value));
        Assert.Equal(gold + 10 + seconds / 60, _player.Resources["gold"]);
        // After opening, the chest is gone from the warehouse, its slot and the server.
        Assert.Equal((null, null, false), (_chests.Find(id), _dynamic.GetPlayerChest(slot), _player.Chests.ContainsKey(id)));
    }

    [Fact]
    public void PaidVideoAndFreeOpeningsAndTheirLocalRefusals()
    {
        var chests = _container.Resolve<ChestSystem>();
        foreach (var open in new Action<ChestSystem.OnChestSuccess, ChestSystem.OnChestError>[]
                 {
                     (ok, fail) => chests.OpenInstantly("nope", "0", ok, fail), (ok, fail) => chests.FinishOpen("nope", "0", ok, fail),
                     (ok, fail) => chests.OpenWithVideo("nope", "0", ok, fail), (ok, fail) => chests.FinishOpenFree("nope", ok, fail),
                     (ok, fail) => chests.FinishOpenInstantly("nope", "0", ok, fail), (ok, fail) => chests.StartOpen("nope", () => ok(null), fail),
                 })
        {
            // An unknown instance id is refused the same way by each of the six operations.
            Assert.Equal(ErrorCodes.ChestsInvalidInstanceId, Open(open));
        }

        var id = NewChest();
        var seconds = _chests.Find(id).template.time_to_open;
        // One gem short of the full instant price is refused; the exact price succeeds and leaves
        // zero gems.
        SetResource("gems", Premium(seconds) - 1);
        Assert.Equal(ErrorCodes.ChestsNotEnoughResources, Open((ok, fail) => chests.OpenInstantly(id, Slot(id), ok, fail)));
        SetResource("gems", Premium(seconds));
        Assert.Equal(0, Open((ok, fail) => chests.OpenInstantly(id, Slot(id), ok, fail)));
        Assert.Equal(10 + seconds / 60, _prizes[0].value);
        Assert.Equal((0, null), (_player.Resources["gems"], _chests.Find(id)));

        id = NewChest();
        // A chest that has not been started can't be opened by video or finished.
        foreach (var open in new Action<ChestSystem.OnChestSuccess, ChestSystem.OnChestError>[]
                 {
                     (ok, fail) => chests.OpenWithVideo(id, Slot(id), ok, fail), (ok, fail) => chests.FinishOpen(id, Slot(id), ok, fail),
                     (ok, fail) => chests.FinishOpenInstantly(id, Slot(id), ok, fail),
                 })
        {
            Assert.Equal(ErrorCodes.ChestsInvalidState, Open(open));
        }

        chests.StartOpen(id, () => { }, e => Assert.Fail("start " + e));
        // Once started, the chest can't be opened instantly but can be opened with a video.
        Assert.Equal(ErrorCodes.ChestsInvalidState, Open((ok, fail) => chests.OpenInstantly(id, Slot(id), ok, fail)));
        Assert.Equal(0, Open((ok, fail) => chests.OpenWithVideo(id, Slot(id), ok, fail)));
        Assert.Null(_chests.Find(id));

        id = NewChest();
        chests.StartOpen(id, () => { }, e => Assert.Fail("start " + e));
        // Stepping to 100 seconds before the end makes the instant finish cost Premium(100).
        EngineLoop.Step(seconds - 100);
        SetResource("gems", Premium(100) - 1);
        Assert.Equal(ErrorCodes.ChestsNotEnoughResources, Open((ok, fail) => chests.FinishOpenInstantly(id, Slot(id), ok, fail)));
        SetResource("gems", Premium(100));
        Assert.Equal(0, Open((ok, fail) => chests.FinishOpenInstantly(id, Slot(id), ok, fail)));
        Assert.Equal((0, null), (_player.Resources["gems"], _chests.Find(id)));

        // The free chest opens and is removed from both the client and the server.
        Assert.Equal(0, Open((ok, fail) => chests.FinishOpenFree("FREE_1", ok, fail)));
        Assert.Equal((null, false), (_dynamic.GetFreeChest("FREE_1"), _player.Chests.ContainsKey("FREE_1")));
    }

    [Fact]
    public void SpinsAreCheckedLocallyAndAValidOneGetsTheServersPrizes()
    {
        // Braces are doubled so string.Format keeps the literal JSON braces; {0} is the id, {1}
        // the active flag and {2} the end year.
        const string spin = "{{'id': '{0}', 'active': {1}, 'start_date': '2000-01-01', 'end_date': '{2}-01-01', 'resource': 'gems', 'amount': 1}}";
        // Loads one inactive spin and one active spin that has ended; SPIN_BASIC is still found
        // from the static data afterwards.
        _statics.Load("{'gacha_spins': {'OFF': " + string.Format(spin, "OFF", "false", 2100) + ", 'OLD': " + string.Format(spin, "OLD", "true", 2001) + "}}");
        var spins = _container.Resolve<GachaSpinSystem>();
        int Launch(string id)
        {
            var code = -1;
            spins.LaunchSpin(id, p => { _prizes = p; code = 0; }, e => code = e);
            return code;
        }

        // A missing spin, an inactive spin and an out-of-date spin each give their own code.
        Assert.Equal((ErrorCodes.SpinNotFound, ErrorCodes.SpinNotActive, ErrorCodes.SpinInvalidDate), (Launch("NOPE"), Launch("OFF"), Launch("OLD")));
        var valid = _statics.GetGachaSpin("SPIN_BASIC");
        SetResource(valid.resource, valid.amount - 1);
        Assert.Equal(ErrorCodes.SpinNotEnoughResources, Launch("SPIN_BASIC"));

        SetResource(valid.resource, valid.amount);
        Assert.Equal(0, Launch("SPIN_BASIC"));
        Assert.Equal(GachaType.CHARACTERS, _prizes[0].Type);
        // The prize's json names the character after a "Characters/" prefix.
        var id = _prizes[0].json.Substring("Characters/".Length);
        Assert.True(((ZombiesWarCharacterStaticModel)_statics.GetCharacter(id)).Usable);
        // The spin's cost is taken on both the server and the client.
        Assert.Equal((0, 0), (_player.Resources[valid.resource], _user.GetResource(valid.resource).Value));
        // The new player has no fragments; the client's character now holds the prize's.
        Assert.Equal(_prizes[0].value, _container.Resolve<ZombiesWarCharacterSystem>().GetCharacterModel(id).Fragments);
    }

}
