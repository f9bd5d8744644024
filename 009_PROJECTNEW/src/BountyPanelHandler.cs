/*
 * Drives one seat's bounty badge: it shows the bounty amount and plays win or loss sequences when
 * the global bounty events name this seat's user. Setup binds the seat's PlayerComponent, plays a
 * one-time width grow-in and re-subscribes to AppLevelEvents. On a win, the gun Lottie runs first.
 * When it completes, the knockout sound and splash offload play and the panel shrinks. After the
 * splash, a "+amount" wallet text fades in and out, and the badge then shows the closing balance.
 * On a loss, the shot Lottie chains into the knockout Lottie and the panel shrinks.
 * ResetBountyPanel clears the one-shot flags so the handler can be reused.
 */
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Utils.Conversions;
using VGExtension;

public class BountyPanelHandler : MonoBehaviour
{
    // UI references
    [SerializeField] private GameObject bountyMessagePanel;
    [SerializeField] private RectTransform bountyMessagePanelRect;
    [SerializeField] private TMP_Text bountyText;

    [SerializeField] private TMP_Text amountAddedToWallet;

    private const float PanelAnimationDuration = 0.2f;
    private const float WalletTextAnimationDuration = 0.3f;

    [Header("Animation")] [SerializeField] private LottiePlayOnEnable gunAnimation;
    [SerializeField] private LottiePlayOnEnable knockOutAnimation;
    [SerializeField] private LottiePlayOnEnable shotAnimation;
    [SerializeField] private Toggle winner;

    /// <summary>
    /// Set true when the gun or shot sequence starts and cleared at the end of every
    /// ShowBountyTextPanel call. Setup reads it so it does not force the panel visible at full
    /// scale in the middle of a sequence.
    /// </summary>
    private bool _isBountyAnimationPlaying;

    // Data storage
    private PlayerComponent _playerComponent;
    private int _userId;
    /// <summary>
    /// Limits the bullet sound to once per win cycle. UpdateBountyBalance clears it after the
    /// wallet animation finishes, and ResetBountyPanel clears it too.
    /// </summary>
    private bool _winSoundPlayed;
    /// <summary>
    /// Stored by ShowWinner and only read later, after the animations complete, by
    /// UpdateWalletAmount and UpdateBountyBalance.
    /// </summary>
    private PlayerBountyInfoBean _playerBountyInfoBean;
    
    private bool _startAnimationShown;
    /// <summary>
    /// The last value given to UpdateBountyText. A non-animated show snaps the panel to full scale
    /// only when this is above zero.
    /// </summary>
    private float _bountyValue;

    private void ShowStartAnimation()
    {
        if (_startAnimationShown)
        {
            return;
        }
        _startAnimationShown = true;
        
        // Widens the panel from 0 to 70.24 over 0.4s, with the height held at 20. The flag above
        // stops it replaying on repeated Setup calls until ResetBountyPanel runs.
        bountyMessagePanelRect.DOSizeDelta(new Vector2(70.24f,20), .4f).From(new Vector2(0,20));
    }
    
    public void Setup(PlayerComponent playerComponent)
    {
        _playerComponent = playerComponent;

        _userId = playerComponent.userId;

        ShowStartAnimation();
        
        if (!_isBountyAnimationPlaying)
        {
            if (!bountyMessagePanel.activeSelf)
            {
                bountyMessagePanel.SetActive(true);
            }

            bountyMessagePanel.transform.localScale = Vector3.one;
        }

        // Removing before adding keeps one subscription per handler, however often Setup runs, so
        // one event cannot start the sequence twice.
        RemoveListener();
        AddListener();
    }

    public void ResetBountyPanel()
    {
        bountyText.text = "-";
        _startAnimationShown = false;
        _isBountyAnimationPlaying = false;
        _winSoundPlayed = false;

        if (gunAnimation != null)
        {
            // Unhooks the Lottie completion callbacks so a late completion cannot continue a
            // sequence from before the reset.
            gunAnimation.OnComplete -= ShowBountyCollectAnimation;
        }

        if (shotAnimation != null)
        {
            shotAnimation.OnComplete -= ShowKnockOutAnimation;
        }
    }

    private void AddListener()
    {
        AppLevelEvents.OnBountyWin += ShowWinner;
        AppLevelEvents.OnBountyLoss += ShowLoss;
    }

    private void RemoveListener()
    {
        AppLevelEvents.OnBountyWin -= ShowWinner;
        AppLevelEvents.OnBountyLoss -= ShowLoss;
    }

    /// <summary>
    /// The event is global; only the winner's own seat stores the payload and reacts.
    /// </summary>
    private void ShowWinner(PlayerBountyInfoBean playerBountyInfo)
    {
        if (_userId == playerBountyInfo.playerId)
        {
            _playerBountyInfoBean = playerBountyInfo;
            _playerComponent.DisableWinnerAmount();
            _playerComponent.HideCards();
            ShowGunAnimation();
        }
    }
    
    /// <summary>
    /// The loss event is also global, so only the eliminated player's seat hides its cards and
    /// plays the shot sequence.
    /// </summary>
    private void ShowLoss(EliminationDetails eliminationDetails)
    {
        if (_userId == eliminationDetails.elimPlayerId)
        {
            _playerComponent.HideCards();
            ShowShotAnimation();            
        }
    }

