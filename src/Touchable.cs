using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Invisible graphic that still takes part in UI raycasts, so it catches touches over its rect.
/// </summary>
[ExecuteInEditMode]
public class Touchable : Graphic {

    /// <summary>
    /// Every point reports a hit, so the whole rect blocks touches regardless of alpha.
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
        // Both corners start at zero and shift by the pivot, so the two corners are equal and the
        // quad has no area; nothing visible is drawn.
        Vector2 vector2_1 = new Vector2(0.0f, 0.0f);
        Vector2 vector2_2 = new Vector2(0.0f, 0.0f);
        vector2_1.x -= this.rectTransform.pivot.x;
        vector2_1.y -= this.rectTransform.pivot.y;
        vector2_2.x -= this.rectTransform.pivot.x;
        vector2_2.y -= this.rectTransform.pivot.y;
        vector2_1.x *= this.rectTransform.rect.width;
        vector2_1.y *= this.rectTransform.rect.height;
        vector2_2.x *= this.rectTransform.rect.width;
        vector2_2.y *= this.rectTransform.rect.height;
        // All UVs are zero, so the white texture is never really sampled.
        Vector4 zero = Vector4.zero;
        using (VertexHelper vertexHelper = new VertexHelper()) {
            vertexHelper.AddVert((Vector3) new Vector2(vector2_1.x, vector2_1.y), (Color32) (Color) this.color, new Vector2(zero.x, zero.y));
            vertexHelper.AddVert((Vector3) new Vector2(vector2_1.x, vector2_2.y), (Color32) (Color) this.color, new Vector2(zero.x, zero.w));
            vertexHelper.AddVert((Vector3) new Vector2(vector2_2.x, vector2_2.y), (Color32) (Color) this.color, new Vector2(zero.z, zero.w));
            vertexHelper.AddVert((Vector3) new Vector2(vector2_2.x, vector2_1.y), (Color32) (Color) this.color, new Vector2(zero.z, zero.y));
            vertexHelper.AddTriangle(0, 1, 2);
            vertexHelper.AddTriangle(2, 3, 0);
            vertexHelper.FillMesh(m);
        }
    }
}
