using System;
using System.Collections;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// Resource particles flying from one point to another; onArrive runs when they land, after
    /// flyingTime seconds (a time of 0 or less lands on the next frame).
    /// </summary>
    public class FlyingParticles : MonoBehaviour
    {
        [SerializeField] private Transform _coins;
        [SerializeField] private Transform _gems;
        [SerializeField] private Transform _xp;

        public void DoFlyParticles(FlyingParticlesType type, Vector3 from, Vector3 to, float flyingTime, Action onArrive)
        {
            StartCoroutine(Fly(type == FlyingParticlesType.COINS ? _coins : type == FlyingParticlesType.GEMS ? _gems : _xp,
                from, to, flyingTime, onArrive));
        }

        private IEnumerator Fly(Transform particles, Vector3 from, Vector3 to, float flyingTime, Action onArrive)
        {
            particles.gameObject.SetActive(true);
            particles.position = from;
            for (float time = 0; time < flyingTime; time += Time.deltaTime)
            {
                particles.position = Vector3.Lerp(from, to, time / flyingTime);
                yield return null;
            }

            if (flyingTime <= 0)
            {
                yield return null;
            }

            particles.position = to;
            particles.gameObject.SetActive(false);
            onArrive?.Invoke();
        }
    }
}
