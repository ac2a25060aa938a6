using UnityEngine;
using Valtanix.Unity;

namespace GARRILIA
{
    /// <summary>
    /// The SDK's shared services.
    /// </summary>
    public static class Core
    {
        private static MonoBehaviourHostService monoBehaviourHost;

        /// <summary>
        /// Created on first use on an object of its own that survives scene loads.
        /// </summary>
        public static IMonoBehaviourHostService MonoBehaviourHost
        {
            get
            {
                if (monoBehaviourHost == null)
                {
                    var host = new GameObject("MonoBehaviourHost");
                    Object.DontDestroyOnLoad(host);
                    monoBehaviourHost = host.AddComponent<MonoBehaviourHostService>();
                }
                return monoBehaviourHost;
            }
        }
    }
}
