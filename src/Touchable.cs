/*
 * A UI Graphic that accepts every raycast, so it can take touches, while drawing only a zero-area
 * quad with the built-in white texture. ExecuteInEditMode makes it run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Touchable : Graphic {

    /// <summary>
    /// Ignores the point and camera and returns true, so the graphic never filters a hit itself.
    /// </summary>
    public override bool Raycast(Vector2 sp, Camera eventCamera) {
        return true;
    }

    public override Texture mainTexture {
        get {
            return Graphic.s_WhiteTexture;
        }
    }

    [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
    protected override void OnPopulateMesh(Mesh m) {
        // Both corners start at zero and get the same pivot offset and scale, so they coincide.
        // With pivot (0.5, 0.5) and a 100x50 rect, both land at (-50, -25) and nothing visible is
        // drawn.
        Vector2 bottomLeft = new Vector2(0.0f, 0.0f);
        Vector2 topRight = new Vector2(0.0f, 0.0f);
        bottomLeft.x -= this.rectTransform.pivot.x;
        bottomLeft.y -= this.rectTransform.pivot.y;
        topRight.x -= this.rectTransform.pivot.x;
        topRight.y -= this.rectTransform.pivot.y;
        bottomLeft.x *= this.rectTransform.rect.width;
        bottomLeft.y *= this.rectTransform.rect.height;
        topRight.x *= this.rectTransform.rect.width;
        topRight.y *= this.rectTransform.rect.height;
        Vector4 uv = Vector4.zero;
        using (VertexHelper vertexHelper = new VertexHelper()) {
            vertexHelper.AddVert(new Vector2(bottomLeft.x, bottomLeft.y), this.color, new Vector2(uv.x, uv.y));
            vertexHelper.AddVert(new Vector2(bottomLeft.x, topRight.y), this.color, new Vector2(uv.x, uv.w));
            vertexHelper.AddVert(new Vector2(topRight.x, topRight.y), this.color, new Vector2(uv.z, uv.w));
            vertexHelper.AddVert(new Vector2(topRight.x, bottomLeft.y), this.color, new Vector2(uv.z, uv.y));
            // The two triangles over vertices 0-1-2 and 2-3-0 form the quad.
            vertexHelper.AddTriangle(0, 1, 2);
            vertexHelper.AddTriangle(2, 3, 0);
            vertexHelper.FillMesh(m);
        }
    }
}
