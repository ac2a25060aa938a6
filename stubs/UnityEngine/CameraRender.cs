// Stand-in for UnityEngine.Camera.Render: nothing is drawn; the camera's behaviours hear OnPreRender and OnPostRender around it.
namespace UnityEngine
{
    public partial class Camera
    {
        public void Render()
        {
            gameObject.SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
            gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
        }
    }
}
