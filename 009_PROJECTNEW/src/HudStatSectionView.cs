/*
 * One section of the stats description list, keyed by StatType, with a highlight image that can
 * flash. Blink runs six yoyo fades of blinkTime each, 0.9 s at the default 0.15 s. Clear stops the
 * flash and hides the highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HudStatSectionView : MonoBehaviour
{
    [SerializeField]
    private float blinkTime = 0.15f;
    public HUDStatType StatType;
    [SerializeField]
    private Image highlight;

    public RectTransform RectTransform { get; private set; }

    private void Awake()
    {
        // Cached for the description view's scroll-to-section step.
        RectTransform = GetComponent<RectTransform>();
        highlight.gameObject.SetActive(false);
    }

    public void Blink()
    {
        highlight.DOKill();
        highlight.gameObject.SetActive(true);

        Color c = highlight.color;
        c.a = 0f;
        highlight.color = c;

        highlight.DOFade(1f, blinkTime)
            .SetLoops(6, LoopType.Yoyo)
            .OnComplete(() =>
            {
                Color fullColor = highlight.color;
                fullColor.a = 1f;
                highlight.color = fullColor;
            });
    }

    public void Clear()
    {
        highlight.DOKill();
        highlight.gameObject.SetActive(false);
    }
}
