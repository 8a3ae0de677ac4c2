/*
 * Builds the game's dependency graph for one session. The static templates and the new-player user
 * are loaded from text assets under Resources/Data and bound as ready instances. Services,
 * controllers and systems are bound as singles or transients, which the container creates when
 * first needed. At the end, the local player's dynamic model is resolved, filled from its own data
 * file, and its chest warehouse is bound. Chest consumers therefore share that exact object.
 */
using UnityEngine;
using Zaltanix.Assets.Game.Scripts.Factory.Character;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Engine;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Messaging;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Settings;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.User;
using ZombiesWar.Systems.Tutorial;
using zaltanix.buildings;
using zaltanix.chests;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using zaltanix.resources;
using zaltanix.video;
using Zenject;

namespace Zaltanix.ZombiesWar
{
    /// <summary>
    /// The game's composition root: binds the local player's models, filled from the shipped data, and the
    /// services, controllers and systems that the game injects.
    /// </summary>
    public class ZombiesWarInstaller : MonoInstaller
    {
        /// <summary>
        /// Binding id for the local player's models. BuildingSystem injects with the same literal,
        /// so both must change together.
        /// </summary>
        private const string LocalPlayer = "localplayer";

        [SerializeField] private string _serverUrl;
        [SerializeField] private string _session;
        [SerializeField] private ZombiesWarMenuProvider _menuProvider;

        public override void InstallBindings()
        {
            // The static model is built and filled before binding, so every consumer sees loaded
            // templates. It is bound to both its concrete type and IGameStaticModel as one
            // instance.
            var staticModel = new ZombieWarGameStaticModel();
            staticModel.Load(Data("GameStaticData"));
            Container.Bind(typeof(ZombieWarGameStaticModel), typeof(IGameStaticModel)).FromInstance(staticModel);
            var user = new ZombiesWarUserModel();
            user.Load(Data("NewPlayerUser"));
            Container.Bind(typeof(ZombiesWarUserModel), typeof(UserModel)).WithId(LocalPlayer).FromInstance(user);
            // No instance is given here: the container builds this model on its first resolve,
            // which happens at the end of InstallBindings.
            Container.Bind(typeof(ZombiesWarGameDynamicModel), typeof(IGameDynamicModel)).WithId(LocalPlayer).AsSingle();
            Container.Bind(typeof(ZombiesWarUserController), typeof(UserController)).AsSingle();
            Container.BindFactory<ChestModel, ChestFactory>();
            Container.Bind<IncrementalSaleFactory>().AsSingle();
            Container.Bind<ZombiesWarCharacterFactory>().AsSingle();
            Container.Bind<IWarehouse<ISale>>().FromInstance(new Warehouse<ISale>());
            // Transient: each resolve yields a new object, to be set up through its Init.
            Container.Bind<Building>().AsTransient();
            Container.Bind<Item>().AsTransient();
            Container.Bind<Inventory>().AsTransient();
            Container.Bind<ResourcesController>().AsSingle();
            Container.Bind<BuildingsController>().AsSingle();

            Container.Bind<BattleData>().AsSingle();
            Container.Bind<GameSettings>().FromInstance(ScriptableObject.CreateInstance<ZombieWarGameSettings>());
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            Container.Bind<IAnalyticsProvider>().To<AnalyticsRecorder>().AsSingle();
            Container.Bind<AudioSystem>().AsSingle();
            Container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
            Container.Bind<IColorLibrary>().To<ColorLibrary>().AsSingle();
            Container.Bind<Kernel>().AsSingle();
            Container.Bind<TutorialSystem>().AsSingle();
            // Both SalesSystem and ISalesSystem resolve to the same single instance.
            Container.Bind(typeof(SalesSystem), typeof(ISalesSystem)).To<SalesSystem>().AsSingle();
            Container.Bind<BuildingSystem>().AsSingle();
            Container.Bind<UserResourcesController>().AsSingle();
            Container.Bind<ZombiesWarCharacterSystem>().AsSingle();
            Container.Bind<GachaSystem>().AsSingle();
            Container.Bind<ChestSystem>().AsSingle();
            Container.Bind<VideoAdSystem>().AsSingle();
            // Bound only when assigned in the inspector.
            if (_menuProvider != null)
            {
                Container.BindInstance(_menuProvider);
            }

            Container.BindInstance(new CoreServerSettings { url = _serverUrl, session = _session });
            Container.Bind<WebCallJsonEngine>().AsSingle();
            Container.Bind<CallFactory>().AsSingle();
            // Transient, so each launch gets a fresh call with its own parameter dictionary.
            Container.Bind<CallSpinLaunch>().AsTransient();
            // AddComponent bypasses the container, so Inject fills the component's injected
            // members before it is bound for calls to receive.
            var serverTime = new GameObject("ServerTime").AddComponent<ServerTimeController>();
            Container.Inject(serverTime);
            Container.BindInstance(serverTime);

            // Resolved last so that everything the model injects is already bound. Its chest
            // warehouse is read after Load and bound, so chest consumers share that object.
            var dynamicModel = Container.ResolveId<ZombiesWarGameDynamicModel>(LocalPlayer);
            dynamicModel.Load(Data("NewPlayerData"));
            Container.Bind(typeof(ChestWarehouse), typeof(IWarehouse<ChestModel>)).FromInstance(dynamicModel.ChestWarehouse);
        }

        /// <summary>
        /// Reads Resources/Data/&lt;name&gt; as text. Resources.Load returns null for a missing
        /// asset, so a wrong name throws NullReferenceException here.
        /// </summary>
        private static string Data(string name)
        {
            return Resources.Load<TextAsset>("Data/" + name).text;
        }
    }
}
