/*
 * Shows and hides a full-screen loading overlay with fades and a looping Lottie text animation.
 * Awake caches the overlay's CanvasGroup and Canvas and loads the text animation from Resources.
 * Start shows the overlay at once, using a reloading message when the scene is being reloaded.
 * ToggleLoader handles both show and hide. Showing fades the main group in, then the content
 * group, and starts the animation. Hiding fades out, deactivates the object only when the fade
 * ends, and keeps that tween so a show request arriving mid-fade can cancel it.
 */
using DG.Tweening;
using SyteNia;
using SkiaSharp.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Prefabs.Components;

public class LoaderComponent : MonoBehaviour
{
    const AppStringKey DefaultLoaderTextKey = AppStringKey.Common_LoadingLabel;
    private const float CLOSE_BUTTON_SHOW_TIME = 1.2f;

    [SerializeField]
    private RectTransform
        logoRectTransform;

    [SerializeField]
    CanvasGroup contentHolderCG;

    Canvas canvas;
    [SerializeField]
    GameObject loaderObject;
    [SerializeField] TextMeshProUGUI loaderStatusText;
    [SerializeField]
    private FontStyleKey loaderFontStyleKey;
    CanvasGroup mainCanvasGroup;
    WaitForSeconds waitForLoaderMessageChange;
    Tween fadeOutTween;

    [SerializeField]
    private SkottiePlayerV2 LottiePlayerText;
    private string lottieJsonPath = "loader/chip rotate_opt";

    private string lottieJsonPathText = "loader/loading text_opt";

    private void Awake()
    {
        waitForLoaderMessageChange = new WaitForSeconds(4f);
        mainCanvasGroup = loaderObject.GetComponent<CanvasGroup>();
        canvas = loaderObject.GetComponent<Canvas>();

        var jsonTextFileText = Resources.Load<TextAsset>(lottieJsonPathText);

        LottiePlayerText.SetLottieFile(jsonTextFileText);
        LottiePlayerText.LoadAnimation(jsonTextFileText.text);
    }

    private void OnDestroy()
    {
    }

    private void Start()
    {
        if (TableEventHandler.GameState.isSceneReloading)
        {
            ToggleLoader(true, TableDataManager.ReloadingSceneTextKey);
            return;
        }

        ToggleLoader(true, DefaultLoaderTextKey);
    }

    public void UpdateCanvasSortOrder(int value = 10)
    {
        // canvas stays null when loaderObject has no Canvas component, and then the call does
        // nothing.
        if (canvas != null)
        {
            canvas.sortingOrder = value;
        }
    }

    public void ToggleLoader(bool toggleValue = true, AppStringKey statusTextKey = DefaultLoaderTextKey)
    {
        if(loaderObject == null)
        {
            return;
        }

        // The object stays active during a fade-out, so a show request can land here. Killing the
        // stored tween stops its completion from deactivating the overlay, and Anim fades it back
        // in.
        if(loaderObject.activeInHierarchy == toggleValue)
        {
            if(toggleValue && fadeOutTween != null && fadeOutTween.IsActive())
            {
                fadeOutTween.Kill();
                Anim(statusTextKey);
                return;
            }
            // If the overlay is already shown, only the label changes. If it is already hidden,
            // nothing happens.
            if(toggleValue)
            {
                SetStatusText(statusTextKey);
            }
            return;
        }
        
        if (toggleValue)
        {
            Anim(statusTextKey);
        }
        else
        {
            Reset();
        }
    }

    private void Anim(AppStringKey statusTextKey)
    {
        SetStatusText(statusTextKey);
        loaderObject.SetActive(true);
        // Content fade, animation and close-button timer all start only after the main group has
        // fully faded in.
        mainCanvasGroup.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {
            contentHolderCG.DOFade(1f, 0.15f).SetEase(Ease.Linear);
            LottiePlayerText.PlayAnimation();
            // AnimFinishedText replays the animation each time it finishes, looping it until Reset
            // unsubscribes.
            LottiePlayerText.OnAnimationFinished += AnimFinishedText;
            this.Invoke(nameof(EnableCloseButton),CLOSE_BUTTON_SHOW_TIME);
        });
    }

    private void AnimFinished(string arg0)
    {

    }

    private void AnimFinishedText(string arg0)
    {
        LottiePlayerText.PlayAnimation();
    }

    void SetStatusText(AppStringKey statusTextKey)
    {        
        LanguageModule.ClearFromLanguageMap(loaderStatusText);
        LanguageModule.Translate(loaderStatusText, statusTextKey, loaderFontStyleKey);
    }

    IEnumerator ShowLoaderMessage()
    {
        // The coroutine ends at once when no static config is loaded. Otherwise it loops every 4
        // s, using the WaitForSeconds cached in Awake, for as long as the message list has
        // entries.
        if (TableDataManager.AppStaticConfig == null)
        {
            yield break;
        }
        List<string> loaderMessages = TableDataManager.AppStaticConfig.LoaderConfig.LoaderMessages;        
        while (loaderMessages.Count > 0)
        {
            int selectedIndex = UnityEngine.Random.Range(0, loaderMessages.Count);            
            yield return waitForLoaderMessageChange;
        }
    }

    private void EnableCloseButton()
    {
    }
    /// <summary>
    /// The fade-out tween is stored so that ToggleLoader can kill it. Its completion deactivates
    /// the overlay and restores the logo position and the zero content alpha that the next Anim
    /// fades in from.
    /// </summary>
    void Reset()
    {
        fadeOutTween = mainCanvasGroup.DOFade(0f, AnimConstants.easeInSpeed).OnComplete(() =>
        {
            loaderObject.SetActive(false);
            logoRectTransform.anchoredPosition = new Vector2(0, -200f);
            this.contentHolderCG.alpha = 0f;
        });

        SetStatusText(DefaultLoaderTextKey);
        LottiePlayerText.OnAnimationFinished -= AnimFinishedText;
    }

    public void QuitButtonClick()
    {
        Application.Quit();
    }
}
