using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    /// <summary>
    /// Drives its object straight to a destination at a fixed speed, facing where it goes (the
    /// vehicles entering the battle).
    /// </summary>
    public class Movable : MonoBehaviour, IMovable
    {
        [SerializeField] private float _speed = 5f;

        private Vector3? _destination;

        public void Move(Vector3 destination)
        {
            _destination = destination;
        }

        public void LookAt(Vector3 point)
        {
            transform.LookAt(point);
        }

        private void Update()
        {
            if (_destination == null)
                return;

            var destination = _destination.Value;
            transform.position = Vector3.MoveTowards(transform.position, destination, _speed * Time.deltaTime);

            if (transform.position == destination)
                _destination = null;
        }
    }
}
