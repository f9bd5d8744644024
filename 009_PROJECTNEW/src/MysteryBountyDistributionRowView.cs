/*
 * Shows one bounty level as a reusable row in a dynamic scroll list. SetData paints amount,
 * remaining count, artwork and dimming. It also clears the winner display and the stored game id,
 * so SetSpecialBountyWinners and SetHandHistoryGameId have to be called again after each rebind.
 * Both view-hand buttons lead to one click handler, which opens hand history only when a game id
 * has been set.
 */
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using dynamicscroll;
using NorneVel.TourneyLobbyEvents.Model;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VGExtension;

public class MysteryBountyDistributionRowView : DynamicScrollObject<MysteryBountyLevelData>
{
    [SerializeField] private TextMeshProUGUI _amountText;
    [SerializeField] private TextMeshProUGUI _countText;
    [SerializeField] private Image _background;
    [SerializeField] private Image _orbIcon;
    [SerializeField] private Sprite mb_BGGeneral;
    [SerializeField] private Sprite mb_BGSpecial;
    [SerializeField] private Sprite mb_BGMega;
    [SerializeField] private Sprite mb_ORBGeneral;
    [SerializeField] private Sprite mb_ORBSpecial;
    [SerializeField] private Material mb_TextMatGeneral;
    [SerializeField] private Material mb_TextMatSpecial;
    [SerializeField] private Color _normalColor = Color.white;
    [SerializeField] private Color _highlightColor = new Color(1f, 0.85f, 0.3f, 1f);

    [SerializeField] private GameObject _singleWinnerContainer;
    [SerializeField] private RawImage _winnerAvatarImage;
    [SerializeField] private TextMeshProUGUI _winnerNameText;
    [SerializeField] private Button _singleWinnerViewHand_Button;

    [SerializeField] private GameObject _multiWinnerContainer;
    [SerializeField] private TextMeshProUGUI _multiWinnerCountText;
    [SerializeField] private Button _multiWinnerViewHand_Button;
    
    /// <summary>
    /// Taken from the prefab's count colour in Awake, so each SetData can put back the original
    /// colour.
    /// </summary>
    private Color _countDefaultColor;
    /// <summary>
    /// Null means a view-hand click only logs and does not redirect.
    /// </summary>
    private long? _handHistoryGameId;

    private void Awake()
    {
        if (_countText != null)
        {
            _countDefaultColor = _countText.color;
        }
    }
    
    /// <summary>
    /// Listeners are added on enable and removed on disable. A row that is pooled and reactivated
    /// therefore never holds the handler twice.
    /// </summary>
    private void OnEnable()
    {
        _singleWinnerViewHand_Button.onClick.AddListener(OnHandHistoryBtnClick);
        _multiWinnerViewHand_Button.onClick.AddListener(OnHandHistoryBtnClick);
    }
    
    private void OnDisable()
    {
        _singleWinnerViewHand_Button.onClick.RemoveListener(OnHandHistoryBtnClick);
        _multiWinnerViewHand_Button.onClick.RemoveListener(OnHandHistoryBtnClick);
    }

    /// <summary>
    /// The scroll calls this when a row is bound to a list index. Because it runs SetData, any
    /// winner info shown on the row is wiped.
    /// </summary>
    public override void UpdateScrollObject(MysteryBountyLevelData item, int index)
    {
        base.UpdateScrollObject(item, index);
        SetData(item);
    }

    public void SetHandHistoryGameId(long? gameId)
    {
        _handHistoryGameId = gameId;
    }

    public void SetData(MysteryBountyLevelData level)
    {
        // Rows are reused for other levels, so a game id left over from an earlier level must not
        // survive the rebind.
        _handHistoryGameId = null;
        var badgeType = level.bountyType;
        var isSpecial = level.isSpecial == true;
        // A null remainingCount counts as zero, so the level is treated as exhausted and dimmed.
        var isExhausted = level.remainingCount.GetValueOrDefault() == 0;
        _amountText.text = level.amountPerBounty.GetValueOrDefault()
            .Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL);
        // For example, remainingCount 3 shows "x3" and null shows "x0".
        _countText.text = $"x{level.remainingCount.GetValueOrDefault()}";

        if (_countText != null)
        {
            _countText.color = _countDefaultColor;
        }

