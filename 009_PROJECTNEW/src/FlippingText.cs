/*
 * Alternates a TMP label between a translated status string and a latency value, rotating it on X
 * to 90° and back around each swap. SetText stores both values, resets the text and rotation, and
 * restarts the loop if the label is active. OnDisable returns the label to the status text. Each
 * pass shows the lowercase latency, waits, returns to the uppercase status, then starts a new
 * pass. isFlipping keeps OnEnable from starting a second loop.
 */
using System.Collections;
using System.Collections.Generic;
using SyteNia;
using TMPro;
using UnityEngine;
using VGExtension;


[RequireComponent(typeof(TMP_Text))]
public class FlippingText : MonoBehaviour
{


    [SerializeField] TMP_Text targetText;
    [SerializeField] float flipTime = 0.5f;
    [SerializeField] float flipDelay = 4f;


    AppStringKey initialTextStringKey;
    string finalText;
    bool isFlipping;


    public void SetText(string text, string latency)
    {


        initialTextStringKey = text.GetInAppStaticFormat(AppStringKey.DefaultNetworkStatus);
        finalText = latency;

        StopAllCoroutines();
        isFlipping = false;

        targetText.Translate(initialTextStringKey);
        targetText.transform.rotation = Quaternion.identity;


        // A coroutine cannot start on an inactive object, so an inactive label waits for OnEnable
        // instead.
        if (isActiveAndEnabled)
            StartCoroutine(FlipText());

    }

    public TMP_Text GetText()
    {
        return targetText;
    }

    void OnEnable()
    {

        if (!isFlipping)
            StartCoroutine(FlipText());

    }

    void OnDisable()
    {

        StopAllCoroutines();
        isFlipping = false;
        targetText.Translate(initialTextStringKey);
        targetText.transform.rotation = Quaternion.identity;

    }

    IEnumerator FlipText()
    {
        isFlipping = true;

        // Wait for delay
        yield return new WaitForSeconds(flipDelay);

        // Flip first text
        yield return RotateText(90f);

        targetText.fontStyle = FontStyles.LowerCase;

        targetText.text = finalText;

        yield return RotateText(0f);

        // Wait for delay

        yield return new WaitForSeconds(flipDelay);

        // Flip back
        yield return RotateText(90f);

        targetText.fontStyle = FontStyles.UpperCase;

        targetText.Translate(initialTextStringKey);

        yield return RotateText(0f);

        isFlipping = false;

        // Each cycle starts a fresh coroutine rather than looping inside this one.
        StartCoroutine(FlipText());
    }

    IEnumerator RotateText(float targetAngle)
    {
        // Lerps from the current X angle to the target over flipTime seconds. For example,
        // flipTime 0.5 at 60 fps adds about 0.033 per frame, which is roughly 30 frames. Lerp
        // clamps the last step, which can pass 1.
        float startAngle = targetText.transform.rotation.eulerAngles.x;
        float elapsedTime = 0f;
        while (elapsedTime < 1f)
        {
            elapsedTime += Time.deltaTime / flipTime;
            float angle = Mathf.Lerp(startAngle, targetAngle, elapsedTime);
            targetText.transform.rotation = Quaternion.Euler(angle, 0, 0);
            yield return null;
        }
    }
}
