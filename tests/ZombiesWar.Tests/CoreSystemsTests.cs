/*
 * Checks that the installers for the funnel, chat, gacha and debug settings bind what their scenes
 * rely on, and checks how the message bus delivers events. Each test works on a fresh Zenject
 * container, because xUnit builds a new class instance for every test. An installer is injected
 * into that container before its InstallBindings runs, and the test then resolves the bindings and
 * checks them. The bus tests check three things: delivery filtered by event type, removal of a
 * handler by reference, and a handler removed by an earlier handler during the same delivery.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.Funnel;
using Zaltanix.Core.Game.Server.Engine;
using Zaltanix.Frameworks.Assertion.Systems;
using Zaltanix.Messaging;
using zaltanix.core.game.chat;
using zaltanix.core.game.chat.events;
using zaltanix.core.game.chat.Tasks;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.gacha;
using zaltanix.game;
using Zenject;
using static ZombiesWar.Example.MenuPrefabs;

namespace ZombiesWar.Tests
{
    public class CoreSystemsTests
    {
        /// <summary>
        /// A new container per test instance keeps the bindings of one test out of the next.
        /// </summary>
        private readonly DiContainer _container = new DiContainer();

        public CoreSystemsTests()
        {
            // This runs before every test, so each one starts from a reset engine loop.
            EngineLoop.Reset();
        }

        /// <summary>Runs an installer as a scene or project context would.</summary>
        private void Install(object installer, Action installBindings)
        {
            // Injection comes first, so the installer's injected members, such as its container,
            // are set before InstallBindings uses them.
            _container.Inject(installer);
            installBindings();
        }

        [Fact]
        public void FunnelSystemInstallerBindsSettingsAndOneFunnelSystemNamingTheLocalPlayersFunnel()
        {
            var settings = new FunnelSettings { funnelNames = new[] { "organic", "ads", "social" } };
            var installer = ScriptableObject.CreateInstance<FunnelSystemInstaller>();
            // _settings is private, so it is filled by name, the way an asset would fill it.
            Set(installer, "_settings", settings);
            var player = new UserModel { funnel = 1 };
            // The funnel system reads the player bound under "localplayer". A funnel value of 1
            // indexes the names, so 0 gives "organic" and 1 gives "ads".
            _container.BindInstance(player).WithId("localplayer");
            Install(installer, installer.InstallBindings);

            Assert.Same(settings, _container.Resolve<FunnelSettings>());
            var funnel = _container.Resolve<IFunnelSystem>();
            // The same instance under the interface and the concrete type shows that only one
            // funnel system is bound.
            Assert.Same(funnel, _container.Resolve<FunnelSystem>());
            Assert.True(funnel.HasFunnel);
            Assert.Equal("ads", funnel.FunnelId);

            // No funnel (-1) and a number beyond the configured names both give "".
            foreach (var none in new[] { -1, 3 })
            {
                // The player object is held by reference, so changing its funnel changes the
                // answers without reinstalling. An index of 3 is past the three names, which run
                // from 0 to 2.
                player.funnel = none;
                Assert.False(funnel.HasFunnel);
                Assert.Equal("", funnel.FunnelId);
            }
        }

        [Fact]
        public void DIChatInstallerBindsSettingsControllerAndMessageFactoryAndTaskCleanChatDisposesTheController()
        {
            var chat = new GameObject("Chat");
            var installer = chat.AddComponent<DIChatInstaller>();
            installer.chatSettings = ScriptableObject.CreateInstance<ChatSettings>();
            installer.chatController = chat.AddComponent<ChatController>();
            Install(installer, installer.InstallBindings);

            Assert.Same(installer.chatSettings, _container.Resolve<ChatSettings>());
            Assert.Same(installer.chatController, _container.Resolve<ChatController>());
            // The controller is also bound as IDisposable.
            Assert.Same(installer.chatController, _container.Resolve<IDisposable>());
            Assert.IsType<ChatMessage>(_container.Resolve<ChatMessageFactory>().Create());

            // Instantiate injects the bound controller into the task. The check that follows
            // confirms the controller starts enabled, so disabling it can only come from Start.
            var task = _container.Instantiate<TaskCleanChat>();
            Assert.True(installer.chatController.enabled);
            task.Start();
            Assert.False(installer.chatController.enabled);
        }

        [Fact]
        public void ChatMessageReceivedEventPublishedOnTheBusReachesItsSubscribersOnly()
        {
            IMessageBus bus = new MessageBus();
            var received = new List<ChatMessageReceivedEvent>();
            // The handler is kept in a variable because UnSubscribe needs the same delegate
            // reference.
            Action<IMessageBusEvent> onChat = e => received.Add((ChatMessageReceivedEvent)e);
            bus.Subscribe<ChatMessageReceivedEvent>(onChat);
            var message = new ChatMessage();
            message.SetData("u1", "hello", 1200, 7, "clan9", 42);

            bus.Notify(new ChatMessageReceivedEvent("chat_channel_clan9", new[] { "u1" }, new IChatMessage[] { message }));

            var got = Assert.Single(received);
            Assert.Equal("chat_channel_clan9", got.ChannelName);
            Assert.Equal(new[] { "u1" }, got.Senders);
            Assert.Equal("hello", Assert.Single(got.Messages).MessageText);

            // Other event types don't reach the chat handler; after UnSubscribe nothing does.
            bus.Notify(new OtherEvent());
            bus.UnSubscribe<ChatMessageReceivedEvent>(onChat);
            bus.Notify(new ChatMessageReceivedEvent("c", new string[0], new IChatMessage[0]));
            // The list still holds only the first event.
            Assert.Single(received);
        }

        [Fact]
        public void HandlerUnsubscribedDuringDeliveryIsSkipped()
        {
            IMessageBus bus = new MessageBus();
            var calls = new List<string>();
            // This handler is stored so the first handler can remove it by reference.
            Action<IMessageBusEvent> second = e => calls.Add("second");
            bus.Subscribe<OtherEvent>(e =>
            {
                calls.Add("first");
                bus.UnSubscribe<OtherEvent>(second);
            });
            // It is subscribed second, so the first handler removes it before its turn in the same
            // Notify.
            bus.Subscribe<OtherEvent>(second);

            bus.Notify(new OtherEvent());

            Assert.Equal(new[] { "first" }, calls);
        }

        [Fact]
        public void DIGachaInstallerBindsOneGachaSpinSystemAndDebugSettingsBindsItsAssetsAsTheyAre()
        {
            // The spin system's own dependencies are only used when a spin is launched.
            _container.BindInstance<IGameStaticModel>(null);
            _container.BindInstance<ServerTimeController>(null);
            _container.BindInstance<UserController>(null);
            var gacha = new GameObject("Gacha").AddComponent<DIGachaInstaller>();
            Install(gacha, gacha.InstallBindings);

            var spinSystem = _container.Resolve<GachaSpinSystem>();
            Assert.NotNull(spinSystem);
            // Resolving twice gives the same object, so only one spin system is bound.
            Assert.Same(spinSystem, _container.Resolve<GachaSpinSystem>());

            var debug = ScriptableObject.CreateInstance<DebugSettings>();
            debug.WebCallEngineSettings = ScriptableObject.CreateInstance<WebCallJsonEngineSettings>();
            // The debug settings install into the same container that already holds the gacha
            // bindings.
            Install(debug, debug.InstallBindings);

            Assert.Same(debug.WebCallEngineSettings, _container.Resolve<WebCallJsonEngineSettings>());
            // Left empty in the asset, so bound as null.
            Assert.Null(_container.Resolve<AssertionSystemSettings>());
        }

        /// <summary>
        /// An event type that no chat handler subscribes to, used to test filtering by type.
        /// </summary>
        private struct OtherEvent : IMessageBusEvent
        {
        }
    }
}
