/*
 * Plays a Lottie throwable that tweens from one player's anchored position to another's, then
 * reparents under the target and plays there. The play count is set on arrival and decremented on
 * each play. The finish handler replays until the count reaches zero, then unsubscribes and
 * destroys the object.
 */
using DG.Tweening;
using SkiaSharp.Unity;
using UnityEngine;

public class PlayableThrowable : MonoBehaviour {
  private const float EMOJI_MOVE_DURATION = 0.25f;

  private SkottiePlayerV2 throwableAnimation;
  private int             runCount;
  private TextAsset       textAsset;

  public void StartEmojiAnim(RectTransform toPlayer, RectTransform fromPlayer, TextAsset textFile) {
    throwableAnimation = gameObject.GetComponent<SkottiePlayerV2>();
    textAsset          = textFile;

    throwableAnimation.SetLottieFile(textFile);
    throwableAnimation.LoadAnimation(textFile.text);

    gameObject.GetComponent<RectTransform>().anchoredPosition = fromPlayer.GetComponent<RectTransform>().anchoredPosition;

    gameObject.GetComponent<RectTransform>()
      .DOAnchorPos(toPlayer.anchoredPosition, EMOJI_MOVE_DURATION)
      .OnComplete(() => {
        transform.SetParent(toPlayer.transform);
        // A value above 1 gives one play in total; otherwise five plays, e.g. 5 becomes 4 after
        // this play and then counts down on each replay until 0 ends it.
        runCount                                     = throwableAnimation.GetDurations() > 1 ? 1 : 5;
        throwableAnimation.OnAnimationFinished += AnimFinished;
        throwableAnimation.PlayAnimation();
        runCount--;
      });
  }

  private void AnimFinished(string arg0) {
    if (runCount <= 0) {
      runCount                                     = 0;
      throwableAnimation.OnAnimationFinished -= AnimFinished;

      if (gameObject != null) Destroy(gameObject);
    }
    else {
      throwableAnimation.RestartAnimation();
      throwableAnimation.PlayAnimation();
      runCount--;
    }
  }
}
