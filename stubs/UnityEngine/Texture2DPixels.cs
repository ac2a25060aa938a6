// Stand-in for UnityEngine.Texture2D's pixels: kept in memory, row by row from the bottom; Apply has nothing to upload.
namespace UnityEngine
{
    public partial class Texture2D
    {
        Color[] pixels;

        Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }

        public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }
        public void Apply() { }
    }
}