        // A non-empty bountyType decides the background: "MEGA" gives the mega art, "SPECIAL" the
        // special art, and any other string the general art. Only when bountyType is empty does
        // isSpecial choose. The orb below has no mega variant.
        if (!string.IsNullOrEmpty(badgeType))
        {
            if (_background != null)
            {
                _background.sprite = badgeType switch
                {
                    "MEGA" => mb_BGMega,
                    "SPECIAL" => mb_BGSpecial,
                    _ => mb_BGGeneral
                };
            }
        }
        else
        {
            if (_background != null)
            {
                _background.sprite = isSpecial ? mb_BGSpecial : mb_BGGeneral;
            }
        }

        if (_orbIcon != null)
        {
            _orbIcon.sprite = isSpecial ? mb_ORBSpecial : mb_ORBGeneral;
        }

        var textMaterial = isSpecial ? mb_TextMatSpecial : mb_TextMatGeneral;
        _amountText.fontSharedMaterial = textMaterial;
        _countText.fontSharedMaterial = textMaterial;

        // Exhausted levels drop to 0.6 alpha and others use full alpha. SetAlpha changes only the
        // alpha channel and keeps the colour's RGB.
        var dimAlpha = isExhausted ? 0.6f : 1f;
        SetAlpha(_orbIcon, dimAlpha);
        SetAlpha(_amountText, dimAlpha);
        SetAlpha(_countText, dimAlpha);

        _singleWinnerContainer?.SetActive(false);
        _multiWinnerContainer?.SetActive(false);
        _countText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Skips null graphics, so missing optional images are tolerated.
    /// </summary>
    private void SetAlpha(Graphic graphic, float alpha)
    {
        if (graphic == null) return;
        var c = graphic.color;
        c.a = alpha;
        graphic.color = c;
    }
    
    /// <summary>
    /// A null list counts as zero winners. One winner shows name and avatar, more than one shows a
    /// count label, and zero brings back the remaining-count text.
    /// </summary>
    public void SetSpecialBountyWinners(System.Collections.Generic.List<TopBountyWinner> winners)
    {
        var winnersCount = winners?.Count ?? 0;
        if (winnersCount == 1)
        {
            _countText.gameObject.SetActive(false);            
            _singleWinnerContainer.SetActive(true);
            _multiWinnerContainer.SetActive(false);
            _winnerNameText.text = winners[0].playerName;
            // The avatar arrives through a callback and is applied only when a sprite comes back.
            // Otherwise the previous texture stays. A missing avatarId is passed as 0.
            PlayerAvatarStore.GetAvatar(winners[0].avatarId.GetValueOrDefault(), (sprite) => 
            {
                if (sprite)
                {
                    _winnerAvatarImage.texture = sprite.texture;
                }
            });
        }
        else if (winnersCount > 1)
        {
            _countText.gameObject.SetActive(false);   
            _singleWinnerContainer.SetActive(false);
            _multiWinnerContainer.SetActive(true);
            // For example, three winners produce "3 " followed by the translated multi-winner
            // text.
            _multiWinnerCountText.text = $"{winnersCount} {SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.MysteryBounty_Drawer_MultiWinner)}";
        }
        else
        {
            _countText.gameObject.SetActive(true);   
            _singleWinnerContainer.SetActive(false);
            _multiWinnerContainer.SetActive(false);
        }
    }

    /// <summary>
    /// The background tweens to the highlight colour over 0.2 s and then to _normalColor over 0.4
    /// s, so it always ends on _normalColor whatever its earlier colour was.
    /// </summary>
    public void Highlight()
    {
        if (_background == null) return;

        _background.DOColor(_highlightColor, 0.2f)
            .OnComplete(() => _background.DOColor(_normalColor, 0.4f));
    }
    
    private void OnHandHistoryBtnClick()
    {
        // The tap sound plays even when no game id is set and nothing else happens.
        PlayButtonTapSound();
        if (!_handHistoryGameId.HasValue)
        {
            UnityLogger.Instance.Log("[MB] Hand History: topBountyGameId is null");
            return;
        }

        var handHistoryParams = TableDataManager.GetHandHistoryParams();
        // Reuses the table's hand-history parameters with only the hand id replaced by the stored
        // game id.
        handHistoryParams.HandId = _handHistoryGameId.Value;
        LobbyRedirectionManager.RedirectOnHandHistory(handHistoryParams);
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
}
