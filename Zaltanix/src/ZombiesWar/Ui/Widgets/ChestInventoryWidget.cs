using zaltanix.chests;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	/// <summary>
	/// The player's chest slots: slot i shows the chest the player keeps at inventory index i, and
	/// all slots redraw whenever a ChestEvent is published.
	/// </summary>
	public class ChestInventoryWidget : MonoBehaviour
	{
		[SerializeField] private ChestWidget[] _slots;

		[Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
		[Inject] private IWarehouse<ChestModel> _chestWarehouse;
		[Inject] private ChestSystem _chestSystem;
		[Inject] private IMessageBus _messageBus;

		public void Initialize()
		{
			for (int i = 0; i < _slots.Length; i++)
			{
				_slots[i].ChestSlotIndex = i.ToString();
				_slots[i].Initialize();
			}

			_messageBus.UnSubscribe<ChestEvent>(OnChestEvent);
			_messageBus.Subscribe<ChestEvent>(OnChestEvent);
		}

		public void Refresh()
		{
			// Only one chest unlocks at a time; while one does, occupied slots stop inviting a start.
			var opening = _chestSystem.GetChestOpeningCount() > 0;
			foreach (var slot in _slots)
			{
				slot.SetAnOpenedChest(opening);
				slot.UpdateView(FindChest(slot.ChestSlotIndex));
			}
		}

		private ChestModel FindChest(string slotIndex)
		{
			var data = _gameDynamicModel.GetPlayerChest(slotIndex);
			return data == null ? null : _chestWarehouse.Find(data.id);
		}

		private void OnChestEvent(IMessageBusEvent busEvent)
		{
			Refresh();
		}

		private void OnDestroy()
		{
			_messageBus?.UnSubscribe<ChestEvent>(OnChestEvent);
		}
	}
}
