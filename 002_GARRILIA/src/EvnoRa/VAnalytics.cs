using UnityEngine;

namespace EvnoRa
{
    public class VAnalytics
    {
        public static readonly VAnalytics Instance = new VAnalytics();

        /// <summary>
        /// Reports a general-info event for this application.
        /// </summary>
        public void SendInfo(string info)
        {
            Debug.Log("VAnalytics: " + JsonUtility.ToJson(new AGeneralInfo { applicationID = Application.identifier, info = info }));
        }
    }
}
