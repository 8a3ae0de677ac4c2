/*
 * Wraps the player's dynamic data from the server with warehouses of runtime objects: buildings,
 * items, inventories, characters, quests, quest groups and chests. Each object is built by pairing
 * a dynamic record with its static template. After Zenject fills the fields, OnInject injects the
 * character factory and the quest-group warehouse. Init runs after each deserialization: it clears
 * every warehouse, draws a new TestID and calls RefreshWarehouses. Each Refresh method creates
 * objects only for uids not yet registered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zaltanix.Assets.Game.Scripts.Factory.Character;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.inapp;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.coreserver.friends;
using Zenject;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombieWar.Game.Model;

namespace Zaltanix.ZombiesWar.Base
{
	public class ZombiesWarGameDynamicModel : GameDynamicModel<
		zaltanix.corebase.PlayerDynamicModel,
		ZombiesWarCharacterDynamicModel,
		zaltanix.corebase.ItemDynamicModel,
		BuildingDynamicModel,
		zaltanix.corebase.InventoryDynamicModel,
		ProgressDynamicModel,
		QuestDynamicModel,
		QuestGroupDynamicModel,
		StatisticsDynamicModel,
		InBoxModel,
		SaleDynamicModel,
		IncrementalSaleDynamicModel,
		FriendModel,
		SuggestedFriendsModel>
	{
		/// <summary>
		/// Container used to resolve Building, Item and Inventory instances and to inject into the
		/// character factory and quest-group warehouse.
		/// </summary>
		[Inject] private DiContainer _zenject;

		[Inject] private ZombieWarGameStaticModel _gameStaticModel;
		[Inject] private ChestFactory _chestFactory;
        [Inject] private ISalesSystem _salesSystem;
		[Inject] private IncrementalSaleFactory _incrementalSaleFactory;

		[Inject] protected ZombiesWarCharacterFactory CharacterFactory;
		
		[Inject] private IWarehouse<ISale> _salesWarehouse;

		/// <summary>
		/// Set to a fresh random non-negative int on every Init.
		/// </summary>
		public int TestID;
		
		/// <summary>
		/// The warehouse instances are created once and only cleared by Init, so references
		/// obtained through the properties below stay valid after a reload.
		/// </summary>
		private BuildingWarehouse _buildingWarehouse = new BuildingWarehouse();
		private CharacterWarehouse _characterWarehouse = new CharacterWarehouse();
		private InventoryWarehouse _inventoryWarehouse = new InventoryWarehouse();
		private ItemWarehouse _itemWarehouse = new ItemWarehouse();
		private PlayerWarehouse _playerWarehouse = new PlayerWarehouse();
		private ArenasWarehouse _arenasWarehouse = new ArenasWarehouse();
		private IncrementalSalesWarehouse _incrementalSalesWarehouse = new IncrementalSalesWarehouse();
		private ChestWarehouse _chestWarehouse = new ChestWarehouse();
		private QuestsGroupsWarehouse _questGroupWarehouse = new QuestsGroupsWarehouse();
		private QuestsWarehouse _questsWarehouse = new QuestsWarehouse();
		public readonly ProgressWarehouse ProgressWarehouse = new ProgressWarehouse();
		public readonly StatisticsWarehouse StatisticsWarehouse = new StatisticsWarehouse();

		public ZombiesWarGameDynamicModel()
		{

		}

		public BuildingWarehouse BuildingWarehouse => _buildingWarehouse;

		public CharacterWarehouse CharacterWarehouse => _characterWarehouse;

		public InventoryWarehouse InventoryWarehouse => _inventoryWarehouse;

		public ItemWarehouse ItemWarehouse => _itemWarehouse;

		public PlayerWarehouse PlayerWarehouse => _playerWarehouse;

		public ArenasWarehouse ArenasWarehouse => _arenasWarehouse;

		public IncrementalSalesWarehouse IncrementalSalesWarehouse => _incrementalSalesWarehouse;

		public ChestWarehouse ChestWarehouse => _chestWarehouse;

		public QuestsGroupsWarehouse QuestGroupWarehouse => _questGroupWarehouse;
		
		public QuestsWarehouse QuestsWarehouse => _questsWarehouse;

        /// <summary>
        /// Runs after field injection, so _zenject and CharacterFactory are already set when they
        /// are used here.
        /// </summary>
        [Inject]
		public void OnInject()
		{
			_zenject.Inject(CharacterFactory);
			_zenject.Inject(QuestGroupWarehouse);
		}

		/// <summary>
		/// Clearing first matters: the Refresh methods skip uids already present, so without it
		/// objects from earlier data would be kept instead of rebuilt.
		/// </summary>
		public void Init()
		{
			_buildingWarehouse.Clear();
			_characterWarehouse.Clear();
			_inventoryWarehouse.Clear();
			_itemWarehouse.Clear();
			_playerWarehouse.Clear();
			_chestWarehouse.Clear();
			_arenasWarehouse.Clear();
			_incrementalSalesWarehouse.Clear();
			_questsWarehouse.Clear();
			_questGroupWarehouse.Clear();
			ProgressWarehouse.Clear();
			StatisticsWarehouse.Clear();
			
			System.Random random = new System.Random();
			TestID = random.Next();
			
			RefreshWarehouses();
		}
		
		/// <summary>
		/// Server data that lands in this model (a load, or a call's answer) rebuilds the warehouses.
		/// </summary>
		[OnDeserialized]
		private void OnDataChanged(StreamingContext context)
		{
			// Runs once the JSON fields are populated, so the rebuild sees the new records.
			Init();
		}

		/// <summary>
		/// Sums quantity over every item with the given template, giving 0 if none match; e.g.
		/// stacks of 3 and 5 give 8.
		/// </summary>
		public int GetItemQuantity(string templateId)
		{
			int quantity = 0;
			foreach (string itemUid in Items)
			{
				ItemDynamicModel item = items[itemUid];
				if (item.templateId == templateId)
				{
					quantity += item.quantity;
				}
			}

			return quantity;
		}

		/// <summary>
		/// Items are registered before inventories, which receive the item warehouse in Init; quest
		/// groups are refreshed before quests.
		/// </summary>
		public void RefreshWarehouses()
		{
			RefreshBuildings();
			RefreshItems();
			RefreshInventories();
			RefreshCharacters();
			RefreshQuestGroups();
			RefreshQuests();
			RefreshChests();
		}

		/// <summary>
		/// Chests are registered under the record's own id, and chests whose template has no static
		/// model are skipped.
		/// </summary>
		protected void RefreshChests()
		{
			foreach (KeyValuePair<string, ChestDynamicModel> keyValuePair in playerChests)
			{
				if (_chestWarehouse.Find(keyValuePair.Value.id) == null)
				{
					ChestStaticModel staticModel = _gameStaticModel.GetChest(keyValuePair.Value.templateId);
					if (staticModel != null)
					{
						ChestDynamicModel dynamicModel = keyValuePair.Value;
						var chestModel = _chestFactory.Create();
						chestModel.Init(dynamicModel, staticModel);
						_chestWarehouse.Register(dynamicModel.id, chestModel);
					}
				}
			}
			_chestWarehouse.ResolvePending();
		}

		/// <summary>
		/// Each new building comes from the container so its injections are filled before Init
		/// pairs it with its template.
		/// </summary>
		protected void RefreshBuildings()
		{
			foreach (string uid in Buildings)
			{
				if (_buildingWarehouse.Find(uid) == null)
				{
					BuildingDynamicModel buildingDynamicModel = GetBuilding(uid);
					BuildingStaticModel buildingStaticModel = _gameStaticModel.GetBuilding(buildingDynamicModel.templateId);
					Building building = _zenject.Resolve<Building>();
					building.Init(buildingStaticModel, buildingDynamicModel);
					_buildingWarehouse.Register(uid, building);
				}
			}
			_buildingWarehouse.ResolvePending();
		}

		/// <summary>
		/// Same pattern as buildings: reuse an item already registered, otherwise resolve,
		/// initialise and register a new one.
		/// </summary>
		protected void RefreshItems()
		{
			foreach (string uid in Items)
			{
				Item item = _itemWarehouse.Find(uid);

				if (item == null)
				{
					ItemDynamicModel itemDynamicModel = GetItem(uid);
					ItemStaticModel itemStaticModel = _gameStaticModel.GetItem(itemDynamicModel.templateId);
					item = _zenject.Resolve<Item>();
					item.Init(itemStaticModel, itemDynamicModel);
					_itemWarehouse.Register(uid, item);
				}
			}
			_itemWarehouse.ResolvePending();
		}

		protected void RefreshInventories()
		{
			foreach (string uid in Inventories)
			{
				if (_inventoryWarehouse.Find(uid) == null)
				{
					InventoryDynamicModel inventoryDynamicModel = GetInventory(uid);
					InventoryStaticModel inventoryStaticModel = _gameStaticModel.GetInventory(inventoryDynamicModel.templateId);
					zaltanix.corebase.Inventory inventory = _zenject.Resolve<zaltanix.corebase.Inventory>();
					// Inventories get the item warehouse and this model as well as their two
					// models.
					inventory.Init(inventoryStaticModel, inventoryDynamicModel, _itemWarehouse, this);
					_inventoryWarehouse.Register(uid, inventory);
				}
			}
			_inventoryWarehouse.ResolvePending();
		}

		protected void RefreshCharacters()
		{
			foreach (string uid in Characters)
			{
				if (_characterWarehouse.Find(uid) == null)
				{
					// Both casts expect the game-specific character types and throw
					// InvalidCastException otherwise; characters come from CharacterFactory
					// instead of the container.
					var characterDynamicModel = (ZombiesWarCharacterDynamicModel) GetCharacter(uid);
					var characterStaticModel =
						(ZombiesWarCharacterStaticModel) _gameStaticModel.GetCharacter(characterDynamicModel.templateId);

					var character = CharacterFactory.CreateZombieWarCharacter(characterStaticModel, characterDynamicModel);

					_characterWarehouse.Register(uid, character);
				}
			}
			_characterWarehouse.ResolvePending();
		}
		
		/// <summary>
		/// Quests are keyed by their dictionary key but resolved by template_id; quests without a
		/// static template are skipped.
		/// </summary>
		protected void RefreshQuests()
		{
			foreach (KeyValuePair<string, QuestDynamicModel> keyValuePair in _quests)
			{
				if (_questsWarehouse.Find(keyValuePair.Key) == null)
				{
					QuestStaticModel staticModel = _gameStaticModel.GetQuest(keyValuePair.Value.template_id);
					if (staticModel != null)
					{
						QuestDynamicModel dynamicModel = keyValuePair.Value;
						Quest quest = new Quest(staticModel, dynamicModel);
						_questsWarehouse.Register(keyValuePair.Key, quest);
					}
				}
			}
		}
		
		protected void RefreshQuestGroups()
		{
			foreach (KeyValuePair<string, QuestGroupDynamicModel> keyValuePair in _questGroups)
			{
				if (_questGroupWarehouse.Find(keyValuePair.Key) == null)
				{
					// The static quest group is looked up by the dictionary key itself, not by a
					// template field.
					QuestGroupStaticModel staticModel = _gameStaticModel.GetQuestGroup(keyValuePair.Key);
					if (staticModel != null)
					{
						QuestGroupDynamicModel dynamicModel = keyValuePair.Value;
						QuestGroup questGroup = new QuestGroup(staticModel, dynamicModel);
						_questGroupWarehouse.Register(keyValuePair.Key, questGroup);
					}
				}
			}
		}

		/// <summary>
		/// Zenject factory type through which the container creates instances of this model.
		/// </summary>
		public class Factory : Factory<ZombiesWarGameDynamicModel>
		{
		}
	}
}
