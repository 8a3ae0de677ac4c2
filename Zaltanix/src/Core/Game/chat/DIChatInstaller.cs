/*
 * Scene installer that binds the inspector-assigned ChatSettings and ChatController as singles,
 * with the controller under all its interfaces as well. It also binds ChatMessageFactory so that
 * Create builds ChatMessage objects.
 */
using Zenject;


namespace zaltanix.core.game.chat {
    public class DIChatInstaller : MonoInstaller {
        public ChatSettings chatSettings;

        public ChatController chatController;

        public override void InstallBindings() {
            Container.Bind<ChatSettings>().FromInstance( chatSettings ).AsSingle();
            Container.BindAllInterfacesAndSelf<ChatController>().To<ChatController>().FromInstance(chatController).AsSingle();
            Container.BindFactory<IChatMessage, ChatMessageFactory>().To<ChatMessage>();
        }
    }
}
