/*
 * Checks faction registration and pairwise relationships on a FactionsController. CreateController
 * injects the controller from a container that holds a BattleData with MySide 0 and then calls
 * Initialize, so every test gets a ready controller. Relations are set with Make and removed with
 * Unmake, and lookups go by the integer passed to each Faction.
 */
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Factions;
using Zenject;

namespace ZombiesWar.Tests;

public class FactionsTests
{
    public FactionsTests()
    {
        EngineLoop.Reset();
    }

    private static FactionsController CreateController()
    {
        var container = new DiContainer();
        container.BindInstance(new BattleData { MySide = 0 });
        var controller = new GameObject("Factions").AddComponent<FactionsController>();
        container.Inject(controller);
        controller.Initialize();
        return controller;
    }

    [Fact]
    public void RelationshipsAreSymmetricAndOneTypePerPair()
    {
        var factions = CreateController();
        IFaction a = new Faction(0), b = new Faction(1), c = new Faction(2);
        factions.RegisterFaction(a);
        factions.RegisterFaction(b);
        factions.RegisterFaction(c);

        // With no relation set, a registered faction is its own friend, two different ones are not
        // enemies, and faction 0 has no enemy yet.
        Assert.True(factions.AreFriends(a, a));
        Assert.False(factions.AreEnemies(a, b));
        Assert.Null(factions.FindEnemyFactionOf(0));
        Assert.Same(b, factions.FindFaction(1));

        factions.Make(a, b, EFactionRelationship.Enemy);
        Assert.True(factions.AreEnemies(a, b));
        Assert.True(factions.AreEnemies(b, a));
        Assert.False(factions.AreFriends(a, b));
        // The enemy lookup takes the faction number: 0 finds b and 1 finds a, while 2, with no
        // relation, finds none.
        Assert.Same(b, factions.FindEnemyFactionOf(0));
        Assert.Same(a, factions.FindEnemyFactionOf(1));
        Assert.Null(factions.FindEnemyFactionOf(2));

        // A new relation replaces the old one, in either direction.
        factions.Make(b, a, EFactionRelationship.Neutral);
        Assert.False(factions.AreEnemies(a, b));
        Assert.True(factions.AreNeutral(a, b));

        // Unmake removes the neutral relation, and a faction stays its own friend.
        factions.Unmake(a, b, EFactionRelationship.Neutral);
        Assert.False(factions.AreNeutral(b, a));
        Assert.True(factions.AreFriends(b, b));

        factions.UnregisterFaction(c);
        // Once unregistered, c is not even its own friend and can no longer be found by its
        // number.
        Assert.False(factions.AreFriends(c, c));
        Assert.Null(factions.FindFaction(2));
    }
}
