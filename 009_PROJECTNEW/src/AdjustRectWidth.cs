using UnityEngine;

/// <summary>
/// Class used to adjust width of rectTransform to parent rectTransform
/// </summary>
public class AdjustRectWidth : MonoBehaviour
{
    /// <summary>
    /// Target Parent going to set the size of target going to copy of x of that target
    /// </summary>
    [SerializeField] private RectTransform target;
    RectTransform myRectTransform;

    /// <summary>
    /// get the rect transform reference  from parent
    /// </summary>
    private void Awake()
    {
        myRectTransform = this.transform as RectTransform;
    }

    /// <summary>
    /// Automatically Setting up the width of this rectTransform from own parents
    /// </summary>
    private void Update()
    {
        // Without a target, width is left as is.
        if (target == null)
            return;

        // Copies only width each frame; height keeps its own value.
        Vector2 parentSize = target.sizeDelta;
        Vector2 size = myRectTransform.sizeDelta;
        size.x = parentSize.x;
        myRectTransform.sizeDelta = size;
    }
}
