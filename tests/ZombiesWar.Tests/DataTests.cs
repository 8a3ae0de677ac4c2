/*
 * Checks the data layer against the shipped static data and the new player's data. The constructor
 * runs ZombiesWarInstaller into a fresh container and resolves three objects: the static model,
 * plus the user and dynamic models bound under the "localplayer" id. The tests read these through
 * lookups and controllers, and check the answers for known ids, missing ids and out-of-range
 * values. The dynamic model is also fed player JSON through Load, and Init then rebuilds its
 * warehouses from that data. Entries whose templates are missing are dropped during the rebuild.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.User;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace ZombiesWar.Tests
{
    /// <summary>The data layer on the shipped static data and new player, bound by the game installer.</summary>
    public class DataTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own container and fresh
        /// player models.
        /// </summary>
        private readonly DiContainer _container = new DiContainer();
        private readonly ZombieWarGameStaticModel _static;
        private readonly ZombiesWarUserModel _user;
        private readonly ZombiesWarGameDynamicModel _dynamic;

        public DataTests()
        {
            // This runs before the installer, so every test starts from a reset engine loop.
            EngineLoop.Reset();
            var installer = new GameObject("Installer").AddComponent<ZombiesWarInstaller>();
            // Injection comes before InstallBindings so that the installer's injected members are
            // set when it binds.
            _container.Inject(installer);
            installer.InstallBindings();
            _static = _container.Resolve<ZombieWarGameStaticModel>();
            // The id must match the one the installer uses for the local player.
            _user = _container.ResolveId<ZombiesWarUserModel>("localplayer");
            _dynamic = _container.ResolveId<ZombiesWarGameDynamicModel>("localplayer");
        }

        [Fact]
        public void StaticModelAnswersFromTheShippedData()
        {
            // A direct entry from the shipped advantage table.
            Assert.Equal(0.3f, _static.GetBotAdvantage("BIKER", "ROCKER"));
            Assert.Equal(0.2f, _static.GetBotAdvantage("RAPPER", "BIKER")); // RAPPER's row is empty: BIKER's, negated
            Assert.Equal(0f, _static.GetBotAdvantage("ROCKER", "RAPPER")); // neither row reaches the other
            // An unknown character gives 0, not an error.
            Assert.Equal(0f, _static.GetBotAdvantage("BIKER", "NOBODY"));
            // Chapters come back in the order of the shipped data.
            Assert.Equal(new[] { "CHAPTER_1", "CHAPTER_2" }, _static.GetAllChapters().Select(c => c.id));
            Assert.False(_static.GetChapter("CHAPTER_2").unlocked);
            Assert.Null(_static.GetChapter("CHAPTER_9"));

            // The lookup returns the ZombiesWar subtype, so its card type can be read.
            var turret = Assert.IsType<ZombiesWarCharacterStaticModel>(_static.GetCharacter("SCENE_TURRET_MACHINEGUN"));
            Assert.Equal(ECardType.Turret, turret.Type);
            Assert.Equal(ERarity.Common, ((Zaltanix.ZombiesWar.Model.Items.ItemStaticModel) _static.GetItem("BIKER_FRAGMENT")).Rarity);
            Assert.Equal(3600, _static.GetChest("WOODEN_BOX").time_to_open);
            Assert.Equal("BattleZone2", _static.GetArena("ARENA_2").scene);
            Assert.Equal("gems", _static.GetGachaSpin("SPIN_BASIC").resource);
            Assert.Equal(0.01f, _static.GetResource("time").premium_rate);
            Assert.Equal(8, ((ZombieWarConfigModel) _static.GetConfiguration()).squad_size);
            Assert.Null(_static.GetCharacter(null));
            Assert.Null(_static.GetChest("GONE_BOX"));
        }

        [Fact]
        public void InGameDataGivesChestCardsByArenaAndRarity()
        {
            var ingame = (ZombieWarIngameStaticModel) _static.GetInGame();
            // Chest card counts are range strings. Arena 1 at Rare gives "4-6".
            Assert.Equal("4-6", ingame.GetChestCardsByRarity(1, (int) ERarity.Rare));
            Assert.Equal("2-3", ingame.GetChestCardsByRarity(7, (int) ERarity.Epic)); // past the last arena: the last entry
            Assert.Equal("0-0", ingame.GetChestCardsByRarity(0, (int) ERarity.Legendary)); // rarity missing in that arena
        }

        [Fact]
        public void DynamicModelInitRebuildsEveryWarehouseFromThePlayerData()
        {
            var model = _dynamic;
            // The dynamic models were initialised by the installer, so the warehouses already hold
            // the new player's buildings, items, characters, quests and chests.
            Assert.Equal("HQ", model.BuildingWarehouse.Find("BUILDING_1").Template.id);
            Assert.Equal("BIKER_FRAGMENT", model.ItemWarehouse.Find("ITEM_1").Template.id);
            Assert.NotNull(model.InventoryWarehouse.Find("INVENTORY_1"));
            Assert.Equal(2, model.CharacterWarehouse.Find("BIKER").VisualLevel);
            Assert.NotNull(model.QuestGroupWarehouse.Find("MILESTONES"));
            Assert.Equal(5, model.QuestsWarehouse.Find("QUEST_1").GetTargetValue(0));
            Assert.Equal("WOODEN_BOX", Assert.Single(model.ChestWarehouse).template.id);

            // The JSON uses single quotes. It defines two item stacks of the same template, a
            // chest with an unknown template and a quest with an unknown template.
            model.Load("{'characters': {}, 'items': {'A': {'templateId': 'BIKER_FRAGMENT', 'quantity': 2}, 'B': {'templateId': 'BIKER_FRAGMENT', 'quantity': 4}}," +
                       " 'player_chests': {'0': {'id': 'X', 'templateId': 'GONE_BOX'}}, 'quests': {'Q': {'template_id': 'GONE'}}}");
            // Init rebuilds the warehouses, and after it they reflect only the loaded data. The
            // empty character map removes BIKER.
            model.Init();
            Assert.Null(model.CharacterWarehouse.Find("BIKER"));
            Assert.Null(model.ItemWarehouse.Find("ITEM_1"));
            // Quantities add up across stacks of the same template: 2 + 4 = 6.
            Assert.Equal(6, model.GetItemQuantity("BIKER_FRAGMENT"));
            Assert.Equal(0, model.GetItemQuantity("NOTHING"));
            Assert.Empty(model.ChestWarehouse); // its template is missing
            // The quest whose template is unknown is dropped. QUEST_1 is gone because it is not in
            // the loaded data.
            Assert.Null(model.QuestsWarehouse.Find("Q"));
            Assert.Null(model.QuestsWarehouse.Find("QUEST_1"));
        }

        [Fact]
        public void FreeAndPlayerChestsAreFoundAndRemoved()
        {
            IGameDynamicModel model = _dynamic;
            // Free chests are looked up by their own id. CHEST_1 is a player chest, so the
            // free-chest lookup gives null.
            Assert.Equal("BASIC_BOX", model.GetFreeChest("FREE_1").templateId);
            Assert.Null(model.GetFreeChest("CHEST_1"));
            // PlayerChests yields keys. GetPlayerChest turns the single key into the chest whose
            // id is CHEST_1.
            Assert.Equal("CHEST_1", model.GetPlayerChest(Assert.Single(model.PlayerChests)).id);

            model.RemoveFreeChest("FREE_1");
            // Player chests are removed by key ("0"), not by the chest id.
            model.RemovePlayerChest("0");
            Assert.Null(model.GetFreeChest("FREE_1"));
            Assert.Empty(model.PlayerChests);
        }

        [Fact]
        public void UserSquadsAndControllersAnswerFromTheUserModel()
        {
            // The arguments are squad, then slot. Slot 8 is past the 8-member squad, and squad 3
            // is past the new player's squads, so both give string.Empty.
            Assert.Equal("BIKER", _user.getSquadMember(0, 0));
            Assert.Equal(string.Empty, _user.getSquadMember(0, 8));
            Assert.Equal(string.Empty, _user.getSquadMember(3, 0));
            Assert.Same(_user.getSquad(0), _user.CurrentSquad);

            var controller = _container.Resolve<ZombiesWarUserController>();
            // The same controller is bound under the base UserController type.
            Assert.Same(controller, _container.Resolve<UserController>());
            Assert.Equal(1, controller.GetUserCurrentLevel());
            Assert.Equal("BattleZone1", controller.GetCurrentArenaScene());
            _user.elo.Value = 1200; // ARENA_2's min_elo
            Assert.Equal("BattleZone2", controller.GetCurrentArenaScene());
            _user.elo.Value = 9000; // past the last arena
            // The variant is 2 once the elo is past the last arena.
            Assert.Equal(2, controller.GetCurrentArenaVariant());

            int gold = 0;
            // The handler gets the current value at once (500) and again on each change. Leaving
            // the using block disposes the subscription.
            using (controller.SubscribeLocal<int>("gold", value => gold = value))
            {
                Assert.Equal(500, gold);
                controller.SetResourceAmount("gold", 420);
                Assert.Equal(420, gold);
            }

            var resources = _container.Resolve<BuildingsController>().resources;
            Assert.Equal("gems", resources.GetPremiumId());
            Assert.Equal(50, resources.GetPremium());
            // With time's premium_rate of 0.01, 90 × 0.01 = 0.9, which rounds up to 1.
            Assert.Equal(1, resources.CalculateConversionToPremium("time", 90)); // rounds up
            // A negative amount converts to 0.
            Assert.Equal(0, resources.CalculateConversionToPremium("time", -30));
        }

        [Fact]
        public void PlayerDataWithFriendsAnswersByNickAndCount()
        {
            Assert.Equal(0, _dynamic.GetFriends().friendsCount); // the new player has none

            // ann has no Level, and only bob's level is checked.
            _dynamic.Load("{'friends': {'friendsCount': 2, 'friends': {'bob': {'Nick': 'bob', 'Level': 3}, 'ann': {'Nick': 'ann'}}}}");
            Assert.Equal(3, _dynamic.GetFriends().GetFriendByNick("bob").Level);
            // An unknown nick gives null.
            Assert.Null(_dynamic.GetFriends().GetFriendByNick("carl"));
            Assert.Equal(2, _dynamic.GetFriends().friendsCount);
        }
    }
}
