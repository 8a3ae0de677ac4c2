/*
 * Base class for prize views. Subclasses implement Setup and must store model before calling Show,
 * which runs the JSON, value and highlight hooks in that order.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using UnityEngine;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.coreserver.gachas
{
    public abstract class GachaPrizeView : MonoBehaviour
    {
        protected GachaPrizesModel model;
		public abstract void Setup(GachaPrizesModel model);
		protected abstract void SettupJson();
		protected abstract void SetupValue();
		protected abstract void SetupHighlitght();

		protected void Show()
		{
			SettupJson();
			SetupValue();
			SetupHighlitght();

		}

	}
}
