/*
 * Shows a "N Players Left" banner that shrinks from four times its size to normal with an
 * overshoot ease, stays for 1.5 seconds, then turns itself off. A new call cancels any pending
 * show or hide, so only the latest count plays.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace TournamentComponents
{
    public class PlayersLeftAnim : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI messageText;
        private Vector3 defaultAnimScale = new Vector3(4f, 4f, 4f);

        public void ShowAnim(int remainingCount)
        {
            messageText.text = $"{remainingCount} Players Left";
            CancelInvoke();
            // The 0.1 second delay lets a quick second call replace the first before anything
            // appears.
            Invoke(nameof(ShowAnimLogic), 0.1f);
        }

        public void HideAnim()
        {
            transform.DOKill();
            CancelInvoke();
            gameObject.SetActive(false);
        }

        private void ShowAnimLogic()
        {
            transform.localScale = defaultAnimScale;
            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(
                 () =>
                 {
                     Invoke(nameof(HideAnim), 1.5f);
                 });
        }
    }
}
