/*
 * Serializable list of funnel names, indexed by the user's funnel number.
 */
using UnityEngine;


namespace Zaltanix.Core.Game.Funnel
{
    [System.Serializable]
    public class FunnelSettings
    {
        public string[] funnelNames;
    }
}
