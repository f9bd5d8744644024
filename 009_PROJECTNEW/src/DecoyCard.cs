/*
 * A pooled card that flies between two world positions, growing from half scale, fading in and
 * turning into its landing rotation, then returns itself to DecoyCardPool. PlayFlight restarts any
 * running flight, and ForceReturnToPool stops one early without calling the arrival callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DecoyCard : MonoBehaviour
{
    [SerializeField]
    private Image image;
    private Sequence flightSequence;

    public void PlayFlight(Vector3 startWorldPos, Vector3 targetWorldPos,
                           Vector3 landingLocalRotation, Sprite backSprite,
                           float duration, System.Action onArrived)
    {
        // The old sequence is killed without completing, so its arrival callback never fires.
        flightSequence?.Kill();

        image.sprite = backSprite;
        Color hiddenColor = image.color;
        hiddenColor.a = 0;
        image.color = hiddenColor;

        transform.position = startWorldPos;
        transform.rotation = Quaternion.identity;
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        gameObject.SetActive(true);

        flightSequence = DOTween.Sequence();
        flightSequence.Insert(0f, transform.DOMove(targetWorldPos, duration).SetEase(Ease.Linear));
        flightSequence.Insert(0f, transform.DOScale(Vector3.one, duration).SetEase(Ease.Linear));
        // The turn takes the last quarter of the flight; for example, a 0.4 s flight rotates from
        // 0.3 s to 0.4 s.
        flightSequence.Insert(duration * 0.75f, transform.DOLocalRotate(landingLocalRotation, duration * 0.25f).SetEase(Ease.Linear));
        flightSequence.Insert(0f, image.DOFade(1, duration).SetEase(Ease.Linear));

        flightSequence.OnComplete(() => {
            // The callback runs before the card is deactivated and pooled, so it can still read
            // the card at its target.
            onArrived?.Invoke();
            ReturnToPool();
        });
    }

    public void SetBackSprite(Sprite backSprite)
    {
        image.sprite = backSprite;
    }

    public void ForceReturnToPool()
    {
        flightSequence?.Kill();
        ReturnToPool();
    }

    private void ReturnToPool()
    {
        gameObject.SetActive(false);
        DecoyCardPool.Instance.ReturnCardToPool(this);
    }

    private void OnDestroy() => flightSequence?.Kill();
}
