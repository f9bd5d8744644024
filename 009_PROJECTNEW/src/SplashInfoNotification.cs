/*
 * Banner that slides into view, shows a title and a five-second countdown bar, then hides itself
 * through GenericNotificationComponent. The hide happens when the countdown ends or when
 * OnClickKnowMore runs. Setup starts both the slide and the countdown.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SplashInfoNotification : MonoBehaviour
{
    const float duration = 5;
    const float viewAnchorYPos = -33.9552f;
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] Image fillImage;

    System.Action onClickKnowMoreAction;

    void OnDestroy()
    {
        onClickKnowMoreAction = null;
    }

    public void Setup(string title, System.Action onClickKnowMoreAction)
    {
        titleText.text = title;
        this.onClickKnowMoreAction = onClickKnowMoreAction;
        (transform as RectTransform).DOAnchorPosY(viewAnchorYPos, AnimConstants.easeInSpeed + 0.25f).SetEase(Ease.InOutSine);
        StartCoroutine(HideCorotuine());
    }

    public void OnClickKnowMore()
    {
        // The stored callback runs before the view is hidden.
        onClickKnowMoreAction?.Invoke();
        _PROJECT_NEW.Scripts.Composition.Scoped.Get<GenericNotificationComponent>().HideCustomView();
    }

    IEnumerator HideCorotuine()
    {
        float remaining = duration;

        // The fill drains from 1 toward 0 frame by frame; halfway through, 2.5 / 5 gives 0.5.
        while (remaining >= 0)
        {
            remaining -= Time.deltaTime;
            fillImage.fillAmount = remaining / duration;
            yield return null;
        }

        _PROJECT_NEW.Scripts.Composition.Scoped.Get<GenericNotificationComponent>().HideCustomView();
    }
}
