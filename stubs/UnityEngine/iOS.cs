// Stand-in for the UnityEngine.iOS namespace, which the code imports but calls nothing from on Android.
namespace UnityEngine.iOS
{
    public static partial class Device
    {
    }
}
