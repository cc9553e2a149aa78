// Stands in for Unity's UnityEngine.UI.VertexHelper (uGUI). Nothing is drawn here, so the
// vertices and triangles are not kept and FillMesh leaves the mesh as it is.
using System;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        public VertexHelper()
        {
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
        }

        public void FillMesh(Mesh mesh)
        {
        }

        public void Dispose()
        {
        }
    }
}
