/*
 * Bends a UI graphic into a trapezoid by scaling each vertex's vertical distance from the rect's
 * centre by a factor that changes linearly with x. Call MarkDirty after changing perspective from
 * code so ModifyMesh runs again; a perspective of zero leaves the mesh unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class UITrapezoid : BaseMeshEffect
{
    [Range(-1f, 1f)]
    public float perspective;

    public void MarkDirty()
    {
        graphic.SetVerticesDirty();
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || Mathf.Approximately(perspective, 0f)) return;

        List<UIVertex> vertices = new List<UIVertex>();
        vh.GetUIVertexStream(vertices);

        Rect rect = graphic.rectTransform.rect;
        float halfWidth = rect.width * 0.5f;
        float centerY = rect.center.y;

        for (int i = 0; i < vertices.Count; i++)
        {
            UIVertex v = vertices[i];

            // x is measured from the pivot, so normalized spans −1 to 1 only when the pivot is
            // horizontally centred.
            float normalized = halfWidth > 0.001f
                ? v.position.x / halfWidth
                : 0f;

            // Example: perspective 0.5 gives 0.5 at the right edge (normalized 1) and 1.5 at the
            // left edge; the floor keeps heights from collapsing or flipping.
            float yScale = 1f - (perspective * normalized);
            yScale = Mathf.Max(yScale, 0.05f);

            v.position = new Vector3(
                v.position.x,
                centerY + (v.position.y - centerY) * yScale,
                v.position.z
            );

            vertices[i] = v;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(vertices);
    }
}
