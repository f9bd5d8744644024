/*
 * Plays the splash-the-pot celebration for one SplashThePotBean. StartAnimation stores the bean,
 * and Setup picks one of four Lottie paths (normal or mega, festive or not), loads it, shows the
 * holder, plays the matching sound and hands the text to the SkottiePlayerV2. When the player
 * raises OnAnimationInit, the table-center and splash-start events fire and either the mega or the
 * normal animation component runs on the bean. When it raises OnAnimationFinished, the end events
 * fire and the parent SplashThePotComponent destroys the current view. The bean must be set before
 * initialisation, because the init handler reads it.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Localisation;
using NorneVel.TableEvents.Model;
using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.Events;

public class SplashThePotAnimComponent : MonoBehaviour
{
    private const string normalSplashLottiePath = "Lottie/SplashThePot/NormalSplash";
    private const string megaSplashLottiePath = "Lottie/SplashThePot/MegaSplash";
    private const string normalSplashLottiePathFestive = "Lottie/SplashThePot/Festive/NormalSplash";
    private const string megaSplashLottiePathFestive = "Lottie/SplashThePot/Festive/MegaSplash";

    #region SERIALIZE_FIELDS

    [SerializeField] private GameObject mainHolder;
    [SerializeField] private SkottiePlayerV2 skottiePlayer;

    #endregion SERIALIZE_FIELDS

    #region PRIVATE_FIELDS

    private SplashThePotBean splashThePotBean;
    private SplashThePotComponent splashThePotComponent;
    private NormalSplashThePotAnim normalSplashThePotAnim;
    private MegaSplashThePotAnim megaSplashThePotAnim;

    #endregion PRIVATE_FIELDS

    #region MONO_BEHAVIOUR_METHODS

    /// <summary>
    /// The parent component and both animation components are looked up once here; the player
    /// events stay subscribed for the object's lifetime and are removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        splashThePotComponent = GetComponentInParent<SplashThePotComponent>();
        normalSplashThePotAnim = GetComponent<NormalSplashThePotAnim>();
        megaSplashThePotAnim = GetComponent<MegaSplashThePotAnim>();

        skottiePlayer.OnAnimationInit += OnAnimationInit;
        skottiePlayer.OnAnimationFinished += OnAnimationFinished;
    }

    private void OnDestroy()
    {
        skottiePlayer.OnAnimationInit -= OnAnimationInit;
        skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
    }

    #endregion MONO_BEHAVIOUR_METHODS

    #region PRIVATE_METHODS

    void OnAnimationInit()
    {
        AppLevelEvents.OnTableCenterActivity?.Invoke();
        AppLevelEvents.OnSplashAnimStart?.Invoke();

        skottiePlayer.gameObject.SetActive(true);
        skottiePlayer.PlayAnimation(true);
        // A mega drop is treated like a mega splash. Both nullable flags count only when they are
        // explicitly true, so null selects the normal animation. The bean is passed by ref, so Run
        // can update the stored value.
        if (splashThePotBean.megaSplash == true || splashThePotBean.megaDrop == true)
        {
            megaSplashThePotAnim.Run(ref splashThePotBean);
            return;
        }

        normalSplashThePotAnim.Run(ref splashThePotBean);
    }

    void OnAnimationFinished(string arg0)
    {
        OnSplashThePotAnimEnd();
    }

    #endregion PRIVATE_METHODS

    #region PUBLIC_METHODS

    public void StartAnimation(SplashThePotBean splashThePotBean)
    {
        this.splashThePotBean = splashThePotBean;
        Setup();
    }

    private void Setup()
    {
        // A null flag is only logged; the table state then records it as not mega.
        if (splashThePotBean.megaSplash == null)
        {
            UnityLogger.Instance.Log("Class : " + GetType().Name + " megaSplash is null");
        }

        TableDataManager.IsMegaSplash = splashThePotBean.megaSplash ?? false;

        if (TableDataManager.IsMegaSplash)
        {
            // The table theme is reloaded only for a mega splash.
            ThemeComponent.LoadTableTheme();
        }

        // The festive choice only swaps folders; for example, a festive normal splash loads
        // "Lottie/SplashThePot/Festive/NormalSplash".
        bool isFestive = TableDataManager.UseFestiveSplashTheme();
        string megaSplashTarget = isFestive ? megaSplashLottiePathFestive : megaSplashLottiePath;
        string normalSplashTarget = isFestive ? normalSplashLottiePathFestive : normalSplashLottiePath;

        string splashPath = (splashThePotBean.megaSplash == true || splashThePotBean.megaDrop == true)
            ? megaSplashTarget : normalSplashTarget;

        ResourceLoader.LoadText(splashPath, delegate (TextAsset lottieText)
        {
            // The load can complete after this component is destroyed; Unity's overloaded null
            // check on this stops the callback from touching destroyed objects.
            if (lottieText == null || this == null)
            {
                return;
            }

            mainHolder.SetActive(true);

            skottiePlayer.SetLottieFile(lottieText);

            Scoped.Get<SoundComponent>().PlayAudioClip((splashThePotBean.megaSplash == true || splashThePotBean.megaDrop == true) ? SoundType.MegaSplashThePotSound : SoundType.NormalSplashThePotSound);

            skottiePlayer.LoadAnimation(lottieText.text);
        }, true);
    }

    private void OnSplashThePotAnimEnd()
    {
        AppLevelEvents.OnSplashAnimEnd?.Invoke();
        AppLevelEvents.OnSplashPotAmountUIAnimAction?.Invoke();
        splashThePotComponent.DestroyCurrentView();
    }

    #endregion PUBLIC_METHODS
}
