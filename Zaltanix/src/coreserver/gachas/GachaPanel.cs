/*
 * Popup that shows gacha prizes. Setup routes each prize by GachaType to a builder, which
 * instantiates either an icon view in the grid or a character view under the preview placeholder.
 * OnShow turns the preview camera on and starts an empty list of close handlers. OnClose(action)
 * adds handlers, and OnClose() destroys the created views, turns the camera off and runs the
 * handlers.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils;
using Zenject;
using zaltanix.ui;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace zaltanix.coreserver.gachas
{
	public class GachaPanel : PopupMenu
	{
		[Inject(Id = "localplayer")]
		IGameDynamicModel model;

		[Inject]
		IGameStaticModel staticModel;

		[Header("UI References")]
		[SerializeField]
		RectTransform iconsGrid;
		[SerializeField]
		Camera previewCamera;
		[SerializeField]
		Transform characterPlaceHolder;

		[SerializeField]
		GameObject IconGachaView;

		[SerializeField]
		GameObject CharacterGachaView;

		UnityAction onCloseEvent;

		/// <summary>
		/// Awake registers only RESOURCES and CHARACTERS. Setup with any other type throws
		/// KeyNotFoundException from the dictionary indexer.
		/// </summary>
		Dictionary<GachaType, System.Action<GachaPrizesModel>> creationFunctions = new Dictionary<GachaType, System.Action<GachaPrizesModel>>();


		void Awake()
		{
			creationFunctions.Add(GachaType.RESOURCES, CreateIconGachaView);
			creationFunctions.Add(GachaType.CHARACTERS, CreateCharacterGachaView);
			// The preview camera stays disabled until OnShow, so it renders nothing while the
			// panel is hidden.
			previewCamera.gameObject.SetActive(false);
		}


		GachaPrizesModel[] prizes;

		public void Setup(params GachaPrizesModel[] prizes)
		{
			foreach (var prize in prizes)
			{
				creationFunctions[prize.Type].Invoke(prize);
			}
		}

		

		List<GameObject> iconsCreated = new List<GameObject>();

		void CreateIconGachaView(GachaPrizesModel model)
		{
			var icon = Tools.Instantiate<IconGachaView>(this.IconGachaView);
			icon.Setup(model);
			icon.transform.SetParent(iconsGrid.transform, false);
			iconsCreated.Add(icon.gameObject);
		}

		/// <summary>
		/// Holds only the latest character, since each CreateCharacterGachaView call overwrites it.
		/// </summary>
		GameObject createdCharacter;

		void CreateCharacterGachaView(GachaPrizesModel model)
		{
			var character = Tools.Instantiate<CharacterGachaView>(CharacterGachaView);
			character.Setup(model);
			character.transform.SetParent(characterPlaceHolder, false);
			createdCharacter = character.gameObject;
		}

		public void OnShow()
		{
			previewCamera.gameObject.SetActive(true);
			// Resetting here discards handlers added before OnShow, so OnClose(action) must be
			// called after OnShow.
			onCloseEvent = () => { };
		}

		public void OnClose()
		{
			previewCamera.gameObject.SetActive(false);
			// Children are detached first because Destroy only takes effect at the end of the
			// frame. Detaching takes them off the placeholder and the grid at once.
			characterPlaceHolder.DetachChildren();



			Destroy(createdCharacter);

			iconsGrid.GetComponent<GridLayoutGroup>().transform.DetachChildren();

			foreach (var icon in iconsCreated)
			{
				Destroy(icon);
			}
			iconsCreated.Clear();

			// Handlers run once then are cleared; a second close without OnShow runs none.
			onCloseEvent?.Invoke();
			onCloseEvent = null;
		}

		public void OnClose( UnityAction onCloseAction )
		{
			onCloseEvent += onCloseAction;
		}
	}
}
