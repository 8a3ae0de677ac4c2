/*
 * Prize view for character prizes. Setup stores the model and runs Show, whose JSON step loads the
 * prefab at the model.json Resources path, instantiates it and parents it locally under this view.
 * The value and highlight steps do nothing.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using UnityEngine;

namespace zaltanix.coreserver.gachas
{
	public class CharacterGachaView : GachaPrizeView
	{
        public GameObject prefab { get; private set; }

		public override void Setup(GachaPrizesModel model)
		{
			this.model = model;
			Show();
		}

		protected override void SettupJson()
		{
            prefab = Instantiate(Resources.Load(model.json) as GameObject);
            prefab.transform.SetParent(transform, false);
        }

		protected override void SetupHighlitght()
		{
		}

		protected override void SetupValue()
		{
		}
	}
}
