using Zaltanix.Core.Game.SceneManagers;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;

namespace zaltanix.kernel
{
    /// <summary>
    /// Moves the game between its scenes behind a loading screen. Scenes are not loaded from
    /// disk here: entering the lobby brings back the main menu, entering a battle leaves the
    /// loading screen up until the battle's own flow takes over.
    /// </summary>
    public class Kernel
    {
        public void EnterScene(EScene scene, LoadingScreen loadingScreen)
        {
            loadingScreen.Show();
            if (scene == EScene.Lobby)
            {
                ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.MainMenu);
                loadingScreen.Hide();
            }
        }

        public void EnterScene(int sceneIndex, LoadingScreen loadingScreen)
        {
            EnterScene((EScene)sceneIndex, loadingScreen);
        }
    }
}