    /// <summary>
    /// A null bounty is treated as 0. The value is stored for ShowBountyTextPanel, formatted in
    /// short currency form and the panel is shown.
    /// </summary>
    public void UpdateBountyText(float? bounty, bool playAnim = true)
    {
        float bountyValue = bounty ?? 0;
        _bountyValue = bountyValue;
        bountyText.text = bountyValue.Taxonomy(CURRENCY.INTERNATIONAL_SHORT);
        ShowBountyTextPanel(true, playAnim);
    }

    /// <summary>
    /// When showing, the panel always activates. With animation it scales from 0 to 1 over 0.2s.
    /// Without animation it snaps to full scale only if _bountyValue &gt; 0, so a zero bounty keeps
    /// whatever scale it had. When hiding, it shrinks and deactivates on completion only if
    /// playAnim is true; otherwise nothing changes.
    /// </summary>
    private void ShowBountyTextPanel(bool show, bool playAnim = true)
    {
        if (show)
        {
            bountyMessagePanel.SetActive(true);

            if (playAnim)
            {
                bountyMessagePanel.transform.DOScale(Vector3.one, PanelAnimationDuration).From(Vector3.zero);
            }
            else if (_bountyValue > 0)
            {
                bountyMessagePanel.transform.DOScale(Vector3.one, 0f).From(Vector3.zero);
            }
        }
        else
        {
            if (playAnim)
            {
                bountyMessagePanel.transform.DOScale(Vector3.zero, PanelAnimationDuration).From(Vector3.one)
                    .OnComplete(() =>
                    {
                        bountyMessagePanel.SetActive(false);
                    });
            }
        }

        _isBountyAnimationPlaying = false;
    }

    private void ShowGunAnimation()
    {
        _isBountyAnimationPlaying = true;
        gunAnimation.gameObject.SetActive(true);

        // Removing before adding keeps exactly one ShowBountyCollectAnimation hook, even when
        // several wins arrive.
        gunAnimation.OnComplete -= ShowBountyCollectAnimation;
        gunAnimation.OnComplete += ShowBountyCollectAnimation;

        if (!_winSoundPlayed)
        {
            _winSoundPlayed = true;
            UnityLogger.Instance.Log($"BountyPanelHandler: ShowGunAnimation: [Is Mystery Bounty tournament: {TableDataManager.IsMysteryBountyTournament()}, Is Bounty Tournament: {TableDataManager.IsBountyTournament()}]");
            // The flag is set before this early return, so a mystery bounty win still uses up the
            // cycle's one sound.
            if (TableDataManager.IsMysteryBountyTournament())
            {
                //Mystery Bounty tournament will not have bullet sound
                return;
            }
                
            var soundComponent = Scoped.Get<SoundComponent>();
            soundComponent.PlayAudioClip(SoundType.AvatarBulletSound);
        }
    }

    private void ShowShotAnimation()
    {
        _isBountyAnimationPlaying = true;

        shotAnimation.gameObject.SetActive(true);
        // Hides any knockout Lottie left from an earlier loss before the shot plays, then chains
        // the knockout onto the shot's completion.
        knockOutAnimation.gameObject.SetActive(false);
        
        shotAnimation.OnComplete -= ShowKnockOutAnimation;
        shotAnimation.OnComplete += ShowKnockOutAnimation;
    }

    private void ShowKnockOutAnimation()
    {
        ShowBountyTextPanel(false);
        knockOutAnimation.gameObject.SetActive(true);
    }

    /// <summary>
    /// The second step of the win sequence. The wallet text waits for the offload splash to
    /// complete, while the badge shrinks away at the same time.
    /// </summary>
    private void ShowBountyCollectAnimation()
    {
        Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.KnockOutSound); 
        
        _playerComponent.SharedSplashAnimation.PlayOffloadAnimation( () => {UpdateWalletAmount();});
        
        ShowBountyTextPanel(false);
    }

    private void UpdateWalletAmount()
    {
        // If the stored bean or its bountyInWallet is null, the null-conditional chain yields null
        // and the text becomes just "+".
        amountAddedToWallet.SetText("+" + _playerBountyInfoBean?.bountyInWallet?.amountAdded.Taxonomy(CURRENCY.INTERNATIONAL));
        this.amountAddedToWallet.gameObject.SetActive(true);

        // Fades in over 0.3s, then out over 0.3s. Only after the fade-out does the badge refresh
        // to the closing balance and the wallet text hide, about 0.6s in total.
        this.amountAddedToWallet.DOFade(1,WalletTextAnimationDuration).From(0).OnComplete(() =>
        {
            this.amountAddedToWallet.DOFade(0, WalletTextAnimationDuration).From(1).OnComplete(() =>
                {
                    UpdateBountyBalance();
                    this.amountAddedToWallet.gameObject.SetActive(false);
                }
            );
        });
    }

    private void UpdateBountyBalance()
    {
        // A missing closing balance shows as 0. UpdateBountyText then scales the panel back in
        // from zero with animation.
        var bounty = (float)(_playerBountyInfoBean?.bountyOnHead?.closingBalance ?? 0);
        UpdateBountyText(bounty);
        _winSoundPlayed = false;
    }

    public bool IsBountyAnimationPlaying()
    {
        return _isBountyAnimationPlaying;
    }

    /// <summary>
    /// The bounty events are static, so without unsubscribing they would keep calling into this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        shotAnimation.OnComplete -= ShowKnockOutAnimation;
        gunAnimation.OnComplete -= ShowBountyCollectAnimation;
        RemoveListener();
    }
}
