// Stand-in for the UI gradient effect plug-in: a mesh effect that shades the graphic it sits on
// from one colour to another. There is no renderer here, so the colours are kept as state only.
using UnityEngine;
using UnityEngine.UI;

public class UIGradient : BaseMeshEffect
{
    public Color m_color1 = Color.white;
    public Color m_color2 = Color.white;

    public override void ModifyMesh(VertexHelper vh)
    {
    }
}
