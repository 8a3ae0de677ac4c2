using System;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Messaging;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
	/// <summary>
	/// Counts down, each server second between Init and Dispose, to the moment the player's free
	/// chest can be opened, then shows it ready.
	/// </summary>
	public class TimeChest : MonoBehaviour, IDisposable
	{
		[SerializeField] private string _freeChestId;
		[SerializeField] private TextMeshProUGUI _timerLabel;
		[SerializeField] private GameObject _readyObject;

		[Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
		[Inject] private ServerTimeController _timeController;
		[Inject] private IMessageBus _messageBus;

		public void Init()
		{
			_messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Refresh);
			_messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(Refresh);
			Refresh(null);
		}

		public void Dispose()
		{
			_messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Refresh);
		}

		private void Refresh(IMessageBusEvent busEvent)
		{
			var chest = _gameDynamicModel.GetFreeChest(_freeChestId);
			// Without a free chest there is nothing to count down or open.
			var timeLeft = chest == null ? TimeSpan.Zero : chest.finishOpenTime - _timeController.GetServerTime();
			_readyObject.SetActive(chest != null && timeLeft <= TimeSpan.Zero);
			_timerLabel.gameObject.SetActive(timeLeft > TimeSpan.Zero);
			_timerLabel.text = timeLeft.ToShortReadableTime();
		}
	}
}
