// Stand-in for UnityEngine.GameObject.GetComponentInChildren by type.
using System;
using System.Linq;

namespace UnityEngine
{
    public partial class GameObject
    {
        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren<Component>().FirstOrDefault(type.IsInstanceOfType);
        }
    }
}
