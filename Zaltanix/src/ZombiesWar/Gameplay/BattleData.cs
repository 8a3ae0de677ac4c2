/*
 * Holds the settings and runtime state of one battle: level and scenario, online or bot opponent,
 * side numbers, vehicle and turret types, the water and fuel economy, the result, and forced
 * overrides. Reset restores most of these to defaults before a new battle. EnemySide and IsBot
 * derive their values from the stored fields.
 */
using Zaltanix.Core.Game;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils;
using DG.Tweening;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.Core.Game.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Settings;
using Photon;
using Zaltanix.ZombiesWar.User;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class BattleData
    {
        public string levelPrefab = "MultiplayerActions";
        public string Scenario;
        public bool IsOnline;
        public bool ForceBot = false;

        public string SelectedBot;
        public string botName;
        public string[] botDeck;
        public Dictionary<string,int> botDeckLevel;
        public bool IsMatchReady = false;
        public bool InFinishFlow = false;
        public int MySide;
        public int botElo;
        public bool IsEnemyRemotePlayer = false;

        public string PlayerVehicleType = "VEHICLE";
        public string PlayerTurretsType = "SCENE_TURRET_MACHINEGUN";
        public string PlayerVehicleTurretType = "VEHICLE_TURRET_MACHINEGUN";

        public string EnemyVehicleType = "VEHICLE";
        public string EnemyTurretsType = "SCENE_TURRET_MACHINEGUN";
        public string EnemyVehicleTurretType = "VEHICLE_TURRET_MACHINEGUN";

        public int WaterCapacity;
        public int WaterInitialAmount;
        public float WaterProductionRate;

        public int FuelCapacity;
        public int FuelInitialAmount = 0;
        public float FuelProductionRate;

        public ResultType Result = ResultType.Win;
        public bool IsResultForced = false;
        public ResultType ForcedResult = ResultType.Win;

        public string LastBattleToken;
        public bool BattleFinished = false;
        public float BattleElapsedTime = 0f;

        public string errorMessage = string.Empty;

        public bool IsDeckForced = false;
        public string[] ForcedDeck = null;
        public string[] ForcedDeckInitialShuffle = null;

        /// <summary>
        /// Reset leaves botName, botDeck, botDeckLevel, LastBattleToken, Result, ForcedDeck and
        /// ForcedDeckInitialShuffle untouched, so those carry over from the previous battle until
        /// they are set again.
        /// </summary>
        public void Reset()
        {
            // IsOnline is true after a reset, so IsBot stays false until a caller sets it to false
            // and chooses a bot.
            this.IsOnline = true;
            this.IsMatchReady = false;
            this.InFinishFlow = false;
            // -1 means no side has been assigned yet, and EnemySide then reads as 0.
            this.MySide = -1;
            this.BattleFinished = false;
            this.BattleElapsedTime = 0f;
            this.SelectedBot = string.Empty;
            this.levelPrefab = "MultiplayerActions";
            this.Scenario = "BattleZone1";
            this.IsEnemyRemotePlayer = false;
            // Water starts at 7 out of a capacity of 10, and fuel starts empty out of 10.
            this.WaterCapacity = 10;
            this.WaterInitialAmount = 7;
            this.WaterProductionRate = 0.4f;
            this.FuelCapacity = 10;
            this.FuelInitialAmount = 0;
            this.FuelProductionRate = 0.05f;
            this.botElo = 1200;
            this.PlayerVehicleType = "VEHICLE";
            this.EnemyVehicleType = "VEHICLE";
            this.PlayerTurretsType = "SCENE_TURRET_MACHINEGUN";
            this.EnemyTurretsType = "SCENE_TURRET_MACHINEGUN";
            this.PlayerVehicleTurretType = "VEHICLE_TURRET_MACHINEGUN";
            this.EnemyVehicleTurretType = "VEHICLE_TURRET_MACHINEGUN";
            this.ForceBot = false;
            this.IsDeckForced = false;
            this.IsResultForced = false;
            this.ForcedResult = ResultType.Win;
            this.errorMessage = string.Empty;

            Debug.Log("Resetting battle data.");
        }

        public int EnemySide
        {
            get
            {
                // Assumes two sides numbered 0 and 1. Side 0 gives 1, and any other value gives 0,
                // including the -1 that Reset sets.
                return this.MySide == 0 ? 1 : 0;
            }
        }

        public bool IsBot
        {
            get
            {
                // Needs both a chosen bot and an offline battle. Before Reset first runs,
                // SelectedBot is null, and null also differs from string.Empty, so it passes the
                // first check.
                return this.SelectedBot != string.Empty && this.IsOnline == false;
            }
        }

        /// <summary>
        /// The values are set explicitly, so casting to int gives 0, 1 and 2.
        /// </summary>
        public enum ResultType { Win = 0, Lose = 1, Draw = 2 }
    }
}
