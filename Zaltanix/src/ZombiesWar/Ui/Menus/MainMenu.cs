/*
 * Runs the home screen. It wires the battle and offer buttons and sets up the building system,
 * time chest and chest inventory on initialize. On each show it refreshes the characters
 * notification balloon, the offer button and the mission widget, then posts MAIN_MENU_SHOWED for
 * the tutorial. The balloon compares live character counts with counters kept in PlayerPrefs. It
 * shows a number for new usable characters or for more characters ready to evolve, and
 * GoToSquadMenu saves the counters so the balloon clears. Online play goes through a nickname
 * check and tutorial checks before the arena opens. Solo play goes to chapter selection.
 */
using UnityEngine;
using TMPro;
using DoozyUI;
using Zenject;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using zaltanix.buildings;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.chests;
using zaltanix.corebase.user;
using zaltanix.kernel;
using zaltanix.tutorial;
using zaltanix.inapp;

using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using ZombiesWar.Systems.Tutorial;
using Zaltanix.ExtensionMethods;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
	public class MainMenu : ZombiesWarBasicMenu
	{
		#region Dependencies
		[Inject]
		private TutorialSystem tutorialSystem;
		#endregion

		#region UI Components
		[SerializeField] MissionWidget _missionWidget;
		[SerializeField] OfferButton _offerButton;
		[SerializeField] Button _playButton;
		[SerializeField] Button _singleButton;
		#endregion

		private ZombiesWarGameDynamicModel _gameDynamicModel;
		private Kernel _kernel;
		[Inject]
		private BuildingSystem _buildingSystem;
		private UserController _userController;
		[Inject]
		private IMessageBus _messageBus;
		[Inject]
		private IWarehouse<ISale> _salesWarehouse;
		[Inject]
		private SalesSystem _salesSystem;

		[SerializeField]
		private TimeChest _timeChest;

		[SerializeField]
		private UIElement mainButtons;

		private BattleData _battleConfig;

		private int _currentGems;
		private int _currentGold;
		private int _currentElo;

		[SerializeField]
		private TextMeshProUGUI _notificationAmountLabel;

		[SerializeField]
		private CanvasGroup _notificationContainer;

		/// <summary>
		/// Counters read from PlayerPrefs by GetAmountToShowInCharactersBallon and saved back by
		/// GoToSquadMenu.
		/// </summary>
		private int lastCharacterCount;

		private int lastClickedLevelUps;

		[SerializeField] private ChestInventoryWidget _chestInventoryWidget;
		[SerializeField] private Transform[] positions;

		[Inject]
		private IAssetProvider _assetProvider;
		/// <summary>
		/// Index into positions for the slot the new box popup flies to; it must be within the
		/// array's bounds.
		/// </summary>
		public int freeSlot;

		[SerializeField] private FlyingParticles _flyingParticles;

		private Sequence _notificationShakeSequence;
		private Sequence _notificationSequence;

		private List<IDisposable> _subscriptions = new List<IDisposable>();

		[Inject]
		CallFactory _callFactory;

		[Inject]
		public void InjectDependencies(
			Kernel kernel,
			BattleData battleConfig,
			UserController userController,
			[Inject(Id = "localplayer")] ZombiesWarGameDynamicModel gameDynamicModel
		)
		{
			_kernel = kernel;
			_battleConfig = battleConfig;
			_userController = userController;
			_gameDynamicModel = gameDynamicModel;
		}

		protected override void DoInitialize()
		{
			_playButton.onClick.AddListener(GoFightNetwork);
			_singleButton.onClick.AddListener(GoFightSolo);
			_buildingSystem.Init ();

			_offerButton.GetComponent<Button> ().onClick.AddListener(GoOffer);

			_timeChest.Init();

			_chestInventoryWidget.Initialize();

			// The chest inventory is refreshed here only once the chest-opening tutorials are
			// completed; otherwise only Initialize has run.
			if (tutorialSystem.IsCompleted(ETutorial.OpenFirstChest) && tutorialSystem.IsCompleted(ETutorial.OpenSecondChest) && tutorialSystem.IsCompleted (ETutorial.OpenSecondChest)) {
				_chestInventoryWidget.Refresh ();
			}
			ShowMissionWidget ();
		}

		public void RefreshChestInventoryWidget()
		{
			_chestInventoryWidget.Refresh();
		}

		public void ShowNewBoxPopup()
		{
			Vector3 worldLocation = positions[freeSlot].position;
			Debug.Log(worldLocation.ToString());
			var popup = MenuProvider.GetMenuNow<NewBoxPopup>("NewBoxPopup");
		 	// OnCompleteAnimation refreshes the chest inventory when the popup animation ends, so
		 	// the new box appears in its slot.
		 	popup.Setup(worldLocation, OnCompleteAnimation, _assetProvider.ProvideResourceByName<Sprite>("shop_1000_box"));
		 	MenuProvider.ShowPopup(popup);
		}

		private void OnCompleteAnimation()
		{
			_chestInventoryWidget.Refresh ();
		}

		public void ShowParticles() {
			_flyingParticles.DoFlyParticles (FlyingParticlesType.COINS, Vector3.zero, Vector3.down, 2, null);
		}

		public void ShowNewMatchPopup(){
			var popup = MenuProvider.GetMenuNow<NewMatchCompletedPopup>("NewMatchCompletedPopup");
			MenuProvider.ShowPopup(popup);
		}


		public void GoFightSolo() {
			MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ChapterSelectionMenu);
		}

		public void GoFightSoloTest()
		{
			// Builds an offline battle against a non-remote enemy with the fixed resource values
			// from SetupResources, then starts matchmaking with the local user's data.
			_battleConfig.Scenario = "BattleZone1";

			_battleConfig.IsOnline = false;
			_battleConfig.IsMatchReady = false;
			_battleConfig.IsEnemyRemotePlayer = false;

			SetupResources(_battleConfig);

			var user = _userController.View.Model;
			MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(user.id_user, user.nick.Value, user.elo.Value, user.clanName, _userController.GetUserCurrentLevel(), user.clanVisuals));
		}

		public void GoFightNetwork()
		{
			var user = _userController.View.Model;
			// A nickname counts as set when it contains '#' after its first character, as in
			// "Player#123" (index 6); "#abc" gives 0 and does not count. If the nickname is set,
			// or any listed tutorial step is incomplete, the arena opens directly.
			if (user.nick.Value.LastIndexOf ("#") > 0 || !tutorialSystem.IsStepCompleted (ETutorial.OpenFirstChest, 21) || !tutorialSystem.IsStepCompleted (ETutorial.OpenSecondChest, 23) || !tutorialSystem.IsStepCompleted (ETutorial.ActivateQuests, 1)) {
				var arenaMenu = (ArenaMenu)MenuProvider.TransitionTo (ZombiesWarMenuProvider.MenuType.ArenaMenu);
			} else {
				var nickMenu = MenuProvider.GetMenuNow<NickMenu>("NickMenu");
				// When the nick menu closes, the nickname is checked again, and the arena opens
				// only if a valid one was chosen; otherwise the nick-required message is shown.
				nickMenu.OnHide = () => {
					if(_userController.View.Model.nick.Value.LastIndexOf("#") > 0){
						var arenaMenu = (ArenaMenu)MenuProvider.TransitionTo (ZombiesWarMenuProvider.MenuType.ArenaMenu);
					}else{
						MenuProvider.ShowConfirmationPopup("UI_NICK_REQUIRED", null, "ACCEPT");
					}
				};
				nickMenu.ShowNow ();
			}
		}

		public void GoOffer()
		{
			var offer = (OfferPopup)MenuProvider.TransitionTo (ZombiesWarMenuProvider.MenuType.OfferPopup);
		}

		private void SetupResources(BattleData config) {
			// Water starts at 7 of 10 and grows by 0.4, and fuel starts at 0 of 10 and grows by
			// 0.05, each at the stated production rate.
			config.WaterCapacity = 10;
			config.WaterInitialAmount = 7;
			config.WaterProductionRate = 0.4f;
			config.FuelCapacity = 10;
			config.FuelInitialAmount = 0;
			config.FuelProductionRate = 0.05f;
		}

		protected int GetCurrentCharactersPending() {
			int retVal = 0;
			// Keys are first copied into a list and then looked up one by one; the result counts
			// characters that are both ready to evolve and usable.
			List<string> keys = new List<string>();
			var characters = _gameDynamicModel.Characters;

			foreach (string key in characters) {
				keys.Add(key);
			}

			foreach (string key in keys) {
				var character = _gameDynamicModel.CharacterWarehouse.Find(key);
				// Find gives null for a key with no matching character, which throws on the next line.
				if (character.ReadyToEvolve && character.FullTemplate.Usable)
				{
					retVal++;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Counts usable characters, with the same key copy and lookup as
		/// GetCurrentCharactersPending.
		/// </summary>
		protected int GetTotalCharacters() {
			int retVal = 0;
			List<string> keys = new List<string>();
			var characters = _gameDynamicModel.Characters;

			foreach (string key in characters) {
				keys.Add(key);
			}

			foreach (string key in keys) {
				var character = _gameDynamicModel.CharacterWarehouse.Find(key);
				if (character.FullTemplate.Usable)
				{
					retVal++;
				}
			}
			return retVal;
		}

		protected int GetAmountToShowInCharactersBallon() {
			int retVal = 0;
			// Defaults apply when nothing is stored yet: 5 characters and 0 seen level-ups.
			lastCharacterCount = PlayerPrefs.GetInt ("last_character_count", 5);
			lastClickedLevelUps = PlayerPrefs.GetInt ("last_seen_char_levelup", 0);

			int new_character_count = GetTotalCharacters ();
			int new_levelup_count = GetCurrentCharactersPending ();

			// A change in the number of usable characters wins over level-ups. For example, a
			// stored 5 and 7 now returns 2. A drop, such as 7 stored and 6 now, returns -1, which
			// RefreshNotificationArea treats as nothing to show. The fields are updated here, but
			// PlayerPrefs is written only in GoToSquadMenu.
			if (lastCharacterCount != new_character_count) {
				retVal = new_character_count - lastCharacterCount;
				lastCharacterCount = new_character_count;
				return retVal;
			}

			// With the count unchanged, a stored 1 seen level-up and 3 pending now returns 2.
			// Otherwise the pending count is saved at once, so a drop in pending level-ups lowers
			// the baseline and 0 is returned.
			if (new_levelup_count > lastClickedLevelUps)
			{
				retVal = new_levelup_count - lastClickedLevelUps;
				lastClickedLevelUps = new_levelup_count;
				return retVal;
			}

			lastClickedLevelUps = new_levelup_count;
			PlayerPrefs.SetInt ("last_seen_char_levelup", new_levelup_count);

			return 0;
		}

		private Sequence ShowNotificationArea(int amount)
		{
			// Both running sequences are killed with completion, and the container's tweens are
			// completed, so a new show starts from a settled state instead of blending with a
			// half-finished fade or jump.
			_notificationSequence.Kill(true);
			_notificationShakeSequence.Kill(true);

			_notificationContainer.DOComplete();
			_notificationAmountLabel.rectTransform.DOComplete();

			var sequence = DOTween.Sequence();

			sequence.AppendCallback(() =>
			{
				_notificationAmountLabel.text = amount.ToString();

				_notificationContainer.gameObject.SetActive(true);
			});

			sequence.Append(_notificationContainer.DOFade(1, 0.5f).SetEase(Ease.OutQuad));

			// After the 0.5 s fade-in, an endless loop starts: one jump of height 12 over 0.5 s,
			// then a 1 s pause, so the balloon bounces every 1.5 s. It is stored in
			// _notificationShakeSequence so the next show or hide can kill it.
			sequence.AppendCallback(() =>
			{
				RectTransform rt = _notificationContainer.rectTransform();

				Sequence jumpSequence = DOTween.Sequence();

				jumpSequence.Append(rt.DOJumpAnchorPos(rt.anchoredPosition, 12, 1, 0.5f).SetEase(Ease.OutBack));
				jumpSequence.AppendInterval(1f);
				jumpSequence.SetLoops(-1);
				jumpSequence.Play();

				_notificationShakeSequence = jumpSequence;
			});

			_notificationSequence = sequence;

			return sequence;
		}

		private Sequence HideNotificationArea()
		{
			// The bounce loop is stopped before fading out, and the object is deactivated only
			// after the 0.5 s fade finishes.
			_notificationSequence.Kill(true);
			_notificationShakeSequence.Kill(true);

			Sequence sequence = DOTween.Sequence();

			sequence.Append(_notificationContainer.DOFade(0, 0.5f).SetEase(Ease.OutQuad));

			sequence.AppendCallback(() =>
			{
				_notificationContainer.gameObject.SetActive(false);
			});

			_notificationSequence = sequence;

			return sequence;
		}

		protected void RefreshNotificationArea()
		{
			var amount = GetAmountToShowInCharactersBallon();

			if (amount > 0)
			{
				ShowNotificationArea(amount);
			}
			else
			{
				HideNotificationArea();
			}
		}
			
		protected override void DoShow()
		{
			// The time chest is set up again on every show because DoHide disposes it.
			_timeChest.Init();
			RefreshNotificationArea();
			SetupOffer();
			base.DoShow();
			mainButtons.Show(true);
			ShowMissionWidget ();
			_messageBus.Notify<TutorialMessageEvent>(new TutorialMessageEvent(MESSAGE_EVENTS.MAIN_MENU_SHOWED));
		}

		protected override void DoHide()
		{
			_timeChest.Dispose ();
			_offerButton.Stop ();
			base.DoHide();
		}

		private void SetupOffer()
		{
			// Each sale key sets the button's visibility in turn, so the last key decides what is
			// shown, and no keys leaves the button as it was. A key missing from the warehouse
			// hides the button and asks the sales system to refresh, with SetupOffer as the
			// callback to run this again.
			foreach (string key in _gameDynamicModel.sales.Keys) {
				var sale = _salesWarehouse.Find (key);
				if (sale != null && MustShowOffer ()) {
					_offerButton.gameObject.SetActive (true);
					_offerButton.Init (sale, SetupOffer);
					_offerButton.Init ();
				} else {
					_offerButton.gameObject.SetActive (false);
					_salesSystem.Refresh (SetupOffer, () => {
					});
				}
			}
		}

		private bool MustShowOffer()
		{

			return true;
		}

		public void ShowMissionWidget()
		{
			// The mission widget appears only after step 4 of the quest tutorial; before that it
			// is kept hidden.
			if (tutorialSystem.IsStepCompleted (ETutorial.ActivateQuests, 4)) {
				_missionWidget.Refresh ();
			} else {
				_missionWidget.DoHide ();
			}
		}

		public void GenerateTestChest()
		{
			var call = _callFactory.Create<CallGenerateTestChest>();
			call.Call(
				delegate(CallBase callObject) {
					Debug.Log ("Test call went right");
					RefreshChestInventoryWidget();
				},
				delegate(CallBase callObject) {
					Debug.Log ("Test call went wrong");
				});
		}

		public void GoToSquadMenu()
		{
			// These five names are marked as seen first. A character whose Id matches one of them
			// is therefore never flagged as new in the loop below.
			string[] unlockedCharacters = {"BIKER", "RAPPER", "ROCKER", "ZOMBIE", "HOCKEY"};
			foreach (string char_Name in unlockedCharacters) {
				PlayerPrefs.SetInt ("new_" + char_Name, 1);
			}
			// Saving the counters here makes the next GetAmountToShowInCharactersBallon compare
			// against what the player has now seen, so the balloon stays hidden until something
			// changes.
			PlayerPrefs.SetInt ("last_character_count", lastCharacterCount);
			PlayerPrefs.SetInt ("last_seen_char_levelup", lastClickedLevelUps);
			HideNotificationArea ();
			List<string> keys = new List<string>();
			var characters = _gameDynamicModel.Characters;

			foreach (string key in characters) {
				keys.Add(key);
			}

			foreach (string key in keys) {
				var character = _gameDynamicModel.CharacterWarehouse.Find(key);

				// A character with no stored "new_" flag is shown as new once, and the flag is
				// saved so later visits show it as not new.
				if (PlayerPrefs.GetInt ("new_" + character.Id, 0) == 0) {
					character.ShowIsNew = true;
					PlayerPrefs.SetInt ("new_" + character.Id, 1);
				} else {
					character.ShowIsNew = false;
				}
			}

			MenuProvider.TransitionTo (ZombiesWarMenuProvider.MenuType.SquadMenu);
			_messageBus.Notify<TutorialMessageEvent>(new TutorialMessageEvent(MESSAGE_EVENTS.SQUAD_MENU_SHOWED));
		}

		public void GoToNickMenu()
		{
			MenuProvider.TransitionTo (ZombiesWarMenuProvider.MenuType.NickMenu);
		}

		public void ShowLevelUpMenu () {
			var levelupmenu = ZombiesWarMenuProvider.Instance.GetMenuNow<UserLevelUpPopup> ("UserLevelUpMenu");
			ZombiesWarMenuProvider.Instance.ShowPopup(levelupmenu);
		}
	}
}
