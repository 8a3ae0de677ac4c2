/*
 * Exercises the chest and gacha UI against an in-process game server started per test. The menus
 * are built from their prefab layouts with MenuPrefabs helpers and injected through Zenject. Chest
 * slots show the player's chests from the dynamic model, ask the server to unlock or open them,
 * and hand the prizes to the gacha opening menu. That menu drops a box, deals one card per prize
 * and reveals them on clicks. Further tests convert the server's legacy prize records, drive the
 * gacha panel's views and play a level milestone's phase animations. Time moves only through
 * EngineLoop, so each assertion reads the state after an exact number of seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.Zombies.UI.Widgets.Gacha;
using Zaltanix.Zombies.Views.Gacha;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using zaltanix.chests;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.gachas;
using Zenject;
using ZombiesWar.Example;
using static ZombiesWar.Example.MenuPrefabs;

/// <summary>Chest slots, the gacha opening menu, the gacha panel and level milestones, built as their prefabs hold them.</summary>
public class ChestGachaTests : IDisposable
{
    /// <summary>
    /// Started for each test instance and stopped in Dispose, so every test sees a fresh server
    /// player.
    /// </summary>
    private readonly GameServer.GameServerHost _server = GameServer.GameServerHost.Start();
    private readonly GameServer.Player _player;
    private readonly DiContainer _container = new DiContainer();
    private readonly ZombiesWarGameDynamicModel _dynamic;
    private readonly ZombiesWarMenuProvider _menus;
    private readonly GachaOpeningMenu _gacha;
    private readonly List<IMessageBusEvent> _events = new List<IMessageBusEvent>();

    public ChestGachaTests()
    {
        EngineLoop.Reset();
        // Binds the battle scene's services to the container against this server and returns the
        // server-side player record.
        _player = BattleScene.Install(_container, _server);
        _dynamic = _container.ResolveId<ZombiesWarGameDynamicModel>("localplayer");
        _menus = BuildMenus(_container);
        _gacha = BuildGachaMenu();
        // The menus are injected only after the gacha menu is built. One step then lets their
        // start-up run before chest events are collected.
        _container.InjectGameObject(_menus.gameObject);
        EngineLoop.Step(0.05f);
        _container.Resolve<IMessageBus>().Subscribe<ChestEvent>(_events.Add);
    }

    public void Dispose() => _server.Dispose();

    [Fact]
    public void ChestSlotsShowTheirChestsUnlockOpenWithTheServerAndOnlyCloseTheLoaderOnError()
    {
        // CHEST_1 comes with the installed player; CHEST_2 is added so that server and client both
        // know two chests.
        _player.Chests["CHEST_2"] = new GameServer.Chest { Template = "NUCLEAR_BOX", Slot = "1", Arena = "ARENA_2" };
        _dynamic.Load("{'player_chests':{'0':{'id':'CHEST_1','templateId':'WOODEN_BOX','arena':'ARENA_1'},'1':{'id':'CHEST_2','templateId':'NUCLEAR_BOX','arena':'ARENA_2'}}}");
        var inventory = Build<ChestInventoryWidget>("Chests");
        var slots = Slots(inventory);
        // The two chests fill slots 0 and 1, and slot 2 shows its empty state.
        Assert.Equal(new[] { SlotState.occupied, SlotState.occupied, SlotState.free }, slots.Select(slot => slot.State));
        Assert.True(Active(slots[0], "_blockedGameObject") && Active(slots[2], "_empytState") && slots[2].IsFree);
        // The blocked wooden box shows its one-hour unlock time, and the arena label fills "Arena
        // {0}" with the arena's number.
        Assert.Equal(("1h 0m", "Arena 1"), (Text(slots[0], "_blockedTimeText"), Get<Component>(slots[0], "_arenaText").GetComponent<TextMeshProUGUI>().text));

        // Tapping a blocked chest starts its unlock on the server and raises one ChestEvent. The
        // slot then shows the countdown and a skip price of 36 gems.
        Click(slots[0], "_chestButton");
        Assert.NotNull(_player.Chests["CHEST_1"].FinishOpen);
        Assert.Single(_events.OfType<ChestEvent>());
        Assert.Equal(SlotState.unlocking, slots[0].State);
        Assert.Equal(("59m 59s", "36"), (Text(slots[0], "_timerLabelOpening"), Text(slots[0], "_gemsText")));
        EngineLoop.Step(1);
        Assert.Equal("59m 58s", Text(slots[0], "_timerLabelOpening"));

        var popup = _menus.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
        // With slot 0 already unlocking, tapping slot 1 asks for confirmation at 288 gems.
        // Cancelling leaves the server chest unopened.
        Click(slots[1], "_chestButton");
        Assert.True(popup.IsShown);
        Assert.Equal("288", Text(Get<ResourceLabelWidget>(popup, "ResourcesInfoObj"), "_amountLabel"));
        popup.OnCancelButtonClick();
        Assert.Null(_player.Chests["CHEST_2"].FinishOpen);

        // After the hour the chest is ready. Tapping it opens it on the server, credits 70 gold,
        // frees the slot, closes the loader and shows the gacha menu.
        EngineLoop.Step(3600);
        Assert.Equal(SlotState.preparedToOpen, slots[0].State);
        var gold = _player.Resources["gold"];
        Click(slots[0], "_chestButton");
        Assert.Equal(gold + 70, _player.Resources["gold"]);
        Assert.False(_player.Chests.ContainsKey("CHEST_1"));
        Assert.Equal(SlotState.free, slots[0].State);
        Assert.False(_menus.GetComponentInChildren<LoadingScreen>(true).IsShown);
        Assert.True(_gacha.IsShown);
        // Two seconds later the gacha has dealt the gold card with its amount.
        Step(2);
        Assert.Equal("70", Text(_gacha.GetComponentInChildren<ResourceGachaPrizeWidget>(), "_amountLabel"));

        // The client believes the second chest is ready; the server refuses to open it.
        var data = _dynamic.GetPlayerChest("1");
        data.isOpening = true;
        data.finishOpenTime = DateTime.UtcNow.AddDays(-1);
        // The client model now says the chest finished opening a day ago, so the slot shows its
        // ready state.
        inventory.Refresh();
        Assert.True(Active(slots[1], "_readyToOpenObjectParent"));
        Click(slots[1], "_chestButton");
        // On the server's refusal the loader closes. The slot keeps its ready state, and the chest
        // stays on the server and in the client model.
        Assert.False(_menus.GetComponentInChildren<LoadingScreen>(true).IsShown);
        Assert.True(Active(slots[1], "_readyToOpenObjectParent"));
        Assert.True(_player.Chests.ContainsKey("CHEST_2") && _dynamic.GetPlayerChest("1") != null);
    }

    [Fact]
    public void TheMainMenusTestChestFillsASlotAndAPaidOpenLeavesTheServersGems()
    {
        // Server and client both hold 120 gems, so the bar and the server agree before the paid
        // open.
        _container.Resolve<UserController>().SetResourceAmount("gems", _player.Resources["gems"] = 120);
        _menus.ShowMainBar("HOME");
        Step(3f); // the bar shows the gain
        var main = Menu<MainMenu>(_menus);
        var slots = Slots(Get<ChestInventoryWidget>(main, "_chestInventoryWidget"));
        // The test chest takes the next free slot, leaving two occupied and the third free.
        main.GenerateTestChest();
        Assert.Equal(new[] { SlotState.occupied, SlotState.occupied, SlotState.free }, slots.Select(slot => slot.State));

        // The first tap starts the unlock and the second offers to finish it for 36 gems.
        // Accepting leaves 120 − 36 = 84 on the server and on the bar, and frees the slot.
        Click(slots[0], "_chestButton");
        Click(slots[0], "_chestButton");
        Assert.Equal("36", Text(Get<ResourceLabelWidget>(_menus.GetMenuNow<ConfirmationPopup>("ConfirmationPopup"), "ResourcesInfoObj"), "_amountLabel"));
        _menus.GetMenuNow<ConfirmationPopup>("ConfirmationPopup").OnAcceptButtonClick();
        Assert.Equal((84, "84"), (_player.Resources["gems"], Text(Menu<MainBar>(_menus), "_gemsLabel")));
        Assert.Equal(SlotState.free, slots[0].State);
    }

    /// <summary>Three chest slots in the inventory widget, as the main menu's prefab holds them, showing the player's chests.</summary>
    private ChestWidget[] Slots(ChestInventoryWidget inventory)
    {
        var slots = Enumerable.Range(0, 3).Select(i => Build<ChestWidget>("Slot" + i, inventory.transform)).ToArray();
        foreach (var slot in slots)
        {
            // Each arena label gets a text component and the "Arena {0}" key its text is formatted
            // with.
            Get<Component>(slot, "_arenaText").gameObject.AddComponent<TextMeshProUGUI>();
            Set(Get<Component>(slot, "_arenaText"), "_key", "Arena {0}");
        }
        // The slots are assigned before injection, activation, Initialize and Refresh, since the
        // widget's start-up and refresh work on the slots it holds.
        Set(inventory, "_slots", slots);
        _container.InjectGameObject(inventory.gameObject);
        inventory.gameObject.SetActive(true);
        inventory.Initialize();
        inventory.Refresh();
        return slots;
    }

    [Fact]
    public void GachaOpeningDealsOneCardPerPrizeRevealsThemInOrderAndReplaysQueuedBoxes()
    {
        // Counts finish calls: the first box's action adds 100 and the second's adds 1, so the
        // value shows which ran.
        var finished = 0;
        _gacha.SetupGacha("CHEST_1", new GachaPrizeModel[]
        {
            new ResourceGachaPrizeModel { ResourceId = "gold", AmountDelta = 150 },
            new ItemGachaPrizeModel { TemplateId = "BIKER_FRAGMENT", AmountDelta = 3 },
            new CharacterGachaPrizeModel { TemplateId = "BIKER", AmountDelta = 2, IsNew = true },
            new ItemGachaPrizeModel { TemplateId = "NO_SUCH_ITEM", AmountDelta = 9 },
        }, "WOODEN_BOX", "TEST", () => finished += 100);
        // A second box queues its prizes and replaces the finish action for both; it shows one card per container.
        _gacha.SetupGacha("CHEST_2", Enumerable.Range(5, 5).Select(n => (GachaPrizeModel)new ResourceGachaPrizeModel { ResourceId = "gems", AmountDelta = n }).ToArray(),
            "WOODEN_BOX", "TEST", () => finished++);
        // Showing the menu switches to the box camera and hides the exit button until every card
        // is revealed.
        _menus.TransitionTo(ZombiesWarMenuProvider.MenuType.Gacha, true);
        Assert.True(Active(_gacha, "_boxCamera") && !Active(_gacha, "_globalCamera") && !Active(_gacha, "_exitButton"));
        // With _startDelay 0.5 the box is still hidden at 0.25 s. By 0.75 s it has dropped in
        // closed, and it opens after the 0.5 s _openBoxDelay.
        Step(0.25f);
        var box = Get<GachaBoxView>(_gacha, "_box");
        Assert.False(box.gameObject.activeSelf);
        Step(0.5f);
        Assert.True(box.gameObject.activeSelf && Active(box, "_closedBox") && !Active(box, "_openedBox"));
        Step(0.5f);
        Assert.True(Active(box, "_openedBox"));

        var cards = Get<IGachaPrizeWidget[]>(_gacha, "_prizeWidgets");
        // Only the first card exists 0.5 s after the box opens, and a background click while cards
        // are still being dealt reveals nothing.
        Step(0.5f);
        Assert.Equal(1, cards.Count(card => card != null));
        _gacha.OnBackgroundClicked();
        Assert.False(cards[0].IsRevealed);
        Step(2f);
        Assert.All(cards, card => Assert.True(card.GameObject.activeSelf && !card.IsRevealed));
        // Resources show the plain number, while items and characters show an "x" count; the new
        // character carries its mark.
        Assert.Equal(new[] { "150", "x3", "x2", "?" }, cards.Select(card => Text(card, "_amountLabel")));
        Assert.Equal(("gold", "BIKER"), (Get<Image>(cards[0], "_resourceIcon").sprite.name, Get<Image>(cards[2], "_image").sprite.name));
        Assert.True(Active(cards[2], "_newMark"));

        // A background click reveals the next unrevealed card, card 0, and tapping card 2 reveals
        // it out of order. Tapping that already revealed card again reveals the next one, card 1.
        _gacha.OnBackgroundClicked();
        Click(cards[2], "_cardButton");
        Assert.Equal(new[] { true, false, true, false }, cards.Select(card => card.IsRevealed));
        Click(cards[2], "_cardButton");
        Assert.True(cards[1].IsRevealed && !Active(_gacha, "_exitButton"));
        // The last reveal brings up the exit button.
        _gacha.OnBackgroundClicked();
        Assert.True(cards[3].IsRevealed && Active(_gacha, "_exitButton"));

        // Exiting hides the cards but runs no finish action while a box is queued; four seconds
        // later the second box replays.
        Click(_gacha, "_exitButton");
        Assert.Equal(0, finished);
        Assert.All(cards, card => Assert.False(card.GameObject.activeSelf));
        Step(4f);
        var replay = Get<IGachaPrizeWidget[]>(_gacha, "_prizeWidgets");
        // Five gem prizes meet four containers, so only 5 to 8 get cards.
        Assert.Equal(new[] { "5", "6", "7", "8" }, replay.Select(card => Text(card, "_amountLabel")));
        // One background click per card reveals them all.
        foreach (var card in replay)
        {
            _gacha.OnBackgroundClicked();
        }
        // The last exit runs only the replacing action, and only once. It then closes the menu,
        // restores the global camera and returns to the main menu.
        Click(_gacha, "_exitButton");
        Assert.Equal(1, finished);
        Assert.True(!_gacha.gameObject.activeSelf && Active(_gacha, "_globalCamera") && !Active(_gacha, "_boxCamera"));
        Assert.True(_menus.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.MainMenu).IsShown);
    }

    [Fact]
    public void ServerPrizesConvertToResourceItemAndCharacterPrizes()
    {
        // For a resource, the json is its id. An item listed in items_created is marked new. A
        // character's json path is cut to its last part, with no new mark.
        var prizes = _container.Resolve<GachaSystem>().ConvertFromLegacy(new[]
        {
            new GachaPrizesModel { Type = GachaType.RESOURCES, json = "gold", value = 30 },
            new GachaPrizesModel { Type = GachaType.ITEMS, json = "BIKER_FRAGMENT", value = 2, items_created = new[] { "BIKER_FRAGMENT" } },
            new GachaPrizesModel { Type = GachaType.CHARACTERS, json = "Characters/BIKER", value = 1 },
        });
        var resource = Assert.IsType<ResourceGachaPrizeModel>(prizes[0]);
        var item = Assert.IsType<ItemGachaPrizeModel>(prizes[1]);
        var character = Assert.IsType<CharacterGachaPrizeModel>(prizes[2]);
        Assert.Equal(("gold", 30), (resource.ResourceId, resource.AmountDelta));
        Assert.Equal(("BIKER_FRAGMENT", 2, true), (item.TemplateId, item.AmountDelta, item.IsNew));
        Assert.Equal(("BIKER", 1, false), (character.TemplateId, character.AmountDelta, character.IsNew));
    }

    [Fact]
    public void GachaPanelMakesAViewPerPrizeAndRemovesThemOnClose()
    {
        // An inactive BIKER object registered at the path the character prize names, for the panel
        // to clone.
        var character = new GameObject("BIKER");
        character.SetActive(false);
        Resources.Register("Characters/BIKER", character);
        var panel = (GachaPanel)Add("GachaPanel", typeof(GachaPanel));
        Set(panel, "IconGachaView", Build<IconGachaView>("Icon").gameObject);
        Set(panel, "CharacterGachaView", Add("Character", typeof(CharacterGachaView)).gameObject);
        Fill(panel);
        var grid = Get<RectTransform>(panel, "iconsGrid");
        grid.gameObject.AddComponent<GridLayoutGroup>();
        _container.InjectGameObject(panel.gameObject);
        // The preview camera stays off until the panel is shown.
        panel.gameObject.SetActive(true);
        Assert.False(Active(panel, "previewCamera"));

        // The resource prizes become icons in the grid, in order, and the character prize clones
        // the registered object into the placeholder.
        panel.Setup(new GachaPrizesModel { Type = GachaType.RESOURCES, json = "gold", value = 30 },
            new GachaPrizesModel { Type = GachaType.CHARACTERS, json = "Characters/BIKER", value = 1 },
            new GachaPrizesModel { Type = GachaType.RESOURCES, json = "gems", value = 5 });
        var icons = grid.GetComponentsInChildren<IconGachaView>(true);
        Assert.Equal(new[] { ("gold", "30"), ("gems", "5") }, icons.Select(icon => (Get<Image>(icon, "icon").sprite.name, Get<Text>(icon, "amount").text)));
        var view = Get<Transform>(panel, "characterPlaceHolder").GetComponentInChildren<CharacterGachaView>(true);
        Assert.Equal("BIKER(Clone)", view.prefab.name);

        int early = 0, late = 0;
        // The callback given before OnShow never runs. The one given after OnShow runs exactly
        // once across the following OnClose calls.
        panel.OnClose(() => early++);
        panel.OnShow();
        Assert.True(Active(panel, "previewCamera"));
        panel.OnClose(() => late++);
        panel.OnClose();
        panel.OnClose();
        Assert.Equal((0, 1), (early, late));
        Assert.False(Active(panel, "previewCamera"));
        // Closing detaches the icons and the character view at once; they are destroyed on the
        // next engine step.
        Assert.Equal((0, 0), (grid.childCount, Get<Transform>(panel, "characterPlaceHolder").childCount));
        EngineLoop.Step(0.05f);
        Assert.True(view == null && icons.All(icon => icon == null));
    }

    [Fact]
    public void LevelMilestoneFollowsItsQuestAndAnimatesCompletion()
    {
        var widget = Build<LevelMilestoneWidget>("Milestone");
        var particles = (ParticleSystem)Add("Particles", typeof(ParticleSystem), widget.transform);
        // Builds the nonpublic PhaseSetting by reflection. Phase 0 is the not-completed look,
        // phase 1 the completed look without rewards, and phase 2 the animated completion with
        // particles.
        var settingType = typeof(LevelMilestoneWidget).GetNestedType("PhaseSetting", BindingFlags.NonPublic);
        var phases = Array.CreateInstance(settingType, 3);
        for (var i = 0; i < 3; i++)
        {
            var setting = Activator.CreateInstance(settingType);
            void Put(string name, object value) => settingType.GetField(name).SetValue(setting, value);
            Put("Phase", Enum.ToObject(settingType.GetField("Phase").FieldType, i));
            Put("TickAreaSize", Vector3.one * (i == 0 ? 0.5f : i == 1 ? 1 : 1.2f));
            Put("TickFill", i == 0 ? 0f : 1f);
            Put("TickResizeDuration", i == 2 ? 0.5f : 0.1f);
            Put("TickFillStart", i == 2 ? 0.2f : 0f);
            Put("TickFillDuration", i == 2 ? 0.5f : 0.1f);
            Put("ShowRewards", i != 1);
            Put("RewardsAreaSize", Vector3.one * (i == 2 ? 1 : 0.5f));
            Put("RewardsResizeStart", i == 2 ? 0.6f : 0f);
            Put("RewardsResizeDuration", 0.2f);
            if (i == 2) Put("Particles", particles);
            phases.SetValue(setting, i);
        }
        Set(widget, "_phases", phases);
        _container.InjectGameObject(widget.gameObject);
        widget.gameObject.SetActive(true);

        // The widget shows the quest's first target, 5, and its first reward, 100 gold.
        widget.Associate(new Quest(JsonConvert.DeserializeObject<QuestStaticModel>(
            "{id:'WIN_BATTLES',targets:[5,10],reward_resources:['gold','gems'],reward_amounts:[100,10]}"), null));
        Assert.Equal(("5", "100", "gold"), (Text(widget, "_levelLabel"), Text(widget, "_rewardAmountLabel"), Get<Image>(widget, "_rewardIcon").sprite.name));
        Assert.Equal(4, widget.Level);

        var tick = Get<GameObject>(widget, "_tickArea").transform;
        var fill = Get<Image>(widget, "_completedTick");
        // AsCompleted and AsNotCompleted apply phases 1 and 0 with 0.1 s tweens, so the 0.2 s and
        // 0.3 s steps see them finished.
        widget.AsCompleted();
        Step(0.2f);
        Assert.True(widget.IsCompleted && !Active(widget, "_rewardContainer"));
        Assert.Equal((Vector3.one, 1f), (tick.localScale, fill.fillAmount));
        widget.AsNotCompleted();
        Step(0.3f);
        Assert.Equal((Vector3.one * 0.5f, 0f), (tick.localScale, fill.fillAmount));
        Assert.True(!widget.IsCompleted && Active(widget, "_rewardContainer"));

        // In phase 2 the fill starts at 0.2 s and lasts 0.5 s, so at 0.45 s it is part filled and
        // the particles have not started. By 1.05 s the tick is at 1.2, the fill is full, the
        // particles play, and the rewards have reached scale 1 after their 0.6 s start and 0.2 s
        // resize.
        widget.Complete();
        Step(0.45f);
        Assert.True(widget.IsCompleted && fill.fillAmount > 0 && fill.fillAmount < 1 && !particles.isPlaying);
        Step(0.6f);
        Assert.Equal((Vector3.one * 1.2f, 1f), (tick.localScale, fill.fillAmount));
        Assert.True(particles.isPlaying && Get<GameObject>(widget, "_rewardContainer").transform.localScale == Vector3.one);
    }

    #region Prefabs

    /// <summary>An inactive object holding the component, as a prefab is.</summary>
    private static Component Add(string name, Type type, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Unity runs Awake only on activation, so the component can be filled and injected before
        // it starts.
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go.AddComponent(type);
    }

    /// <summary>
    /// Adds the component inactive and passes it to Fill.
    /// </summary>
    private static T Build<T>(string name, Transform parent = null) where T : Component => (T)Fill(Add(name, typeof(T), parent));

    /// <summary>
    /// The named member may be a GameObject or a component; either way its own active flag is read,
    /// not its hierarchy's.
    /// </summary>
    private static bool Active(object target, string name) =>
        Get<object>(target, name) is GameObject go ? go.activeSelf : Get<Component>(target, name).gameObject.activeSelf;

    /// <summary>
    /// Wraps UnitPrefabs' pool for one prefab into a typed PoolByType entry.
    /// </summary>
    private static PoolByType.Entry Pool(Component holder, string type, GameObject prefab) =>
        new PoolByType.Entry { Type = type, Pool = ZombiesWar.Example.UnitPrefabs.Pool(holder.gameObject, prefab) };

    private GachaOpeningMenu BuildGachaMenu()
    {
        var menu = (GachaOpeningMenu)AddMenu(_menus, typeof(GachaOpeningMenu), "Gacha");
        // One card prefab per gacha type, its amount label preset to "?", which a card shows when
        // it cannot fill its prize.
        var cards = new[] { typeof(ResourceGachaPrizeWidget), typeof(ItemGachaPrizeWidget), typeof(CharacterGachaPrizeWidget) };
        Set(menu.GetComponent<PooledByTypeController>(), "_prefabs", new[] { GachaType.RESOURCES, GachaType.ITEMS, GachaType.CHARACTERS }.Select((type, i) =>
        {
            var card = (Component)Fill(Add(type.ToString(), cards[i]));
            Get<TextMeshProUGUI>(card, "_amountLabel").text = "?";
            return new PooledByTypeController.PrefabEntry { Type = type.ToString(), Prefab = card.gameObject };
        }).ToArray());
        var box = Build<GachaBoxView>("WOODEN_BOX");
        Set(box, "_dropHeight", 5f);
        Set(box, "_dropDuration", 0.5f);
        // The box is pooled under WOODEN_BOX, the box name SetupGacha receives.
        Set(Get<PoolByType>(menu, "_boxPool"), "_pools", new[] { Pool(menu, "WOODEN_BOX", box.gameObject) });
        var fx = Add("Fx", typeof(ParticleSystem)).gameObject;
        // The same particle prefab is pooled under all three effect types.
        Set(Get<PoolByType>(menu, "_fxPool"), "_pools", new[] { "ShowElement", "CommonIdle", "CommonReveal" }.Select(type => Pool(menu, type, fx)).ToArray());
        // Four prize containers limit a box to four cards.
        Set(menu, "_prizesContainers", Enumerable.Range(0, 4).Select(i =>
        {
            var container = new GameObject("Container" + i).transform;
            container.SetParent(menu.transform, false);
            return container;
        }).ToArray());
        // These delays set the timing the opening test steps through.
        foreach (var (name, value) in new[] { ("_startDelay", 0.5f), ("_openBoxDelay", 0.5f), ("_showPrizesDelay", 0.5f), ("_betweenPrizesDelay", 0.25f) })
            Set(menu, name, value);
        return menu;
    }

    #endregion
}
