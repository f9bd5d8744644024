/*
 * Plays a burst of chip icons that grow, fly to the current player's chip collection point, shrink
 * and then reset. Awake records each chip's start position and hides it at zero scale.
 * AnimationPlay re-aligns this object on the top-up button, converts the target into this object's
 * space and starts the coroutine. The last chip's shrink restores every chip.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VGExtension;

public class TopupAnimation : MonoBehaviour
{

    [SerializeField] RectTransform topupChipsButton;
    [SerializeField] List<RectTransform> chipsTransforms;
    [SerializeField] RectTransform initialTopUpAnimationParent;
    List<Vector2> chipsInitialPositions;
    RectTransform playerChipsCollectionTargetTransform;

    Vector2 targetPositionForChips;

    void Awake()
    {
        chipsInitialPositions = new List<Vector2>();

        for (int i = 0; i < chipsTransforms.Count; i++)
        {
            chipsInitialPositions.Add(chipsTransforms[i].anchoredPosition);
            chipsTransforms[i].localScale = Vector3.zero;

        }
    }

    private void Start()
    {
        AlignTopupChipsParent();
    }

    public void AnimationPlay()
    {
        playerChipsCollectionTargetTransform = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent().ChipsCollectionReference;
        AlignTopupChipsParent();

        targetPositionForChips = playerChipsCollectionTargetTransform.GetPositionRelativeToGivenReference(GetComponent<RectTransform>());
        StartCoroutine(StartAnimation());
    }

    void AlignTopupChipsParent()
    {
        // Parenting to the button and zeroing anchoredPosition moves this object onto the button.
        // The second SetParent keeps that world position under the animation parent.
        transform.SetParent(topupChipsButton);
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        transform.SetParent(initialTopUpAnimationParent);
    }

    IEnumerator StartAnimation()
    {
        foreach (var chipTransform in chipsTransforms)
        {
            chipTransform.DOScale(1, 0.1f).SetEase(Ease.InOutSine);
            yield return new WaitForSeconds(0.03f);
        }
        int chipCount = 0;
        foreach (var chipTransform in chipsTransforms)
        {
            // Copied on each iteration so every completion callback sees its own index. Only index
            // Count-1 resets the chips.
            int chipIndex = chipCount;
            chipTransform.DOAnchorPos(targetPositionForChips, 0.5f).SetEase(Ease.InOutSine);
            // The shrink starts 0.35 s in and lasts 0.15 s, so it ends with the 0.5 s move. For
            // example, the last of 5 chips finishes about 0.62 s after the first chip starts
            // moving.
            chipTransform.DOScale(0, 0.15f).SetEase(Ease.InOutSine).SetDelay(0.35f).OnComplete(() =>
            {
                if (chipIndex == chipsTransforms.Count - 1)
                {
                    ResetChips();
                }
            });
            yield return new WaitForSeconds(0.03f);
            chipCount++;
        }
    }

    void ResetChips()
    {
        for (int i = 0; i < chipsTransforms.Count; i++)
        {
            chipsTransforms[i].anchoredPosition = chipsInitialPositions[i];
            chipsTransforms[i].localScale = Vector3.zero;
        }
    }


}
