/*
 * Colors a TextMeshPro label with a left-to-right gradient that restarts on every line, by writing
 * vertex colors straight into the generated mesh. ApplyGradient defers the work to the end of the
 * frame through a coroutine. While the component is inactive, it marks the work pending so
 * OnEnable can start it later. RemoveGradient cancels both and repaints every vertex with the
 * text's base color, and ApplyGradientPerLine can also be called directly for an immediate
 * recolor.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class HorizontalGradientPerLine : MonoBehaviour
{
    private TMPro.TextMeshProUGUI textComponent;

    // Define the gradient colors as a start and end for each line
    public Color leftColor = Color.red;
    public Color rightColor = Color.blue;

    private Coroutine applyGradientCoroutine;
    private bool gradientPending;

    void Awake()
    {
        textComponent = GetComponent<TMPro.TextMeshProUGUI>();
        // Turns off the text's own vertex gradient so the colors written here are the only
        // gradient applied.
        textComponent.enableVertexGradient = false;
    }

    void OnEnable()
    {
        if (gradientPending)
        {
            ApplyGradient();
        }
    }

    void OnDisable()
    {
        // A deferred apply cut short by disabling is kept as pending and restarted from OnEnable.
        if (applyGradientCoroutine != null)
        {
            applyGradientCoroutine = null;
            gradientPending = true;
        }
    }

    public void ApplyGradient()
    {
        StopApplyGradientCoroutine();

        if (!isActiveAndEnabled)
        {
            gradientPending = true;
            return;
        }

        gradientPending = false;
        // Waiting for the end of the frame lets the text finish its layout before line extents are
        // read.
        applyGradientCoroutine = StartCoroutine(DelayedApplyGradient());
    }

    private void StopApplyGradientCoroutine()
    {
        if (applyGradientCoroutine == null)
        {
            return;
        }

        StopCoroutine(applyGradientCoroutine);
        applyGradientCoroutine = null;
    }

    public void RemoveGradient()
    {
        gradientPending = false;
        StopApplyGradientCoroutine();

        if (textComponent == null)
        {
            return;
        }

        // Regenerates the mesh so textInfo matches the current text. Every vertex of every
        // sub-mesh is then set to the base color.
        textComponent.ForceMeshUpdate();

        var textInfo = textComponent.textInfo;
        var oldColor = (Color32)textComponent.color;

        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            var vertexColors = textInfo.meshInfo[i].colors32;

            for (int j = 0; j < vertexColors.Length; j++)
            {
                vertexColors[j] = oldColor;
            }

            textInfo.meshInfo[i].mesh.colors32 = vertexColors;
            textComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
        }
    }

    private IEnumerator DelayedApplyGradient()
    {
        yield return new WaitForEndOfFrame();
        applyGradientCoroutine = null;
        ApplyGradientPerLine();
    }

    public void ApplyGradientPerLine()
    {
        if (textComponent == null)
        {
            return;
        }

        textComponent.ForceMeshUpdate();

        var textInfo = textComponent.textInfo;
        if (textInfo.lineCount == 0)
        {
            return;
        }

        // Each line is normalised on its own extents. Lines with zero or negative width are
        // skipped so the division for t never uses zero.
        for (int lineIdx = 0; lineIdx < textInfo.lineCount; lineIdx++)
        {
            var lineInfo = textInfo.lineInfo[lineIdx];

            float lineLeft = lineInfo.lineExtents.min.x;
            float lineRight = lineInfo.lineExtents.max.x;
            float lineWidth = lineRight - lineLeft;
            if (lineWidth <= 0f) continue;

            for (int charIdx = lineInfo.firstCharacterIndex; charIdx <= lineInfo.lastCharacterIndex; charIdx++)
            {
                // Invisible characters such as spaces have no quad and are skipped. Each visible
                // character owns four vertices, starting at vertexIndex in the sub-mesh of its
                // material.
                if (!textInfo.characterInfo[charIdx].isVisible) continue;

                int vertexIndex = textInfo.characterInfo[charIdx].vertexIndex;
                int materialIndex = textInfo.characterInfo[charIdx].materialReferenceIndex;

                var vertexColors = textInfo.meshInfo[materialIndex].colors32;
                var vertices = textInfo.meshInfo[materialIndex].vertices;

                for (int j = 0; j < 4; j++)
                {
                    // Example: a line from x = -50 to 150 has width 200, so a vertex at x = 50
                    // gets t = 0.5 and the midpoint of leftColor and rightColor. Color.Lerp clamps
                    // t to 0..1.
                    float vertexPosX = vertices[vertexIndex + j].x;

                    // Normalize the position 't' to a value between 0 and 1 within the line.
                    float t = (vertexPosX - lineLeft) / lineWidth;

                    // Interpolate between the left and right colors based on 't'
                    Color vertexColor = Color.Lerp(leftColor, rightColor, t);

                    vertexColors[vertexIndex + j] = vertexColor;
                }
            }
        }

        // Pushes the edited color arrays of every sub-mesh back to its mesh and renderer in one
        // pass.
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            textInfo.meshInfo[i].mesh.colors32 = textInfo.meshInfo[i].colors32;
            textComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
        }
    }
}
