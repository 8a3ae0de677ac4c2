/*
 * A health bar bound to an entity and refreshed from a character model, animated unless told
 * otherwise.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombieWar.Model.Characters;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public interface IHealthBar
    {
        Camera RaycastCamera { set; }
        void BindTo(IEntity entity);
        void RefreshValues(CharacterGameplayModel model, bool animated = true);
        void Show();
        void Hide();
    }
}
