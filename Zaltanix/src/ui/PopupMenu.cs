using Zaltanix.ZombiesWar.Ui;

namespace zaltanix.ui
{
    /// <summary>
    /// A menu shown over the current one: the provider shows it without hiding what is below,
    /// and closing it only hides it.
    /// </summary>
    public class PopupMenu : ZombiesWarBasicMenu
    {
        public override void OnCloseButtonClick()
        {
            Hide();
        }
    }
}
