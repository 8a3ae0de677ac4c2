using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Gameplay;
using Zenject;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    /// <summary>
    /// The local player's water and fuel: they start at BattleData's initial amounts and, while
    /// production runs, grow by their rate per second up to their capacity.
    /// </summary>
    public class BattleResourcesController : MonoBehaviour
    {
        [SerializeField]
        private Text _waterLabel;
        [SerializeField]
        private Slider _waterBar;

        private BattleData _battleData;
        private bool _producing;

        [Inject]
        public void InjectDependencies(BattleData battleData)
        {
            _battleData = battleData;
        }

        public float Water { get; private set; }

        public float Fuel { get; private set; }

        public void Initialize()
        {
            _producing = false;
            Water = _battleData.WaterInitialAmount;
            Fuel = _battleData.FuelInitialAmount;
            Refresh();
        }

        public void StartProduction()
        {
            _producing = true;
        }

        public void StopProduction()
        {
            _producing = false;
        }

        public void Tick(double time, float deltaTime)
        {
            if (!_producing)
            {
                return;
            }
            Water = Mathf.Min(_battleData.WaterCapacity, Water + _battleData.WaterProductionRate * deltaTime);
            Fuel = Mathf.Min(_battleData.FuelCapacity, Fuel + _battleData.FuelProductionRate * deltaTime);
            Refresh();
        }

        public bool HasWater(float amount)
        {
            return Water >= amount;
        }

        /// <summary>
        /// Never goes below zero.
        /// </summary>
        public void SpendWater(float amount)
        {
            Water = Mathf.Max(0, Water - amount);
            Refresh();
        }

        /// <summary>
        /// Never goes above the capacity.
        /// </summary>
        public void AddWater(float amount)
        {
            Water = Mathf.Min(_battleData.WaterCapacity, Water + amount);
            Refresh();
        }

        /// <summary>
        /// The label shows whole units of water; the bar the fraction of the capacity.
        /// </summary>
        private void Refresh()
        {
            if (_waterLabel != null)
            {
                _waterLabel.text = ((int)Water).ToString();
            }
            if (_waterBar != null)
            {
                _waterBar.value = _battleData.WaterCapacity > 0 ? Water / _battleData.WaterCapacity : 0;
            }
        }
    }
}
