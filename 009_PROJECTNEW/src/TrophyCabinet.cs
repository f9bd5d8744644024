/*
 * Lists a user's trophies in a horizontal strip and opens a popup for a clicked trophy. SetUserId
 * must come before GetTrophyData, which shows the loader and requests trophies for that id.
 * SetData takes the response, replaces the strip's items and reports through NoDataAvailable,
 * which sets the availability flag and raises TrophyDataCallback. The forward and back buttons
 * step the scroll and appear only for four or more trophies.
 */
using System;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using VGExtension;
using UnityEngine.UI;

public class TrophyCabinet : MonoBehaviour, ITrophyCabinet
{
    [SerializeField] private Transform content;
    [SerializeField] private Transform viewPort;
    [SerializeField] private TMPro.TMP_Text noTrophyText;
    [SerializeField] private TrophyItem trophyItem;
    [SerializeField] private Button forwardButton;

    [SerializeField] private Button backButton;

    [SerializeField] private ScrollRect scrollRect;
    [FormerlySerializedAs("loader")] [SerializeField] private LoaderManager loader;

    [SerializeField] private TrophyCabinetPopup cabinetPopup;
    private string _userId;

    private LobbyEventResponseModels.OpponentTrophiesResponse _opponentTrophies;
    private Action<LobbyEventResponseModels.PlayerTrophy,Sprite> _onTrophyCallback;
    private bool _isDataAvailable = false;
    /// <summary>
    /// Distance moved per button press, and the tween length in seconds.
    /// </summary>
    private float _scrollStep = 300f;
    private float _scrollDuration = 0.75f;

    /// <summary>
    /// Removing first keeps OnEnable followed by InstantiateTrophies from adding each listener
    /// twice.
    /// </summary>
    private void AddListeners()
    {
        RemoveListeners();
        forwardButton.onClick.AddListener(ScrollForward);
        backButton.onClick.AddListener(ScrollBackward);
        _onTrophyCallback += CreateTrophyPopup;
        OnScrollUpdate();
    }

    private void OnEnable()
    {
        // Each enable starts the strip at its left edge.
        scrollRect.horizontalNormalizedPosition = 0;
        AddListeners();
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    private void RemoveListeners()
    {
        _onTrophyCallback -= CreateTrophyPopup;
        forwardButton.onClick.RemoveListener(ScrollForward);
        backButton.onClick.RemoveListener(ScrollBackward);
    }

    private void CreateTrophyPopup(LobbyEventResponseModels.PlayerTrophy playerTrophy, Sprite sprite)
    {
        // Instantiated with no parent; the popup destroys itself when closed.
        var trophyPopup = Instantiate(cabinetPopup);
        trophyPopup.SetData(playerTrophy, sprite);
    }

    public void GetTrophyData()
    {
        // Cleared before the request, so IsDataAvailable reports false until SetData answers.
        _isDataAvailable = false;
        loader.IsShowLoader(true);
        LobbyApiRequestManager.GetOpponentTrophies(new _PROJECT_NEW.Scripts.LobbyUtils.Models.GetOpponentTrophies(_userId));
    }

    public bool IsDataAvailable()
    {
        return _isDataAvailable;
    }


    public Action TrophyDataCallback { get; set; }

    private void InstantiateTrophies()
    {
        // Runs first so that _onTrophyCallback contains CreateTrophyPopup before it is handed to
        // the items. Each item keeps the delegate value it receives here, so later RemoveListeners
        // calls do not reach it.
        AddListeners();
        loader.IsShowLoader(false);
        var dataCount = _opponentTrophies.PlayerTrophyList.Count;
        // An empty list reports no data and creates no items.
        if (dataCount <= 0)
        {
            NoDataAvailable();
            return;
        }

        for (var i = 0; i < dataCount; i++)
        {
            var trophy = Instantiate(trophyItem, content);
            trophy.SetData(_opponentTrophies.PlayerTrophyList[i], _onTrophyCallback);
        }

        NoDataAvailable(false);
    }

    private void ScrollForward()
    {
        // The current offset is the negated anchored X, clamped to 0 through content width minus
        // viewport width. With content 1200 and viewport 800, presses go 0, 300, then 400
        // (clamped); backward goes 400, 100, then 0.
        var scrollableWidth = scrollRect.content.rect.width - scrollRect.viewport.rect.width;
        var pos = Mathf.Clamp(-scrollRect.content.anchoredPosition.x + _scrollStep, 0, scrollableWidth);
        scrollRect.content.DOAnchorPosX(-pos, _scrollDuration).SetEase(Ease.OutCubic);
    }

    private void ScrollBackward()
    {
        var scrollableWidth = scrollRect.content.rect.width - scrollRect.viewport.rect.width;
        var pos = Mathf.Clamp(-scrollRect.content.anchoredPosition.x - _scrollStep, 0, scrollableWidth);
        scrollRect.content.DOAnchorPosX(-pos, _scrollDuration).SetEase(Ease.OutCubic);
    }

    public void OnScrollUpdate()
    {
        // With no response or fewer than four trophies, both buttons are hidden. Otherwise back
        // shows once the strip is scrolled past 1%, and forward shows until 99%.
        if (_opponentTrophies.IsNull() || _opponentTrophies.PlayerTrophyList.Count < 4)
        {
            backButton.gameObject.SetActive(false);
            forwardButton.gameObject.SetActive(false);
            return;
        }
        var scrollPosition = scrollRect.horizontalNormalizedPosition;
        backButton.gameObject.SetActive(scrollPosition > 0.01f);
        forwardButton.gameObject.SetActive(scrollPosition < 0.99f);
    }
    
    public void SetUserId(string userId)
    {
        _userId = userId;
    }

    public void SetData(LobbyEventResponseModels.OpponentTrophiesResponse data)
    {
        _opponentTrophies = data;
        // Old items are destroyed before new ones are made; a null response only hides the loader
        // and reports no data.
        if (!_opponentTrophies.IsNull())
        {
            ClearTrophy();
            InstantiateTrophies();
            return;
        }

        loader.IsShowLoader(false);
        NoDataAvailable();
    }

    private void NoDataAvailable(bool show = true)
    {
        _isDataAvailable = !show;
        TrophyDataCallback?.Invoke();
    }


    private void ClearTrophy()
    {
        // Destroy takes effect at the end of the frame, so the old children still exist while
        // InstantiateTrophies adds the new ones.
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }
    }
}
