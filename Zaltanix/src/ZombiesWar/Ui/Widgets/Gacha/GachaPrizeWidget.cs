using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
	/// <summary>
	/// Prize card: Show deals it face down with its model, a tap on the card is announced on the
	/// bus, and Reveal turns it face up.
	/// </summary>
	public abstract class GachaPrizeWidget<T> : View<T>, IGachaPrizeWidget where T : GachaPrizeModel
	{
		[SerializeField] private Button _cardButton;
		[SerializeField] private GameObject _hiddenFace;
		[SerializeField] private GameObject _revealedFace;

		private IMessageBus _messageBus;

		public T Model { get; private set; }
		public ERarity Rarity { get; private set; }
		public bool IsRevealed { get; private set; }

		[Inject]
		private void InjectMessageBus(IMessageBus messageBus)
		{
			_messageBus = messageBus;
			_cardButton.onClick.RemoveListener(OnCardClicked);
			_cardButton.onClick.AddListener(OnCardClicked);
		}

		protected override void Show(T model)
		{
			Model = model;
			Rarity = model.Rarity;
			IsRevealed = false;
			_hiddenFace.SetActive(true);
			_revealedFace.SetActive(false);
		}

		public void Reveal()
		{
			IsRevealed = true;
			_hiddenFace.SetActive(false);
			_revealedFace.SetActive(true);
		}

		private void OnCardClicked()
		{
			_messageBus.Notify(new GachaPrizeWidgetCardClickedEvent(this));
		}
	}
}
