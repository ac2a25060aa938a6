// Stand-in for the Unity engine (temporary).
namespace UnityEngine
{
    public class Object { }
    public class GameObject : Object { }
    public class Camera : Object { }
    public class Canvas : Object { }
    public class Coroutine { }
    public class Texture2D : Object { }
}
