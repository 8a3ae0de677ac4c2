/*
 * Contract for something that can be sent to a point and turned toward one.
 */
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    public interface IMovable
    {
        void Move(Vector3 destination);
        void LookAt(Vector3 point);
    }
}
