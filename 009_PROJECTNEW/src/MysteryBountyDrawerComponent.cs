/*
 * Drives a slide-in side drawer for mystery bounty info. A presenter, built in Awake with this
 * component as both view and animator, decides when to toggle and which panel to show: pre-ITM
 * totals or a scrolling list of bounty levels. The list is set up lazily one frame after the first
 * ShowDistribution. Updates and winner calls are ignored until then, and the presenter is told
 * through OnScrollInitialized once setup finishes.
 */
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using CoroutineUtil;
using DG.Tweening;
using dynamicscroll;
using NorneVel.TourneyLobbyEvents.Model;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VGExtension;

public class MysteryBountyDrawerComponent : MonoBehaviour, IMysteryBountyDrawerView, IMysteryBountyDrawerAnimator
{
    /// <summary>
    /// Anchored X the drawer slides to when hidden, while 0 is its shown position.
    /// </summary>
    private const float HideXPosition = 360f;

    [SerializeField] private RectTransform _mainRect;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Button _preItmLearnMoreButton;
    [SerializeField] private Button _distributionLearnMoreButton;

    [SerializeField] private GameObject _preItmView;
    [SerializeField] private TextMeshProUGUI _totalBountyText;
    [SerializeField] private TextMeshProUGUI _approxTopBountyText;

    [SerializeField] private GameObject _distributionView;
    [SerializeField] private DynamicScrollRect _scrollRect;
    [SerializeField] private RectTransform _scrollContent;
    [SerializeField] private MysteryBountyDistributionRowView _rowPrefab;

    private MysteryBountyDrawerPresenter _presenter;
    private readonly DynamicScroll<MysteryBountyLevelData, MysteryBountyDistributionRowView> _scroll = new();

    /// <summary>
    /// The same list instance is handed to the scroll at setup and is later cleared and refilled,
    /// never replaced.
    /// </summary>
    private readonly List<MysteryBountyLevelData> _levels = new();
    private bool _scrollInitialized;

    /// <summary>
    /// Stays true during the hide fade, because the object is deactivated only when that fade
    /// completes.
    /// </summary>
    public bool IsVisible => gameObject.activeSelf;

    private void Awake()
    {
        _presenter = new MysteryBountyDrawerPresenter(this, this);
        AppLevelEvents.OnTableCenterActivity += Hide;
        _closeButton.onClick.AddListener(OnClickClose);
        _preItmLearnMoreButton.onClick.AddListener(OnClickLearnMore);
        _distributionLearnMoreButton.onClick.AddListener(OnClickLearnMore);
        // Starts hidden, but the table-centre subscription stays live while inactive and is
        // removed only in OnDestroy.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        _presenter?.Dispose();
        AppLevelEvents.OnTableCenterActivity -= Hide;
        _closeButton.onClick.RemoveListener(OnClickClose);
        _preItmLearnMoreButton.onClick.RemoveListener(OnClickLearnMore);
        _distributionLearnMoreButton.onClick.RemoveListener(OnClickLearnMore);
    }

    public void Toggle()
    {
        PlayButtonTapSound();
        _presenter.Toggle();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _canvasGroup.DOFade(1f, AnimConstants.DrawersInSpeed);
        _mainRect.DOAnchorPosX(0f, AnimConstants.DrawersInSpeed).SetEase(Ease.InOutSine);
        InputUtil.RaiseScrollGuard.UpdatePanelState(true);
    }

    public void Hide()
    {
        // Hide is also run by OnTableCenterActivity, so it can play even when the drawer is
        // already hidden.
        _canvasGroup.DOFade(0f, AnimConstants.DrawersOutSpeed).OnComplete(() => gameObject.SetActive(false));
        _mainRect.DOAnchorPosX(HideXPosition, AnimConstants.DrawersOutSpeed).SetEase(Ease.InOutSine);
        InputUtil.RaiseScrollGuard.UpdatePanelState(false);
    }

    public void ShowPreItm(double bountyPool, double approxTopBounty)
    {
        _preItmView.SetActive(true);
        _distributionView.SetActive(false);
        _totalBountyText.text = bountyPool.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL);
        _approxTopBountyText.text = approxTopBounty.Taxonomy(Utils.Conversions.CURRENCY.INTERNATIONAL);
    }

    public void ShowDistribution(List<MysteryBountyLevelData> levels)
    {
        _preItmView.SetActive(false);
        _distributionView.SetActive(true);
        _levels.Clear();
        _levels.AddRange(levels);

        // Only the first call before setup starts the coroutine. If setup bailed out on an empty
        // list, the flag is still false and a later call tries again.
        if (!_scrollInitialized)
        {
            CoroutineHandler.RunCoroutine(InitScroll());
        }
    }

    public void UpdateDistribution(List<MysteryBountyLevelData> levels, int changedLevelId)
    {
        if (!_scrollInitialized) return;
        _levels.Clear();
        _levels.AddRange(levels);

        // A negative id updates the data list without rebinding rows. Otherwise every active row
        // is rebound, which also clears its winner display.
        if (changedLevelId < 0) return;
        
        foreach (var row in _scroll.objectPool.GetAllWithState(true))
        {
            // Guards rows whose index is past the end of a now shorter list.
            if (row.CurrentIndex < _levels.Count)
            {
                row.UpdateScrollObject(_levels[row.CurrentIndex], row.CurrentIndex);
            }
        }
    }
    
    public void SetSpecialBountyWinners(int specialLevelIndex, List<TopBountyWinner> winners, long? topBountyGameId)
    {
        if (!_scrollInitialized || specialLevelIndex < 0) return;

        // Only rows currently active in the pool are searched. If the special level is scrolled
        // out of view, nothing is set.
        var row = _scroll.objectPool.GetAllWithState(true)
            .Find(r => r.CurrentIndex == specialLevelIndex);

        if (row == null) return;

        row.SetHandHistoryGameId(topBountyGameId);
        row.SetSpecialBountyWinners(winners);
    }

    private IEnumerator InitScroll()
    {
        // Waits a frame so layout exists. The next check catches the component being destroyed in
        // the meantime.
        yield return null;
        if (this == null)
        {
            UnityLogger.Instance.LogWithFunctionName("Mystery bounty drawer destroyed, skipping scroll init");
            yield break;
        }

        if (_levels.Count == 0)
        {
            UnityLogger.Instance.LogWithFunctionName("Mystery bounty levels empty, skipping scroll init");
            yield break;
        }

        _scroll.spacing = 10f;
        _scroll.Initiate(_scrollRect, _levels, 0, _rowPrefab.gameObject);
        _scrollRect.needElasticReturn = false;
        _scrollInitialized = true;

        // After the scroll has laid out, the content rect is forced to a fixed layout: pivot at
        // its top-left, anchors at top centre, width 271. An anchored X of -135.5, half of 271,
        // centres it horizontally.
        yield return new WaitForEndOfFrame();
        if (_scrollContent != null)
        {
            _scrollContent.pivot = new Vector2(0f, 1f);
            _scrollContent.anchorMin = _scrollContent.anchorMax = new Vector2(0.5f, 1f);
            _scrollContent.sizeDelta = new Vector2(271f, 319.59f);
            _scrollContent.anchoredPosition = new Vector2(-135.5f, 0f);
        }
        
        // Runs last, so the presenter can safely push winners once rows exist.
        _presenter.OnScrollInitialized();
    }

    private void OnClickClose()
    {
        PlayButtonTapSound();
        Hide();
    }

    private void OnClickLearnMore()
    {
        PlayButtonTapSound();
        LobbyRedirectionManager.RedirectOnMysteryBounty();
    }
    
    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
}
