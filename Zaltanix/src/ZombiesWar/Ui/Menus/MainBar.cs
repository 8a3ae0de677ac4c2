/*
 * Drives the top resource bar that sits over the menus: it shows the user info, gold and gems
 * labels and the current menu title, and routes its buttons to the shop and options menus. After
 * injection, DoInitialize wires the buttons and subscribes to the user's local "gold" and "gems"
 * values. A rise in either value is held in the pending fields and later played as a particle
 * flight that updates the label on arrival. It plays at once while the shop menu and this bar are
 * both shown, otherwise half a second after the next DoShow. Other changes are written to the
 * labels at once.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.ExtensionMethods;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using System.Collections.Generic;
using System;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
	public class MainBar : ZombiesWarBasicMenu
	{
		#region UI components
		[SerializeField] private UserInfoView _userInfoView;
		[SerializeField] TextMeshProUGUI _goldLabel;
		[SerializeField] TextMeshProUGUI _gemsLabel;
		[SerializeField] TextMeshProUGUI _currentMenuLabel;
		[SerializeField] Button _shopButton;
		[SerializeField] Button _chatButton;
		[SerializeField] Button _settingsButton;
		[SerializeField] Button _addGemsButton;
		[SerializeField] Button _addGoldButton;
		[SerializeField] RectTransform _resourcesRectTransform;
		[SerializeField] ParticleSystem xpXplosion;
		[SerializeField] ParticleSystem goldExplosion;
		[SerializeField] ParticleSystem gemsExplosion;
		[SerializeField] Transform xpTransform;
		[SerializeField] Transform gemsTransform;
		[SerializeField] Transform starsTransform;
		[SerializeField] Transform coinsTransform;
		[SerializeField] private FlyingParticles _flyingParticles;
		#endregion

		private int _currentGems;
		private int _currentGold;

		private UserController _userController;
		private ZombiesWarGameDynamicModel _dynamicModel;

		/// <summary>
		/// Fragment count of the main character already shown, so ShowParticles plays the XP flight
		/// only once per change.
		/// </summary>
		private int currentFragments;

		/// <summary>
		/// Pending flags and target values for a rise that has not been played yet; the active flag
		/// mirrors DoShow/DoHide and decides whether a rise plays immediately.
		/// </summary>
		private bool updatedGold = false;
		private int newGoldValue = 0;
		private bool updatedGems = false;
		private int newGemsValue = 0;
		private bool active = false;

		private List<IDisposable> _subscriptions = new List<IDisposable>();

		[Inject]
		public void InjectDependencies(
			UserController userController,
			[Inject(Id = "localplayer")] ZombiesWarGameDynamicModel dynamicModel
		) {
			_userController = userController;
			_dynamicModel = dynamicModel;
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();
			currentFragments = _dynamicModel.GetMainCharacter().fragments;
			// Old listeners are removed first so that calling Initialize again does not stack
			// duplicate handlers; on the settings button only OnClickOptions is removed, so other
			// listeners on it stay.
			_shopButton.onClick.RemoveAllListeners();
			_chatButton.onClick.RemoveAllListeners();
			_settingsButton.onClick.RemoveListener(OnClickOptions);
			_addGemsButton.onClick.RemoveAllListeners();
			_addGoldButton.onClick.RemoveAllListeners();
			_shopButton.onClick.AddListener(OnShopButtonClick);
			_chatButton.onClick.AddListener(OnChatButtonClick);
			_addGemsButton.onClick.AddListener(OnAddGemsButtonClick);
			_addGoldButton.onClick.AddListener(OnAddGoldButtonClick);
			_settingsButton.onClick.AddListener(OnClickOptions);

			SubscribeLabels();
		}

		public void OnClickOptions()
		{
			// If the provider's menu for this type is not an OptionsMenu, the cast gives null and
			// nothing happens; otherwise the menu is initialized before the transition shows it.
			var optionsMenu = MenuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.OptionsMenu) as OptionsMenu;
			if(optionsMenu == null)
			{
				return;
			}
			optionsMenu.Initialize();

			MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.OptionsMenu);
		}

		protected override void DoShow() {
			active = true;
			base.DoShow();
			ZombiesWarUserModel user = (ZombiesWarUserModel)_userController.View.Model;
			// The player's gameplay level is copied into the user model before the view reads it,
			// so the info view shows the current level.
			user.gameplayLevel = _dynamicModel.main_player.level;
			_userInfoView.UpdateView(user);
			StartCoroutine(RefreshResourcesSize());
			// The delay lets the bar finish appearing before any pending gold, gems or XP flight
			// starts.
			StartCoroutine (Wait ());
		}

		protected override void DoHide() {
			// While inactive, rises are only recorded in the pending fields, and they play on the
			// next show.
			active = false;
		}

		IEnumerator Wait() {
			yield return new WaitForSeconds (0.5f);
			ShowParticles ();
		}

		void ShowParticles() {
			// The XP flight runs only when no gold or gems rise is pending, so at most the
			// currency flights play in one call.
			if (!updatedGold && !updatedGems && currentFragments != _dynamicModel.GetMainCharacter ().fragments) {
				currentFragments = _dynamicModel.GetMainCharacter ().fragments;
				_flyingParticles.DoFlyParticles (FlyingParticlesType.XP, Vector3.zero, xpTransform.position, 2, () => {
					AudioSystem.Play ("UI-CountMaterials", AudioSystem.ECategory.UI, 1, AudioSystem.EPlayMode.Normal, AudioSystem.EPriority.Normal);
					xpXplosion.Play ();
				});
			}
			if (updatedGold) {
				// A different flight time is passed for gold when a gems rise is pending too.
				float flyingTime = 2;
				if (updatedGems) {
					flyingTime = -2;
				}
				// Each flag is cleared before its flight starts, so a second call during the
				// flight does not launch it again; the label gets newGoldValue as it stands when
				// the flight lands.
				updatedGold = false;
				_flyingParticles.DoFlyParticles (FlyingParticlesType.COINS, Vector3.zero, coinsTransform.position, flyingTime, () => {
					AudioSystem.Play ("UI-CountGold", AudioSystem.ECategory.UI, 1, AudioSystem.EPlayMode.Normal, AudioSystem.EPriority.Normal);
					goldExplosion.Play ();
					RefreshGold (newGoldValue);
				});
			}
			if (updatedGems) {
				updatedGems = false;
				_flyingParticles.DoFlyParticles (FlyingParticlesType.GEMS, Vector3.zero, gemsTransform.position, 2, () => {
					AudioSystem.Play ("UI-CountPremium", AudioSystem.ECategory.UI, 1, AudioSystem.EPlayMode.Normal, AudioSystem.EPriority.Normal);
					gemsExplosion.Play ();
					RefreshGems (newGemsValue);
				});
			}
		}

		private void SubscribeLabels() {
			IDisposable subscription = _userController.SubscribeLocal<int>("gold", value => {
				// A _currentGold of 0 is treated as "no value shown yet". The first value, or any
				// drop or unchanged value, is therefore written straight to the label. Only a rise
				// from a nonzero start is animated.
				if(value > _currentGold && _currentGold != 0){
					newGoldValue = value;
					updatedGold = true;
					GameObject shopMenuObject = GameObject.Find ("ShopMenu");
					if (shopMenuObject != null && shopMenuObject.activeInHierarchy && active) {
						ShowParticles ();
					}
				}else{
					RefreshGold(value);
				}
			});
			IDisposable subsription2 = _userController.SubscribeLocal<int>("gems", value => {
				// Gems follows the same rule as gold, but an unchanged value is skipped entirely.
				// For example, 50 to 80 stores 80 as pending, while 80 to 30 or a first value with
				// _currentGems at 0 goes straight to RefreshGems.
				if(value != _currentGems){
					if(value >= _currentGems && _currentGems != 0){
						newGemsValue = value;
						updatedGems = true;
						GameObject shopMenuObject = GameObject.Find("ShopMenu");
						if (shopMenuObject != null && shopMenuObject.activeInHierarchy && active) {
							ShowParticles();
						}
					}else{
						RefreshGems(value);
					}
				}
			});
			// Both handles are kept in _subscriptions.
			_subscriptions.Add(subscription);
			_subscriptions.Add(subsription2);
		}

		private void RefreshGems(int value)
		{
			_currentGems = value;
			_gemsLabel.text = value.ToResource();
			// The layout pass runs as a coroutine, which Unity cannot start on a disabled object,
			// so it is skipped while the bar is inactive; DoShow starts one anyway.
			if (isActiveAndEnabled) {
				StartCoroutine(RefreshResourcesSize());
			}
		}

		private void RefreshGold(int value)
		{
			_currentGold = value;
			_goldLabel.text = value.ToResource();
			if (isActiveAndEnabled) {
				StartCoroutine(RefreshResourcesSize());
			}
		}


		/// <summary>
		/// menuName is a localization key in the UI category, not display text.
		/// </summary>
		public void RefreshName(string menuName)
		{
			_currentMenuLabel.text = LocalizationSystem.Localize(menuName, LocalizationSystem.ECategory.UI);
		}

		//Botoes bottom bar

		private void OnShopButtonClick()
		{
			var shopMenu = (ShopMenu)MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu);
			// The gold button opens the same tab 0 without the Initialize call, and the gems
			// button opens tab 1.
			shopMenu.SetCurrentTab(0);
			shopMenu.Initialize();
		}

		private void OnChatButtonClick()
		{
		}

		private void OnAddGemsButtonClick()
		{
			var shopMenu = (ShopMenu)MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu);
			shopMenu.SetCurrentTab(1);
		}

		private void OnAddGoldButtonClick()
		{
			var shopMenu = (ShopMenu)MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu);
			shopMenu.SetCurrentTab(0);
		}

		public Vector3 GetResourceWidgetLocation(string resource)
		{
			return Vector3.zero;
		}



		public IEnumerator RefreshResourcesSize()
		{
			// Waiting until the end of the frame lets the new label text be measured before the
			// resources layout is marked for rebuild, so the widths fit the new numbers.
			yield return new WaitForEndOfFrame();

			LayoutRebuilder.MarkLayoutForRebuild(_resourcesRectTransform);
		}
	}
}
