using System;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Gameplay.Turrets;

namespace Zaltanix.ZombiesWar.Settings.Battle.SceneSettings
{
    /// <summary>
    /// One side of the battle scene: its camera, where cards may be dropped, where the vehicle
    /// enters and stops, the turret mounts, the units placed at start and the light angle.
    /// </summary>
    [Serializable]
    public class PlayerSettings
    {
        public Camera Camera;
        public SpawnArea SpawnArea;
        public Transform VehicleSpawnPoint;
        public Transform VehicleFinalPoint;
        public TurretMount[] TurretMounts;
        public FixedSpawnPoint[] FixedSpawnPoints;
        public Vector3 LightRotation;
    }
}
