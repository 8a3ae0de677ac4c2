// Stand-in for Photon PUN's PhotonView (package not available here).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Network identity of a GameObject. RPC runs the [PunRPC] methods of that name on the object's
/// components: All includes this client, Others reaches only the other clients (none here).
/// Needs a connection, here offline mode.
/// </summary>
public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }

        if (target != PhotonTargets.All)
        {
            return;
        }

        parameters = parameters ?? Array.Empty<object>();
        int calls = 0;
        foreach (var component in GetComponents<MonoBehaviour>())
        {
            var method = component.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC)) &&
                                     m.GetParameters().Length == parameters.Length);
            if (method != null)
            {
                method.Invoke(component, parameters);
                calls++;
            }
        }

        if (calls == 0)
        {
            Debug.LogError($"PhotonView with ID {name} has no method \"{methodName}\" marked with the [PunRPC] attribute.");
        }
    }
}
