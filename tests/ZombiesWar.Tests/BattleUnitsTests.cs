/*
 * Builds a BattleController by hand in the constructor, with network, factions, characters,
 * effects, explosions and phases as child objects wired through a Zenject container and reflection
 * on private fields. Photon runs in offline mode so RPCs run locally. The tests spawn units from
 * three JSON templates and advance EngineLoop in 0.05 s steps, during which Ticker ticks
 * characters and explosions. They cover spawning and pooled disposal, damage, heal and death, area
 * effects, the undead and nurse units, explosions, and the AI's targeting, chasing and attacks.
 * RpcSpy records redirect and attack RPCs beside the real handlers, and the bus's damage and death
 * events collect in _events.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zenject;
using ZombiesWar.Controllers.Characters;
using static ZombiesWar.Example.MenuPrefabs;
using static ZombiesWar.Example.UnitPrefabs;

namespace ZombiesWar.Tests;

// Battle units as the scene and the prefabs hold them; Ticker does BattleController's per-frame ticks.
public class BattleUnitsTests
{
    /// <summary>
    /// The level index picks the array element: ZOMBIE at level 1 has 150 HP and 15 damage, at
    /// level 0 100 HP and 10 damage. Only ZOMBIE has movement speed and melee resistance, so a
    /// melee hit on a zombie loses a quarter.
    /// </summary>
    private const string Templates = @"{ ""characters"": {
        ""ZOMBIE"": { ""max_level"": 1, ""MovementSpeed"": 2, ""AttackRange"": 1, ""SightRange"": 8, ""HP"": [100, 150],
            ""Damage"": [10, 15], ""AttackSpeed"": [1, 1], ""MeleeResistance"": [0.25, 0.25] },
        ""NURSE"": { ""SightRange"": 8, ""HP"": [80], ""Damage"": [20] },
        ""UNDEAD"": { ""SightRange"": 8, ""HP"": [50], ""AttackSpeed"": [1] } } }";

    private readonly DiContainer _container = new DiContainer();
    private readonly MessageBus _bus = new MessageBus();
    private readonly AudioSystem _audio = new AudioSystem();
    private readonly List<IMessageBusEvent> _events = new List<IMessageBusEvent>();
    private readonly BattleController _battle;
    private readonly RpcSpy _rpcs;
    private readonly Faction _player;
    private readonly Faction _enemy;

    /// <summary>
    /// xUnit creates a new instance for each test, so the engine loop is reset and every battle
    /// object is built again per test.
    /// </summary>
    public BattleUnitsTests()
    {
        EngineLoop.Reset();
        // Offline mode makes the network's RPCs run on this client, which the death, chase and
        // attack checks rely on.
        PhotonNetwork.offlineMode = true;

        var staticModel = new ZombieWarGameStaticModel();
        staticModel.Load(Templates);
        _container.BindInstance<IMessageBus>(_bus);
        _container.BindInstance(_audio);
        _container.BindInstance<IGameStaticModel>(staticModel);
        _container.Bind<IGameDynamicModel>().WithId("localplayer").FromInstance(new ZombiesWarGameDynamicModel());
        _container.BindInstance(new BattleData { MySide = 0 });

        var root = new GameObject("Battle");
        _battle = root.AddComponent<BattleController>();
        _container.BindInstance(_battle);
        _battle.PlayMakerFsm = root.AddComponent<PlayMakerFSM>();
        _battle.Network = Child<NetworkController>(root, "Network", typeof(PhotonView));
        _rpcs = _battle.Network.gameObject.AddComponent<RpcSpy>();
        _battle.Factions = Child<FactionsController>(root, "Factions");
        _battle.Characters = Child<CharactersController>(root, "Characters");
        _battle.VisualEffects = Child<VisualEffectsController>(root, "VisualEffects");
        _battle.Explosions = Child<ExplosionsController>(root, "Explosions");
        _battle.Phases = Child<PhasesController>(root, "Phases");
        // Private references between the controllers are set by reflection before any injection or
        // initialization.
        Set(_battle.Phases, "_battle", _battle);
        Set(_battle.Factions, "_charactersController", _battle.Characters);
        Set(_battle.Factions, "_networkController", _battle.Network);

        var characters = _battle.Characters;
        SetupCharacters(characters, _battle, CharacterPrefab<CharacterGameplayController>("ZOMBIE"), NursePrefab(), UndeadPrefab());

        Set(_battle.VisualEffects, "_numbersPool",
            Pool(_battle.VisualEffects.gameObject, Prefab("Number", typeof(RectTransform), typeof(TextMeshProUGUI))));

        // Injection and the Initialize calls come only after every child and private field is set,
        // and characters are initialized before factions.
        _battle.InjectDependencies(_bus);
        for (var i = 0; i < root.transform.childCount; i++)
        {
            _container.InjectGameObject(root.transform.GetChild(i).gameObject);
        }
        characters.Initialize();
        _battle.Factions.Initialize();

        _player = NewFaction(0, Color.blue);
        _enemy = NewFaction(1, Color.red);
        // The tests rely on this split: only the enemy faction's units are hurt by player areas
        // and explosions and targeted by the player's AI.
        _battle.Factions.Make(_player, _enemy, EFactionRelationship.Enemy);
        SetProperty(_battle, "PlayerFaction", _player);
        SetProperty(_battle, "EnemyFaction", _enemy);

        // Without Ticker nothing advances between steps: walks, pending removals and explosions
        // move on only through its per-frame ticks.
        root.AddComponent<Ticker>().Battle = _battle;
        _bus.Subscribe<EntityDamagedEvent>(_events.Add);
        _bus.Subscribe<BattleController.EntityDiesEvent>(_events.Add);
    }

    [Fact]
    public void SpawnInitialisesFromTemplateWalksAndKillFreesToPools()
    {
        var characters = _battle.Characters;
        // A level-1 zombie walking from the origin towards z = 10.
        var unit = Spawn(1000, "ZOMBIE", 1, _player, Vector3.zero, new Vector3(0, 0, 10));

        Assert.Equal(150f, unit.Model.MaxHp);
        Assert.Equal(15f, unit.Model.Damage);
        Assert.Equal(1f, unit.Model.ColliderWidth);
        Assert.Same(unit, characters.FindCharacterController(1000));
        Assert.Same(unit.View, characters.FindCharacterView(1000));
        var healthBar = (HealthBar)characters.FindHealthBar(unit.View);
        Assert.False(healthBar.gameObject.activeSelf);
        // Level index 1 is shown as "2" on the bar, which stays hidden until the unit is damaged.
        Assert.Equal("2", healthBar.GetComponentInChildren<TextMeshProUGUI>(true).text);
        Assert.True(_audio.IsPlaying("ZOMBIE_spawn"));

        // A duplicate id and an unknown template both yield null and add nothing, so the
        // controller still holds one unit.
        Assert.Null(characters.Spawn(1000, 0, "ZOMBIE", 0, Vector3.zero, Vector3.forward, Vector3.forward, _player));
        Assert.Null(characters.Spawn(1001, 0, "UNKNOWN", 0, Vector3.zero, Vector3.forward, Vector3.forward, _player));
        Assert.Single(characters);

        // MovementSpeed 2 for 1 s puts the unit at z = 2. At network time 2 the walk projects to z
        // = 4, and at 60 it stops at the target, z = 10.
        Run(1f);
        Assert.Equal(2f, unit.transform.position.z, 2);
        Assert.Equal(4f, unit.GetPositionAt(2).z, 2);
        Assert.Equal(10f, unit.GetPositionAt(60).z, 2);

        // GUIDs are grouped by faction: faction 0 gives 1000 here and faction 1 gives 2000.
        Assert.Equal(1000, characters.GenerateGUID(_player));
        Assert.Equal(2000, characters.GenerateGUID(_enemy));

        // The kill only queues removal. The unit is still found until the next tick, stays active
        // about two seconds more, and is then deactivated with its model cleared.
        characters.KillCharacter(1000);
        Assert.Same(unit, characters.FindCharacterController(1000));
        Run(0.1f);
        Assert.Null(characters.FindCharacterController(1000));
        Assert.True(unit.gameObject.activeSelf);
        Run(2f);
        Assert.False(unit.gameObject.activeSelf);
        Assert.Null(unit.Model);

        // The freed unit comes back from the pool for the next spawn of the same template.
        Assert.Same(unit, Spawn(1002, "ZOMBIE", 0, _enemy, Vector3.zero, Vector3.zero));

        // A walk sent a second ago stands where the network time puts it, and stops at its end.
        var late = characters.Spawn(1003, _battle.Network.Time - 1, "ZOMBIE", 0, Vector3.zero, Vector3.forward, new Vector3(0, 0, 4), _player);
        // The walk's start lies one second in the past, so speed 2 over 1.05 s gives z = 2.1. A 5
        // s step then stops it at its end, z = 4.
        Run(0.05f);
        Assert.Equal(2.1f, late.transform.position.z, 2);
        EngineLoop.Step(5f);
        Assert.Equal(4f, late.transform.position.z, 3);

        // A unit with no AI is disposed all the same.
        late.AI = null;
        characters.KillCharacter(1003);
        // 2.1 s covers the removal tick plus the roughly two-second delay seen above.
        Run(2.1f);
        Assert.Null(late.Model);
    }

    [Fact]
    public void DamageLessResistanceHealClampsAndALocalUnitDiesThroughTheNetwork()
    {
        // Both are level-0 zombies: 100 HP and a melee resistance of 0.25.
        var target = Spawn(2000, "ZOMBIE", 0, _enemy, Vector3.zero, Vector3.zero);
        var attacker = Spawn(1000, "ZOMBIE", 0, _player, Vector3.forward, Vector3.forward);

        // 40 melee less 25% is 30, leaving 70 HP. The floating number shows 30 but the event
        // carries the raw 40, and the call returns false while the unit survives.
        Assert.False(target.ApplyDamage(attacker.View, 40, EDamageType.Melee));
        Assert.Equal(70f, target.Model.Hp);
        Assert.True(target.View.HealthBar is HealthBar bar && bar.gameObject.activeSelf);
        Assert.Contains(ShownNumbers(), label => label.text == "30");
        var damaged = Assert.IsType<EntityDamagedEvent>(_events.Last());
        Assert.Same(attacker.View, damaged.Source);
        Assert.Equal(40f, damaged.Amount);

        // The template has no ranged resistance, so the full 40 lands and leaves 30.
        target.ApplyDamage(null, 40, EDamageType.Ranged);
        Assert.Equal(30f, target.Model.Hp);

        // The heal clamps HP at the maximum of 100, while the number still shows the requested
        // +500.
        target.ApplyHeal(null, 500);
        Assert.Equal(100f, target.Model.Hp);
        Assert.Contains(ShownNumbers(), label => label.text == "+500");

        // A remote unit's death is declared by its owner only.
        _enemy.IsRemote = true;
        // With the enemy faction remote, even a 500 hit returns false and leaves IsDead unset.
        Assert.False(target.ApplyDamage(null, 500, EDamageType.Fire));
        Assert.False(target.Model.IsDead);
        _enemy.IsRemote = false;

        // Back to local, the same hit kills. Removal and the death event follow on a later tick,
        // within 0.3 s.
        Assert.True(target.ApplyDamage(null, 500, EDamageType.Fire));
        Assert.True(target.Model.IsDead);
        Assert.Same(target, _battle.Characters.FindCharacterController(2000));
        Run(0.3f);
        Assert.Null(_battle.Characters.FindCharacterController(2000));
        Assert.Contains(_events, e => e is BattleController.EntityDiesEvent dies && dies.Entity.Id == 2000);
    }

    [Fact]
    public void AreaAppliersPickTheirTargetsInItsRadius()
    {
        // The friend stands at the origin, the enemy at 2 inside radius 3, and the far enemy at 9
        // outside it. The friend starts wounded so the heal shows.
        var friend = Spawn(1000, "ZOMBIE", 0, _player, Vector3.zero, Vector3.zero);
        var enemy = Spawn(2000, "ZOMBIE", 0, _enemy, new Vector3(2, 0, 0), new Vector3(2, 0, 0));
        var farEnemy = Spawn(2001, "ZOMBIE", 0, _enemy, new Vector3(9, 0, 0), new Vector3(9, 0, 0));
        friend.Model.Hp = 50;

        var area = Area(_battle.gameObject, "Aura");
        _container.InjectGameObject(area.gameObject);
        area.StatsEffectApplier.AffectAllies = true;
        // A flat +0.5 melee resistance, given to allies only in this setup and taken off when the
        // area finishes.
        area.StatsEffectApplier.Effects = new[]
        {
            new StatsModifiersApplier.StatEffectSetting { Stat = EStat.MeleeResistance, FlatAmount = 0.5f }
        };
        area.Owner = friend.View;
        area.Faction = _player;
        area.Radius = 3;
        area.Angle = 360;
        area.TicksPerSecond = 1;
        area.Duration = 1.5f;
        area.DamageType = EDamageType.Fire;
        area.DamageEffectApplier.Amount = 10;
        area.HealEffectApplier.Amount = 5;
        var finished = false;
        // The callback marks the end of the area's 1.5 s duration.
        area.Play(() => finished = true);

        // The first tick applies at once. Fire 10 takes the enemy to 90, heal 5 brings the friend
        // to 55, and the friend's melee resistance goes from 0.25 to 0.75.
        area.Tick(0, 0.25f);
        Assert.Equal(90f, enemy.Model.Hp);
        Assert.Equal(55f, friend.Model.Hp);
        Assert.Equal(100f, farEnemy.Model.Hp);
        Assert.Equal(0.75f, friend.Model.Stats.Get(EStat.MeleeResistance));
        Assert.Equal(0.25f, enemy.Model.Stats.Get(EStat.MeleeResistance));

        // In percentage mode 0.2 means a fifth of max HP, 20 on a 100-HP zombie.
        area.DamageEffectApplier.Mode = DamageEffectApplier.EDamageMode.MaxHealthPercentage;
        area.DamageEffectApplier.Amount = 0.2f;
        // At one tick per second, 0.75 s elapsed brings no new tick. At 1.25 s the second tick
        // deals 20 and heals 5.
        area.Tick(0, 0.5f);
        Assert.Equal(90f, enemy.Model.Hp);
        area.Tick(0, 0.5f);
        Assert.Equal(70f, enemy.Model.Hp);
        Assert.Equal(60f, friend.Model.Hp);
        Assert.False(finished);

        // At 1.75 s the 1.5 s duration is over: the callback runs and the resistance bonus is
        // removed.
        area.Tick(0, 0.5f);
        Assert.True(finished);
        Assert.Equal(0.25f, friend.Model.Stats.Get(EStat.MeleeResistance));
        Assert.Equal(100f, farEnemy.Model.Hp);
    }

    [Fact]
    public void UndeadComesBackUntilKillsToDieAndNurseHealsFriendsEveryFourSeconds()
    {
        // The undead has 50 HP; KillsToDie 2 lets it come back after its first death only.
        var undead = (UndeadGameplayController)Spawn(2000, "UNDEAD", 0, _enemy, Vector3.zero, Vector3.zero);
        undead.KillsToDie = 2;

        // 60 fire kills it, but the controller keeps it registered so it can come back.
        Assert.True(undead.ApplyDamage(null, 60, EDamageType.Fire));
        Run(0.3f);
        Assert.True(undead.Model.IsDead);
        Assert.Same(undead, _battle.Characters.FindCharacterController(2000));

        // Resurrection is not immediate: the unit is still dead 0.3 s later, then back at its full
        // 50 HP after another second.
        undead.AI.Resurrect();
        Run(0.3f);
        Assert.True(undead.Model.IsDead);
        Run(1f);
        Assert.False(undead.Model.IsDead);
        Assert.Equal(50f, undead.Model.Hp);

        // The second death reaches KillsToDie, so the unit is removed and a further Resurrect is
        // refused.
        undead.ApplyDamage(null, 60, EDamageType.Fire);
        Run(0.3f);
        Assert.Null(_battle.Characters.FindCharacterController(2000));
        Assert.False(undead.Resurrect());

        // Friend and enemy both stand 3 from the nurse, inside its sight of 8, and both are down
        // to 10 HP.
        var friend = Spawn(1000, "ZOMBIE", 0, _player, new Vector3(3, 0, 0), new Vector3(3, 0, 0));
        var enemy = Spawn(2001, "ZOMBIE", 0, _enemy, new Vector3(0, 0, 3), new Vector3(0, 0, 3));
        friend.Model.Hp = enemy.Model.Hp = 10;
        Spawn(1001, "NURSE", 0, _player, Vector3.zero, Vector3.zero);

        // The friend receives the nurse's damage value of 20 as healing soon after spawn. No more
        // arrives by 3.75 s, the next comes by 4.25 s, and the enemy is never healed.
        Run(0.25f);
        Assert.Equal(30f, friend.Model.Hp);
        Run(3.5f);
        Assert.Equal(30f, friend.Model.Hp);
        Run(0.5f);
        Assert.Equal(50f, friend.Model.Hp);
        Assert.Equal(10f, enemy.Model.Hp);
    }

    [Fact]
    public void ExplosionDamagesEnemiesInRadiusOnceWithSoundAndShake()
    {
        // The enemy at 2 lies inside the radius 3 given to Explode; the enemy at 6 and the friend
        // of the exploding faction are not hit.
        var friend = Spawn(1000, "ZOMBIE", 0, _player, Vector3.zero, Vector3.zero);
        var enemy = Spawn(2000, "ZOMBIE", 0, _enemy, new Vector3(2, 0, 0), new Vector3(2, 0, 0));
        var farEnemy = Spawn(2001, "ZOMBIE", 0, _enemy, new Vector3(6, 0, 0), new Vector3(6, 0, 0));

        var holder = new GameObject("Explosion");
        holder.transform.SetParent(_battle.Explosions.transform);
        Area(holder, null);
        var explosion = holder.AddComponent<Explosion>();
        explosion.Duration = 1.5f;
        explosion.CameraShake = 1;
        Set(explosion, "_explosionSounds", new[] { "boom" });
        _container.InjectGameObject(holder);
        // The controller is initialized after the explosion object is parented and injected; from
        // then on Ticker ticks explosions too.
        _battle.Explosions.Initialize();

        var done = false;
        explosion.Faction = _player;
        // 30 fire damage in radius 3, and the sound from _explosionSounds starts at once.
        explosion.Explode(friend.View, 30, EDamageType.Fire, 3, true, () => done = true);
        Assert.True(_audio.IsPlaying("boom"));

        Run(0.25f);
        Assert.Equal(70f, enemy.Model.Hp);
        Assert.Equal(100f, friend.Model.Hp);
        Assert.Equal(100f, farEnemy.Model.Hp);
        // The shake moves the player faction's camera off the origin.
        Assert.NotEqual(Vector3.zero, _player.Camera.transform.position);
        Assert.False(done);

        // After the 1.5 s duration the callback has run and the enemy was hit only once, still 70.
        Run(1.5f);
        Assert.True(done);
        Assert.Equal(70f, enemy.Model.Hp);
    }

    [Fact]
    public void AiTargetsTheNearestEnemyInSightAttacksOnIntervalAndChasesOnChange()
    {
        // An ally stands at 1, live enemies at 3 and 5, and a dead enemy about 2.5 behind. The
        // dead one is skipped, so the live enemy at 3 is the nearest pick.
        var unit = Spawn(1000, "ZOMBIE", 0, _player, Vector3.zero, Vector3.zero);
        Spawn(1001, "ZOMBIE", 0, _player, new Vector3(0, 0, 1), new Vector3(0, 0, 1));
        var far = Spawn(2000, "ZOMBIE", 0, _enemy, new Vector3(0, 0, 5), new Vector3(0, 0, 5));
        var near = Spawn(2001, "ZOMBIE", 0, _enemy, new Vector3(0, 0, 3), new Vector3(0, 0, 3));
        Spawn(2002, "ZOMBIE", 0, _enemy, new Vector3(0, 0, -2.5f), Vector3.zero).Model.IsDead = true;
        Run(0.2f);
        var ai = unit.AI;

        ai.CalculateNewTarget();
        Assert.Same(near, ai.CurrentTarget);
        // The target at 3 lies beyond the 2 units of attack reach explained below, but inside
        // sight 8.
        Assert.False(ai.IsCurrentTargetOnAttackRange());
        Assert.True(ai.IsCurrentTargetOnVisionRange());

        // Chase sends a redirect only for a new destination or a stopped unit.
        ai.ChaseCurrent();
        // The redirect RPC reaches both the network controller and RpcSpy; the unit's walk now
        // ends at the target's position.
        Run(0.3f);
        Assert.Single(_rpcs.Redirects);
        Assert.Equal(near.transform.position, unit.Model.GetCurrentSegment().End);
        // The same destination while still walking sends no redirect. Chasing far is a new
        // destination, so a second redirect goes out at once.
        ai.ChaseCurrent();
        Run(0.2f);
        Assert.Single(_rpcs.Redirects);
        ai.ChaseTarget(far);
        Assert.Equal(2, _rpcs.Redirects.Count);

        // Edge to edge: range 1 plus two half widths of 0.5 reaches 2 units between centres.
        unit.Stop();
        near.Stop();
        unit.transform.position = Vector3.zero;
        near.transform.position = new Vector3(0, 0, 2);
        Assert.True(ai.IsCurrentTargetOnAttackRange());

        // Attacking stops the walk. 10 damage less 25% melee resistance takes the target to 92.5.
        ai.Attack();
        Assert.False(unit.Model.Walking);
        Run(0.3f);
        Assert.Equal(92.5f, near.Model.Hp);
        // A second attack 0.3 s later sends no RPC. After 1.4 s in all, the next one goes out and
        // brings HP to 85.
        ai.Attack();
        Run(0.3f);
        Assert.Single(_rpcs.Attacks);
        Run(0.8f);
        ai.Attack();
        Run(0.3f);
        Assert.Equal(2, _rpcs.Attacks.Count);
        Assert.Equal(85f, near.Model.Hp);

        // Same destination as last sent, but the attack stopped the unit.
        ai.ChaseTarget(far);
        Assert.Equal(3, _rpcs.Redirects.Count);
    }

    /// <summary>
    /// Spawns at the current network time, facing forward, walking from position to target.
    /// </summary>
    private CharacterGameplayController Spawn(int id, string type, int level, IFaction faction, Vector3 position, Vector3 target)
    {
        return _battle.Characters.Spawn(id, _battle.Network.Time, type, level, position, Vector3.forward, target, faction);
    }

    /// <summary>
    /// Advances in 0.05 s steps. The 0.001 margin keeps float sums from adding a step: Run(0.3f)
    /// makes 6 steps, where six summed 0.05s may fall just short of 0.3 and allow a seventh.
    /// </summary>
    private static void Run(float seconds)
    {
        for (var elapsed = 0f; elapsed < seconds - 0.001f; elapsed += 0.05f)
        {
            EngineLoop.Step(0.05f);
        }
    }

    /// <summary>
    /// Active floating-number labels, picked by the name prefix of the Number prefab's copies.
    /// </summary>
    private IEnumerable<TextMeshProUGUI> ShownNumbers()
    {
        return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>()
            .Where(label => label.name.StartsWith("Number(") && label.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Each faction gets its own camera, which the explosion shake moves.
    /// </summary>
    private Faction NewFaction(int id, Color color)
    {
        var faction = new Faction(id) { Color = color, Camera = new GameObject("Camera " + id).AddComponent<Camera>() };
        _battle.Factions.RegisterFaction(faction);
        return faction;
    }

    private class Ticker : MonoBehaviour
    {
        public BattleController Battle;

        private void Update()
        {
            Battle.Characters.Tick(Battle.Network.Time, Time.deltaTime);
            // Explosions are ticked only once their controller is initialized, which only the
            // explosion test does.
            if (Battle.Explosions.IsInitialized)
            {
                Battle.Explosions.Tick(Battle.Network.Time, Time.deltaTime);
            }
        }
    }

    // A second receiver of the network's RPCs, recording them.
    private class RpcSpy : MonoBehaviour
    {
        /// <summary>
        /// Targets of redirect RPCs and target ids of attack RPCs, in arrival order.
        /// </summary>
        public readonly List<Vector3> Redirects = new List<Vector3>();
        public readonly List<int> Attacks = new List<int>();

        /// <summary>
        /// PUN calls a [PunRPC] method by name on every component of the view's object, so this
        /// runs alongside the network controller's own handler.
        /// </summary>
        [PunRPC]
        private void RPCRedirectCharacter(int id, Vector3 position, Vector3 target, double time) => Redirects.Add(target);

        [PunRPC]
        private void RPCCharacterAttack(int source, int target, float damage, double time) => Attacks.Add(target);
    }
}
