// Stand-in for Photon PUN's Photon.MonoBehaviour (package not available here).
namespace Photon
{
    /// <summary>MonoBehaviour with access to the PhotonView on its GameObject.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
