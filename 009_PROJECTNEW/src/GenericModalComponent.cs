/*
 * Drives a reusable modal popup with a title, a description, an optional title image and up to
 * four buttons. Show re-translates the text and wires each button only when its handler is
 * non-null. It picks sprite and color fallbacks for the third and fourth buttons and then makes
 * the popup visible. Hide removes the listeners and hides the popup. Show and Hide also change the
 * loader's canvas sort order and take or release one count of the raise scroll guard, tracked by a
 * flag so repeated calls stay balanced.
 */
using System.Collections;
using _PROJECT_NEW.Scripts.Composition;
using DG.Tweening;
using SyteNia;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericModalComponent : SerializedMonoBehaviour
{
    #region UIBuilderCode

    [SerializeField]
    private RectTransform layoutBoxRectTransform;

    [SerializeField] private Canvas popUpCanvas;
    [SerializeField] private TMP_Text title;
    [SerializeField] private TMP_Text description;
    [SerializeField] private Image titleImage;
    [SerializeField] private Button button1;
    [SerializeField] private Button button2;
    [SerializeField] private Button button3;
    [SerializeField] private Button button4;
    [SerializeField] private TMP_Text button1TextComponent;
    [SerializeField] private TMP_Text button2TextComponent;
    [SerializeField] private TMP_Text button3TextComponent;
    [SerializeField] private TMP_Text button4TextComponent;
    [SerializeField] private Image button1Image;
    [SerializeField] private Image button2Image;
    [SerializeField] private Image button3Image;
    [SerializeField] private Image button4Image;

    [SerializeField] private Sprite defaultDangerButtonSprite;

    [SerializeField] private Color defaultDangerButtonColor;

    /// <summary>
    /// Looked up on every access; it is null when no LoaderComponent is registered, and the calls
    /// below then do nothing.
    /// </summary>
    private LoaderComponent Loader => TableScope.GetOrNull<LoaderComponent>();

    /// <summary>
    /// Shown only when the caller allows the popup to be closed by a background click.
    /// </summary>
    [SerializeField] private GameObject autoCloseBackground;

    /// <summary>
    /// Set while this popup holds one count of the raise scroll guard.
    /// </summary>
    private bool _holdsScrollGuard;

    /// <summary>
    /// Each button slot is driven by its handler: a null handler hides the button; otherwise the
    /// text key, the interactable state and a click listener are applied. A button whose state is
    /// false is shown but cannot be clicked. The title and description params are passed as format
    /// args to the translation.
    /// </summary>
    public void Show(AppStringKey title, AppStringKey description, System.Action button1Handler, Color button1Color,
        AppStringKey button1Text, bool button1State, System.Action button2Handler, Color button2Color,
        AppStringKey button2Text, bool button2State, System.Action button3Handler, Color button3Color,
        AppStringKey button3Text, Sprite button3Sprite, bool button3State, System.Action button4Handler,
        Color button4Color,
        AppStringKey button4Text, Sprite button4Sprite, bool button4State, bool isOverrideCanvas,
        bool showTitleImage = false, bool canBeClosedByClickingBackground = false, object[] descriptionParams = null,
        object[] titleParams = null)
    {
        // Clears the language-map entries of the text components before they are translated again.
        this.RemoveMappedKey();
        // A reused popup drops the handlers of an earlier Show, so one click runs only this call's.
        this.button1.onClick.RemoveAllListeners();
        this.button2.onClick.RemoveAllListeners();
        this.button3.onClick.RemoveAllListeners();
        this.button4.onClick.RemoveAllListeners();

        LanguageModule.Translate(this.title, title, args: titleParams);
        LanguageModule.Translate(this.description, description, args: descriptionParams);

        this.titleImage.gameObject.SetActive(showTitleImage);

        if (button1Handler != null)
        {
            this.button1.gameObject.SetActive(true);
            LanguageModule.Translate(this.button1TextComponent, button1Text);
            this.button1.onClick.AddListener(() =>
            {
                // The tap sound plays before the caller's handler runs.
                this.PlayButtonTapSound();
                button1Handler?.Invoke();
            });
            this.button1.interactable = button1State;
        }
        else
        {
            button1.gameObject.SetActive(false);
        }

        if (button2Handler != null)
        {
            this.button2.gameObject.SetActive(true);
            LanguageModule.Translate(this.button2TextComponent, button2Text);
            this.button2.onClick.AddListener(() =>
            {
                this.PlayButtonTapSound();
                button2Handler?.Invoke();
            });
            this.button2.interactable = button2State;
        }
        else
        {
            button2.gameObject.SetActive(false);
        }

        if (button3Handler != null)
        {
            this.button3.gameObject.SetActive(true);
            LanguageModule.Translate(this.button3TextComponent, button3Text);
            this.button3.onClick.AddListener(() =>
            {
                this.PlayButtonTapSound();
                button3Handler?.Invoke();
            });
            this.button3.interactable = button3State;

            // A null sprite falls back to the default danger sprite.
            this.button3Image.sprite = button3Sprite != null
                ? button3Sprite : this.defaultDangerButtonSprite;

            // default(Color) is (0,0,0,0), so passing Color.clear selects
            // defaultDangerButtonColor; any other value, even transparent white (1,1,1,0), is used
            // as given.
            this.button3Image.color = button3Color != default
                ? button3Color : this.defaultDangerButtonColor;
        }
        else
        {
            button3.gameObject.SetActive(false);
        }

        if (button4Handler != null)
        {
            this.button4.gameObject.SetActive(true);
            LanguageModule.Translate(this.button4TextComponent, button4Text);
            this.button4.onClick.AddListener(() =>
            {
                this.PlayButtonTapSound();
                button4Handler?.Invoke();
            });
            this.button4.interactable = button4State;

            this.button4Image.sprite = button4Sprite != null
                ? button4Sprite : this.defaultDangerButtonSprite;

            this.button4Image.color = button4Color != default(Color)
                ? button4Color : this.defaultDangerButtonColor;
        }
        else
        {
            this.button4.gameObject.SetActive(false);
        }

        // Passes -1 while the popup is shown; Hide passes 10.
        this.Loader?.UpdateCanvasSortOrder(-1);

        this.autoCloseBackground.SetActive(canBeClosedByClickingBackground);
        // Lets the caller choose whether this canvas uses its own sorting order instead of
        // inheriting it.
        this.popUpCanvas.overrideSorting = isOverrideCanvas;
        this.gameObject.SetActive(true);
        // A coroutine cannot start on an inactive object, and SetActive(true) leaves the object
        // inactive in the hierarchy if a parent is inactive.
        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine("ShowPopUpEnumerator");
        }

        // Raised once per visible period: a second Show before Hide adds no further count.
        if (!_holdsScrollGuard)
        {
            _holdsScrollGuard = true;
            InputUtil.RaiseScrollGuard.UpdatePanelState(true);
        }
    }

    /// <summary>
    /// Waits 0.1 s of scaled time after Show, then rebuilds this object's layout immediately so
    /// sizes match the newly set text and buttons.
    /// </summary>
    IEnumerator ShowPopUpEnumerator()
    {
        yield return new WaitForSeconds(0.1f);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Can be called while already hidden, because the flag stops it from releasing a guard count
    /// it does not hold; deactivating the object also stops a pending layout coroutine.
    /// </summary>
    public void Hide()
    {
        this.button1.onClick.RemoveAllListeners();
        this.button2.onClick.RemoveAllListeners();
        this.button3.onClick.RemoveAllListeners();
        this.button4.onClick.RemoveAllListeners();
        this.gameObject.SetActive(false);

        this.Loader?.UpdateCanvasSortOrder(10);

        if (_holdsScrollGuard)
        {
            _holdsScrollGuard = false;
            InputUtil.RaiseScrollGuard.UpdatePanelState(false);
        }
    }

    private void RemoveMappedKey()
    {
        LanguageModule.ClearFromLanguageMap(this.title);
        LanguageModule.ClearFromLanguageMap(this.description);
        LanguageModule.ClearFromLanguageMap(this.button1TextComponent);
        LanguageModule.ClearFromLanguageMap(this.button2TextComponent);
        LanguageModule.ClearFromLanguageMap(this.button3TextComponent);
    }

    /// <summary>
    /// True slides the layout box to y 0 with an InOutSine tween, or snaps it there when animations
    /// are off; false snaps it to y -500 without a tween.
    /// </summary>
    private void ToggleTransition(bool value = true)
    {
        if (value)
        {
            if (Data.Instance.enableAnimations)
            {
                this.layoutBoxRectTransform.DOAnchorPosY(0, AnimConstants.easeInSpeed).SetEase(Ease.InOutSine);
            }
            else
            {
                this.layoutBoxRectTransform.anchoredPosition = new Vector2(0, 0);
            }
        }
        else
        {
            this.layoutBoxRectTransform.anchoredPosition = new Vector2(0, -500);
        }
    }

    private void PlayButtonTapSound()
    {
        // The sound component is looked up on each tap rather than cached.
        _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }

    #endregion
}
