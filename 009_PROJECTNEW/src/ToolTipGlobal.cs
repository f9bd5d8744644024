using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared tooltip prefab. The owner places the tooltip rect over the target; the type then
/// says on which side of that point the bubble opens, and the tip (arrow) sits at the point.
/// </summary>
public class ToolTipGlobal : MonoBehaviour
{
    [SerializeField] private RectTransform canvasRect;
    [SerializeField] private RectTransform toolTipRect;
    [SerializeField] private RectTransform tipRect;
    [SerializeField] private TextMeshProUGUI messageText;
    [SerializeField] private LayoutElement messageLayoutElement;

    private float _maxHeight = -1f;

    public RectTransform GetCanvasRect() => canvasRect;

    public RectTransform GetTipRect() => tipRect;

    public RectTransform GetToolTipRect() => toolTipRect;

    public void ShowToolTipGlobal(string message, ToolTipType type)
    {
        messageText.text = message;

        // The pivot is the corner or edge that touches the target: a LEFT tooltip opens to the
        // left of it, MIDDLE opens above it, the BOTTOM ones open below it.
        Vector2 pivot = type switch
        {
            ToolTipType.LEFT => new Vector2(1f, 0.5f),
            ToolTipType.RIGHT => new Vector2(0f, 0.5f),
            ToolTipType.BOTTOM_LEFT => new Vector2(1f, 1f),
            ToolTipType.BOTTOM_RIGHT => new Vector2(0f, 1f),
            _ => new Vector2(0.5f, 0f)
        };
        toolTipRect.pivot = pivot;
        tipRect.anchorMin = pivot;
        tipRect.anchorMax = pivot;
        tipRect.anchoredPosition = Vector2.zero;

        if (_maxHeight > 0f && toolTipRect.sizeDelta.y > _maxHeight)
            toolTipRect.sizeDelta = new Vector2(toolTipRect.sizeDelta.x, _maxHeight);

        gameObject.SetActive(true);
    }

    public void HideToolTip()
    {
        gameObject.SetActive(false);
    }

    public void SetMaxWidth(float width)
    {
        messageLayoutElement.preferredWidth = width;
    }

    /// <summary>
    /// Applied at the next show; zero or less removes the limit.
    /// </summary>
    public void SetMaxHeight(float height)
    {
        _maxHeight = height;
    }
}
