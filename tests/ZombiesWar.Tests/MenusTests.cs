/*
 * Drives the game's menus through whole user flows against a game server host that is started per
 * test. The constructor resets the engine loop, starts the server, lets BattleScene install its
 * bindings and a server-side player into the container, builds the listed menus, fills the arena
 * pages, object pools and difficulty widgets, injects the menu tree, then creates and initialises
 * a MultiplayerMachine and steps the engine once. Tests move between menus with TransitionTo,
 * Click and the menus' own handlers, and assert on labels, shown state, the bound BattleData, the
 * local player model and the server-side player. Dispose stops the server after each test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Views;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombieWar.Gameplay;
using Zenject;
using ZombiesWar.Example;
using static ZombiesWar.Example.MenuPrefabs;
using MenuType = Zaltanix.ZombiesWar.Ui.ZombiesWarMenuProvider.MenuType;

namespace ZombiesWar.Tests
{
    public class MenusTests : IDisposable
    {
        private readonly GameServer.GameServerHost _server;
        /// <summary>
        /// Server-side player returned by BattleScene.Install; tests change its data to control
        /// what the server accepts.
        /// </summary>
        private readonly GameServer.Player _player;
        private readonly DiContainer _container = new DiContainer();
        private readonly ZombiesWarMenuProvider _menus;
        private readonly MultiplayerMachine _multiplayer;

        public MenusTests()
        {
            EngineLoop.Reset();
            _server = GameServer.GameServerHost.Start();
            // Install must run before the menus are built, since everything later resolves from
            // this container.
            _player = BattleScene.Install(_container, _server);

            _menus = BuildMenus(_container, typeof(ArenaMenu), typeof(ChapterSelectionMenu), typeof(LevelSelectionMenu),
                typeof(CharacterInfoMenu), typeof(EndBattleMenu), typeof(NickMenu), typeof(SquadMenu), typeof(LevelUpPopup));
            BuildArenas();
            // Each pool gets a prefab to spawn the widgets the menus list: chapters, levels, arena
            // cards and stat rows.
            SetPool<ChapterSelectionMenu>("_chapterWidgetPool", Prefab<ChapterWidget>());
            SetPool<LevelSelectionMenu>("_levelPool", Prefab<ChapterLevelWidget>());
            SetPool<LevelSelectionMenu>("_charactersPool", Prefab<ArenaCardWidget>());
            SetPool<CharacterInfoMenu>("_statWidgetPool", Prefab<LevelUpStatWidget>());
            var difficulties = Get<DifficultyTogglesWidget>(Menu<ChapterSelectionMenu>(_menus), "_difficultyTogglesWidget");
            // Three toggles and three progress labels, one per difficulty; toggle 1 is later
            // chosen as Hard.
            Set(difficulties, "_toggles", Enumerable.Range(0, 3).Select(i => Child(difficulties.transform, "Toggle" + i).AddComponent<Toggle>()).ToArray());
            Set(difficulties, "_progressLabels", Enumerable.Range(0, 3).Select(i => Child(difficulties.transform, "Label" + i).AddComponent<TMPro.TextMeshProUGUI>()).ToArray());
            // Injection runs only after the pools, arena pages and difficulty widgets are in
            // place.
            _container.InjectGameObject(_menus.gameObject);

            var multiplayer = new GameObject("Multiplayer");
            multiplayer.AddComponent<PhotonView>();
            multiplayer.AddComponent<PlayMakerFSM>();
            // The Photon view and the PlayMaker FSM are added before the machine, and the FSM is
            // later read for the events the arena sends.
            _multiplayer = multiplayer.AddComponent<MultiplayerMachine>();
            _container.Inject(_multiplayer);
            _multiplayer.Init();
            // One short engine step after Init, before any test acts.
            EngineLoop.Step(0.01f);
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Gives the named ObjectPool field of menu T the prefab it spawns from.
        /// </summary>
        private void SetPool<T>(string pool, GameObject prefab) where T : ZombiesWarBasicMenu =>
            Set(Get<ObjectPool>(Menu<T>(_menus), pool), "_prefab", prefab);

        /// <summary>Three arena pages, each a background with a canvas group and an arena widget.</summary>
        private void BuildArenas()
        {
            // Each page index pairs a background, holding a CanvasGroup, with an arena widget
            // under the arena menu.
            var arena = Menu<ArenaMenu>(_menus);
            Set(arena, "arenasBackground", Enumerable.Range(0, 3)
                .Select(i => Child(arena.transform, "Background" + i).AddComponent<CanvasGroup>().transform).ToList());
            Set(arena, "arenas", Enumerable.Range(0, 3)
                .Select(i => (ArenaWidget)Fill(Child(arena.transform, "Arena" + i).AddComponent<ArenaWidget>())).ToList());
            // The searching label gets a text and a localized label, which the arena test reads.
            var label = Get<CanvasGroup>(arena, "searchingRivalsLabel").gameObject;
            label.AddComponent<TMPro.TextMeshProUGUI>();
            label.AddComponent<LocalizedLabel>();
        }

        private T Resolve<T>() => _container.Resolve<T>();

        /// <summary>
        /// The local player's dynamic model is bound under the id "localplayer".
        /// </summary>
        private ZombiesWarGameDynamicModel Model => _container.ResolveId<ZombiesWarGameDynamicModel>("localplayer");

        /// <summary>
        /// Uses activeSelf, so a menu counts as shown even when a parent is inactive.
        /// </summary>
        private static bool Shown(ZombiesWarBasicMenu menu) => menu.gameObject.activeSelf;

        /// <summary>
        /// Marks each named tutorial done by setting its TUTORIAL_&lt;name&gt;_COMPLETED
        /// PlayerPrefs key to 1.
        /// </summary>
        private static void CompleteTutorials(params string[] tutorials)
        {
            foreach (var tutorial in tutorials)
                PlayerPrefs.SetInt("TUTORIAL_" + tutorial + "_COMPLETED", 1);
        }

        [Fact]
        public void MainMenuLeadsToArenaNickChaptersAndSquad()
        {
            var main = Menu<MainMenu>(_menus);
            var arena = Menu<ArenaMenu>(_menus);
            var nick = Menu<NickMenu>(_menus);
            // The badge compares this stored count of seen characters with the characters usable
            // now.
            PlayerPrefs.SetInt("last_character_count", 6);
            _menus.TransitionTo(MenuType.MainMenu);
            Step(0.1f);
            // 8 usable characters against 6 seen.
            Assert.Equal("2", Text(main, "_notificationAmountLabel"));
            Assert.True(Get<CanvasGroup>(main, "_notificationContainer").gameObject.activeSelf);

            // Tutorial steps not done: straight to the arena, even without "#" in the nick.
            Click(main, "_playButton");
            Assert.True(Shown(arena));
            _menus.GoToLastMainMenu();
            // Going back to the last main menu hides the arena again.
            Assert.True(Shown(main) && !Shown(arena));

            // With these three tutorials done, Play first asks for a nick.
            CompleteTutorials("OpenFirstChest", "OpenSecondChest", "ActivateQuests");
            Click(main, "_playButton");
            Assert.True(Shown(nick) && !Shown(arena));
            nick.Hide();
            Assert.Equal("You need a nick to play online", Text(Menu<ConfirmationPopup>(_menus), "_descriptionLabel"));
            // Closing the nick menu without a valid nick shows the notice and does not open the
            // arena.
            Assert.False(Shown(arena));
            Click(main, "_playButton");
            Resolve<UserController>().View.Model.nick.Value = "Player#42";
            nick.Hide();
            // A nick containing "#" lets the closing nick menu go on to the arena.
            Assert.True(Shown(arena));

            _menus.GoToLastMainMenu();
            Click(main, "_singleButton");
            Assert.True(Shown(Menu<ChapterSelectionMenu>(_menus)));

            _menus.GoToLastMainMenu();
            main.GoToSquadMenu();
            Assert.True(Shown(Menu<SquadMenu>(_menus)));
            var characters = Model.Characters.Cast<string>().Select(key => (ZombiesWarCharacterModel)Model.CharacterWarehouse.Find(key)).ToList();
            Assert.True(characters.Single(c => c.Id == "NURSE").ShowIsNew);
            // On the first squad visit NURSE is marked new and BIKER is not; the second visit
            // clears NURSE's flag.
            Assert.False(characters.Single(c => c.Id == "BIKER").ShowIsNew);
            main.GoToSquadMenu();
            Assert.False(characters.Single(c => c.Id == "NURSE").ShowIsNew);
            // The badge counts from the squad visit on.
            _menus.TransitionTo(MenuType.MainMenu);
            // After a second in the main menu the badge is gone, as no character is left unseen.
            Step(1f);
            Assert.False(Get<CanvasGroup>(main, "_notificationContainer").gameObject.activeSelf);
        }

        [Fact]
        public void ArenaMenuBrowsesSearchesAndRestores()
        {
            var arena = (ArenaMenu)_menus.TransitionTo(MenuType.ArenaMenu);
            var left = Get<GameObject>(arena, "leftButton");
            var right = Get<GameObject>(arena, "rightButton");
            Func<int> current = () => Get<System.Collections.Generic.List<ArenaWidget>>(arena, "arenas")
                .FindIndex(widget => Get<CanvasGroup>(widget, "_cards").interactable);
            Assert.Equal((0, false, true), (current(), left.activeSelf, right.activeSelf));
            arena.OnLeftButtonClick();
            // At the first page the left button is hidden and a left click changes nothing.
            Assert.Equal(0, current());
            arena.OnRightButtonClick();
            Step(1f);
            arena.OnRightButtonClick();
            Step(1f);
            arena.OnRightButtonClick();
            // Three right clicks from page 0 end on page 2, the last one, where the right button
            // is hidden and the left one shown.
            Assert.Equal((2, true, false), (current(), left.activeSelf, right.activeSelf));

            // Play walks back to the player's arena (elo 1000: the first) and starts the second
            // tutorial battle against a forced bot.
            var battle = Resolve<BattleData>();
            // The battle settings are read from this bound BattleData after each Play.
            arena.PlayNetwork();
            Step(1f);
            Assert.Equal(0, current());
            var searching = Get<CanvasGroup>(arena, "searchingRivalsLabel");
            Assert.Equal(("Searching rivals...", 1f), (searching.GetComponent<TMPro.TextMeshProUGUI>().text, searching.alpha));
            Assert.Equal(("ThirdTutorialController", true, true, BattleData.ResultType.Win), (battle.levelPrefab, battle.ForceBot, battle.IsResultForced, battle.ForcedResult));
            Assert.False(string.IsNullOrEmpty(battle.LastBattleToken));
            // The local multiplayer data takes the player's name.
            Assert.Equal("Player", _multiplayer.GetLocalData<MultiplayerPlayerData>().Name);

            CompleteTutorials("SecondGameplay");
            arena.PlayNetwork();
            Step(1f);
            // Once SecondGameplay is done, Play picks the next tutorial level, still against a
            // forced bot.
            Assert.Equal(("SixTutorialController", true), (battle.levelPrefab, battle.ForceBot));
            CompleteTutorials("ThirdGameplay");
            arena.PlayNetwork();
            Step(1f);
            // With ThirdGameplay also done, Play sets up an online battle in BattleZone1 against a
            // remote player with 7 initial water produced at 0.4.
            Assert.Equal(("BattleZone1", true, true, false, 7, 0.4f), (battle.Scenario, battle.IsOnline, battle.IsEnemyRemotePlayer, battle.ForceBot, battle.WaterInitialAmount, battle.WaterProductionRate));

            var fsm = _multiplayer.GetComponent<PlayMakerFSM>();
            arena.OnMatchCreated();
            arena.OnRivalFound();
            Step(4.1f);
            // A match that found a rival is not cancelled, even 4.1 s later, and the label reports
            // the rival.
            Assert.DoesNotContain("MULTIPLAYER / CANCEL SEARCH", fsm.ReceivedEvents);
            Assert.Equal("Rival found!", searching.GetComponent<TMPro.TextMeshProUGUI>().text);
            arena.OnMatchCreated();
            Step(2.9f);
            Assert.DoesNotContain("MULTIPLAYER / CANCEL SEARCH", fsm.ReceivedEvents);
            Step(1.2f);
            // A created match with no rival sends the cancel event to the FSM after more than 2.9
            // s and no later than 4.1 s.
            Assert.Contains("MULTIPLAYER / CANCEL SEARCH", fsm.ReceivedEvents);

            arena.ShowCancelButton();
            arena.OnCancelled();
            Step(0.3f);
            Assert.True(Get<Button>(arena, "playArenaButton").gameObject.activeSelf);
            Assert.False(Get<Button>(arena, "CancelArenaButton").gameObject.activeSelf);
            Assert.True(Get<Button>(arena, "_closeButton").gameObject.activeSelf);
            // Cancelling brings back the play, close and right buttons and hides the cancel
            // button.
            Assert.True(right.activeSelf);
        }

        [Fact]
        public void ChapterAndLevelSelectionStartTheSoloBattle()
        {
            var chapters = (ChapterSelectionMenu)_menus.TransitionTo(MenuType.ChapterSelectionMenu);
            var widgets = Get<ObjectPool>(chapters, "_chapterWidgetPool").GetComponentsInChildren<ChapterWidget>();
            // The first chapter is unlocked and the second locked.
            Assert.Equal(new[] { false, true }, widgets.Select(w => Get<GameObject>(w, "_lockedObject").activeSelf));
            Assert.Equal("Chapter 1: The Outbreak.", Text(chapters, "_chapterDescLabel"));

            Get<DifficultyTogglesWidget>(chapters, "_difficultyTogglesWidget").GetComponentsInChildren<Toggle>()[1].isOn = true;
            Click(chapters, "_exploreButton");
            var levels = Menu<LevelSelectionMenu>(_menus);
            Assert.True(Shown(levels) && !Shown(chapters));
            Assert.Equal(("The Outbreak", "Hard"), (Text(levels, "_chapterLabel"), Text(levels, "_difficultyLabel")));
            // Picking toggle 1 shows Hard on an orange background: red 1, green 152/255, blue 0.
            Assert.Equal(new Color(1f, 152 / 255f, 0), Get<Image>(levels, "_difficultyBackground").color);
            Assert.Equal(("0. Street 1", "Clear street 1 of zombies.", "110-560"),
                (Text(levels, "_levelNameLabel"), Text(levels, "_levelDescLabel"), Text(levels, "_levelRewardResourceLabel")));
            Assert.True(Get<GameObject>(levels, "_levelRewardChestObject").activeSelf);

            Click(levels, "_playButton");
            var battle = Resolve<BattleData>();
            // Play starts an offline battle in BattleZone1 with a fuel capacity of 10 produced at
            // 0.05.
            Assert.Equal(("BattleZone1", false, 10, 0.05f), (battle.Scenario, battle.IsOnline, battle.FuelCapacity, battle.FuelProductionRate));
            Assert.Equal(1000, _multiplayer.GetLocalData<MultiplayerPlayerData>().Elo);
            Click(levels, "_closeButton");
            // Closing the level menu leads back to the main menu.
            Assert.True(Shown(Menu<MainMenu>(_menus)));
        }

        [Fact]
        public void CharacterInfoUpgradesThroughTheServerOrOffersTheShop()
        {
            var info = Menu<CharacterInfoMenu>(_menus);
            // The character is chosen before the menu is shown.
            info.SetCharacter("BIKER");
            _menus.TransitionTo(MenuType.SquadMenu);
            info.Show();
            Assert.Equal(("2", "Biker", "Common"), (Text(info, "_levelValueLabel"), Text(info, "_nameLabel"), Text(info, "_rarityLabel")));
            var health = Get<ObjectPool>(info, "_statWidgetPool").GetComponentsInChildren<LevelUpStatWidget>()
                .Single(w => Text(w, "_nameLabel") == "Health");
            var biker = Resolve<Zaltanix.ZombiesWar.Systems.ZombiesWarCharacterSystem>().GetCharacterTemplate("BIKER");
            // The health row shows the stat at index 1 for level 2, so HP is indexed from level 1
            // at 0.
            Assert.Equal(biker.HP[1].ToString(), Text(health, "_valueLabel"));

            // No fragments: the shop's character tab is offered.
            Click(info, "_updateButton");
            Menu<ConfirmationPopup>(_menus).OnAcceptButtonClick();
            // Accepting the offer opens the shop on tab 2.
            Assert.True(Get<GameObject[]>(Menu<ShopMenu>(_menus), "_tabs")[2].activeSelf);

            // The server refuses (it counts no fragments): nothing changes and the loader closes.
            Model.GetCharacter("BIKER").fragments = 5;
            info.Show();
            Click(info, "_updateButton");
            Assert.Equal("2", Text(info, "_levelValueLabel"));
            Assert.False(Shown(Menu<LevelUpPopup>(_menus)) || Shown(Menu<LoadingScreen>(_menus)));

            // With fragments on the server as well, the upgrade goes through.
            _player.Characters["BIKER"].Fragments = 5;
            Click(info, "_updateButton");
            Assert.Equal("3", Text(info, "_levelValueLabel"));
            // The upgrade leaves the player 400 gold, from the 500 the main bar test starts with.
            Assert.Equal(400, Resolve<UserController>().GetResourceAmount("gold"));
            Assert.True(Shown(Menu<LevelUpPopup>(_menus)));
            Assert.False(Shown(Menu<LoadingScreen>(_menus)));
        }

        [Fact]
        public void EndBattleMenuShowsTheResultAndLeavesToTheMainMenu()
        {
            // Tutorials are marked done, as in the main menu flow where they route Play.
            CompleteTutorials("OpenFirstChest", "OpenSecondChest", "ActivateQuests");
            var end = Menu<EndBattleMenu>(_menus);
            Set(end, "_winSound", "win");
            Set(end, "_colorResultLabelWinner", Color.green);
            var call = Resolve<CallFactory>().Create<CallBattleEnd>();
            call.eloDelta = 20;
            call.battleEndGacha = new[] { new GachaPrizesModel { value = 130 } };
            Resolve<UserController>().View.Model.elo.Value = 1020;
            // The result call carries an elo change of 20 and one prize of 130 gold, while the
            // model already holds the new elo 1020.
            end.SetCallBattleEnd(call);
            _menus.TransitionTo(MenuType.EndBattleMenu, false, true);

            Assert.Equal(("Victory", Color.green), (Text(end, "_localResultLabel"), Get<TMPro.TextMeshProUGUI>(end, "_localResultLabel").color));
            Assert.True(Resolve<AudioSystem>().IsPlaying("win"));
            Assert.Equal("130", Text(end, "goldLabel"));
            Assert.True(Get<Image>(end, "boxIcon").gameObject.activeSelf);
            Assert.False(Get<GameObject>(end, "chestFullIcon").activeSelf);
            EngineLoop.Step(0.01f);
            // After one frame the counter starts from 1020 - 20 = 1000 and shows the +20 change.
            Assert.Equal(("1000", "+20"), (Text(end, "eloLabel"), Text(end, "deltaEloLabel")));
            Step(5f);
            Assert.Equal(("1020", ""), (Text(end, "eloLabel"), Text(end, "deltaEloLabel")));
            // After five seconds the counter reaches 1020, the change label is cleared and the
            // exit button is fully shown.
            Assert.Equal(1, Get<Button>(end, "_exitButton").GetComponent<CanvasGroup>().alpha);

            // No chest newer than the last one seen: it was lost for lack of space.
            PlayerPrefs.SetInt("LastCreationTime", 5);
            end.Hide();
            end.Show();
            // Shown again with that value, the menu swaps the box icon for the full-chest icon.
            Assert.True(Get<GameObject>(end, "chestFullIcon").activeSelf);
            Assert.False(Get<Image>(end, "boxIcon").gameObject.activeSelf);

            end.Hide();
            Set(end, "_loseSound", "lose");
            Resolve<BattleData>().Result = BattleData.ResultType.Lose;
            end.Show();
            Assert.Equal("Defeat", Text(end, "_localResultLabel"));
            Assert.True(Resolve<AudioSystem>().IsPlaying("lose"));
            // A loss shows Defeat, plays the lose sound and hides the reward label.
            Assert.False(Get<RectTransform>(end, "rewardLabel").gameObject.activeSelf);

            Click(end, "_exitButton");
            Assert.True(Shown(Menu<MainMenu>(_menus)));
            // The exit button leads to the main menu and hides the end menu.
            Assert.False(Shown(end));
        }

        [Fact]
        public void MainBarCountsResourcesAndOpensItsMenus()
        {
            var user = Resolve<UserController>();
            var bar = Menu<MainBar>(_menus);
            _menus.ShowMainBar("SHOP");
            // The bar starts with 500 gold and 50 gems, and the menu key SHOP is shown as Shop.
            Assert.Equal(("500", "50", "Shop"), (Text(bar, "_goldLabel"), Text(bar, "_gemsLabel"), Text(bar, "_currentMenuLabel")));
            user.SetResourceAmount("gold", 300);
            // A drop shows at once.
            Assert.Equal("300", Text(bar, "_goldLabel"));

            // Gains wait for the next showing, then for the particles to land.
            user.SetResourceAmount("gold", 800);
            user.SetResourceAmount("gems", 70);
            // Neither gain shows yet.
            Assert.Equal(("300", "50"), (Text(bar, "_goldLabel"), Text(bar, "_gemsLabel")));
            _menus.HideMainBar();
            _menus.ShowMainBar("SHOP");
            Step(1f);
            // After re-showing and a second, gold reads 800 while gems still read 50.
            Assert.Equal(("800", "50"), (Text(bar, "_goldLabel"), Text(bar, "_gemsLabel")));
            Step(2f);
            // Two seconds more and gems reach 70.
            Assert.Equal("70", Text(bar, "_gemsLabel"));

            var shop = Menu<ShopMenu>(_menus);
            var tabs = Get<GameObject[]>(shop, "_tabs");
            Click(bar, "_addGemsButton");
            // The gems button opens the shop on tab 1, the gold button on tab 0.
            Assert.True(Shown(shop) && tabs[1].activeSelf && !tabs[0].activeSelf);
            Click(bar, "_addGoldButton");
            Assert.True(tabs[0].activeSelf && !tabs[1].activeSelf);
            Click(bar, "_settingsButton");
            // Settings opens the options menu and hides the shop.
            Assert.True(Shown(Menu<OptionsMenu>(_menus)) && !Shown(shop));
            Click(bar, "_shopButton");
            // The shop button reopens the shop on tab 0.
            Assert.True(Shown(shop) && tabs[0].activeSelf);
        }

        [Fact]
        public void PopupsRunEachCallbackOnceAndNeverAStaleOne()
        {
            int accepted = 0, cancelled = 0, bought = 0;
            var confirmation = Menu<ConfirmationPopup>(_menus);
            // With only an accept callback the popup shows the localized notice and no cancel
            // button.
            _menus.ShowConfirmationPopup("UI_NICK_REQUIRED", () => accepted++, "ACCEPT");
            Assert.Equal(("You need a nick to play online", "Accept"), (Text(confirmation, "_descriptionLabel"), Text(confirmation, "_acceptButtonLabel")));
            Assert.False(Get<GameObject>(confirmation, "_cancelButton").activeSelf);
            // A notice: closing accepts; a later click finds nothing left.
            confirmation.OnCloseButtonClick();
            // Closing runs the accept callback once, and the later accept click finds nothing left
            // to run.
            confirmation.OnAcceptButtonClick();
            Assert.Equal(1, accepted);
            Assert.False(Shown(confirmation));

            // A dialog with both callbacks and a cost of 30 gems shows the resource info.
            _menus.ShowDialogPopup("UI_OPEN_INMEDIATLY", () => accepted++, () => cancelled++, EResource.Gems, 30);
            Assert.True(Get<ResourceLabelWidget>(confirmation, "ResourcesInfoObj").gameObject.activeSelf);
            confirmation.OnCloseButtonClick();
            confirmation.OnCancelButtonClick();
            // Closing runs the cancel callback once; the later cancel click adds nothing.
            Assert.Equal((1, 1), (accepted, cancelled));
            // The resource info is hidden again after the dialog closes.
            Assert.False(Get<ResourceLabelWidget>(confirmation, "ResourcesInfoObj").gameObject.activeSelf);

            var buy = Menu<BuyResourcesPopup>(_menus);
            buy.SetResources("gold", 1500);
            buy.SetBuyCallback(() => bought++);
            buy.SetCancelCallback(() => cancelled++);
            _menus.ShowPopup(buy);
            // 1500 is shown as 1.500, with a dot between thousands, and the text names the gold
            // asked for.
            Assert.Equal(("1.500", "You need more gold"), (Text(buy, "_resourceLabel"), Text(buy, "_descriptionLabel")));
            buy.OnBuyButtonClick();
            buy.OnBuyButtonClick();
            // Two buy clicks run the buy callback once and leave the cancel count at 1.
            Assert.Equal((1, 1), (bought, cancelled));
            buy.SetBuyCallback(() => bought++);
            buy.SetCancelCallback(() => cancelled++);
            _menus.ShowPopup(buy);
            buy.OnCloseButtonClick();
            buy.OnCloseButtonClick();
            // Two close clicks on the re-armed popup run only the new cancel callback, once.
            Assert.Equal((1, 2), (bought, cancelled));

            var premium = Menu<BuyPremiumPopup>(_menus);
            premium.SetResources("gold", 40);
            _menus.ShowPopup(premium);
            // The premium popup shows 40 and speaks of gems, though gold was passed.
            Assert.Equal(("40", "You need more gems"), (Text(premium, "_resourceLabel"), Text(premium, "_descriptionLabel")));
            premium.OnBuyButtonClick();
            Assert.False(Shown(premium));
            // Buying closes the popup and opens the shop on tab 1.
            Assert.True(Shown(Menu<ShopMenu>(_menus)) && Get<GameObject[]>(Menu<ShopMenu>(_menus), "_tabs")[1].activeSelf);
        }
    }
}
