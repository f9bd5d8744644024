/*
 * Each frame, moves this RectTransform along a straight line between two anchored positions,
 * tracking an Image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFollowImageEdge : MonoBehaviour
{
    [SerializeField] private Image sourceImage;
    private RectTransform myRectTransform;

    [SerializeField] private Vector2 startPosition;
    [SerializeField] private Vector2 endPosition;

    private void Awake()
    {
        this.myRectTransform = this.transform as RectTransform;
    }

    private void Update()
    {
        // Vector2.Lerp clamps the fill to the 0 to 1 range, so a fillAmount of 0.5 places the
        // transform midway between start and end.
        myRectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, sourceImage.fillAmount);
    }
}
