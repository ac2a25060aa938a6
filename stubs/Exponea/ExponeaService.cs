// Stand-in for the Exponea analytics service: records the customer properties and events it is sent, and prints them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExponeaSDK
{
    public static class ExponeaService
    {
        public static readonly Dictionary<string, object> CustomerProperties = new Dictionary<string, object>();
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void UpdateCustomerProperties(Dictionary<string, object> properties)
        {
            foreach (var p in properties) CustomerProperties[p.Key] = p.Value;
            Engine.Log(LogType.Log, "[analytics] customer " + Describe(properties));
        }

        public static void Track(string eventName, Dictionary<string, object> data)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, new Dictionary<string, object>(data)));
            Engine.Log(LogType.Log, "[analytics] event " + eventName + " " + Describe(data));
        }

        public static void Reset()
        {
            CustomerProperties.Clear();
            Events.Clear();
        }

        static string Describe(Dictionary<string, object> data)
        {
            return "{" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
