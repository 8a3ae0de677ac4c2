// Stand-in for PlayMaker's PlayMakerFSM component (package not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The FSM component. Its state graphs are editor assets that don't exist here, so it keeps the
/// events it receives (ReceivedEvents) for whoever drives the actions (tests, the example).
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    public List<string> ReceivedEvents { get; } = new List<string>();

    public void SendEvent(string eventName)
    {
        ReceivedEvents.Add(eventName);
    }

    /// <summary>Sends the event to every active FSM in the scene.</summary>
    public static void BroadcastEvent(string eventName)
    {
        foreach (var fsm in FindObjectsOfType<PlayMakerFSM>())
        {
            fsm.SendEvent(eventName);
        }
    }
}
