using zaltanix.coreserver.calls.gachas;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.coreserver.gachas
{
	/// <summary>
	/// Prize view that shows a resource as its icon, loaded by the resource id in json, and its amount.
	/// </summary>
	public class IconGachaView : GachaPrizeView
	{
		[SerializeField]
		Image icon;
		[SerializeField]
		Text amount;

		public override void Setup(GachaPrizesModel model)
		{
			this.model = model;
			Show();
		}

		protected override void SettupJson()
		{
			icon.sprite = Resources.Load<Sprite>(model.json);
		}

		protected override void SetupValue()
		{
			amount.text = model.value.ToString();
		}

		protected override void SetupHighlitght()
		{
		}
	}
}
