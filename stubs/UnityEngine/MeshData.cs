// Stand-in for UnityEngine.Mesh's vertex data: colours, second UV set and normals, kept as arrays.
namespace UnityEngine
{
    public partial class Mesh
    {
        /// <summary>
        /// These are plain fields, so element edits stick at once, whereas Unity's mesh properties
        /// return copies that must be assigned back.
        /// </summary>
        public Color[] colors = new Color[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector3[] normals = new Vector3[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            normals = new Vector3[0];
        }

        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                sums[a] += face; sums[b] += face; sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            normals = sums;
        }
    }
}
