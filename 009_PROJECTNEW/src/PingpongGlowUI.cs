/*
 * While enabled, pulses an Image's alpha between 0 and 1 in a linear yoyo loop that never ends.
 * When disabled, it restores full opacity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PingpongGlowUI : MonoBehaviour

{

    private Image image;

    private Tween fadeTween;



    private void Awake()

    {

        image = GetComponent<Image>();

    }



    private void OnEnable()

    {

        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);

        // Each leg takes 1 second, so one full fade in and out takes 2 seconds, and the -1 loop
        // count repeats it forever.
        fadeTween = image.DOFade(1, 1)

                         .SetLoops(-1, LoopType.Yoyo)

                         .SetEase(Ease.Linear);

    }



    private void OnDisable()

    {

        fadeTween?.Kill();

        image.color = new Color(image.color.r, image.color.g, image.color.b, 1);

    }

}
