/*
 * Shows the POY leaderboard. FetchLeaderboard sends the request and subscribes to the static
 * UpdatePoyLeaderboardInfo event, and OnDataReceived runs when the payload arrives. That handler
 * rebuilds the user list, starts the recycled scroll view, fills the top-player card, the
 * unranked-player row and the end date, then hides the loader. A null or empty payload instead
 * shows an error notice and closes the screen through the inherited back handler. Both prize
 * tooltips share one message, which is built the first time either is hovered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DTT.Utils.Extensions;
using TMPro;
using UnityEngine;
using VGExtension;
using dynamicscroll;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using UnityEngine.UI;
using PoyLeaderboardUserInfo = _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels.PoyLeaderboardUserInfo;
using PoyUser = _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels.PoyUser;
using Random = System.Random;

public class SkillScoreLeaderBoard : BaseSkillScoreLeaderboardBase
{
    [Header("Prefabs & UI")]
    [SerializeField] private SkillScoreLeaderboardItem skillScoreLeaderboardItem;
    [SerializeField] private RectTransform dynamicScrollContent;
    [SerializeField] private SkillScoreLeaderboardItem noCurrentPlayerData;
    [SerializeField] private SkillScoreLeaderboardPlayerData firstPlayerData;
    [SerializeField] private DynamicScrollRect scrollRect;

    [Header("Date UI")]
    [SerializeField] private TMP_Text dateText;
    [SerializeField] private TMP_Text timeText;
    [SerializeField] private HorizontalLayoutGroup timeLayoutGroup;

    [Header("Prize Tooltip")]
    [SerializeField] private Transform prizeInfoTransform;
    [SerializeField] private Transform prizeBoardInfoTransform;

    private readonly List<PoyUser> _userList = new List<PoyUser>();
    private bool isDynamicScrollRectInitialized;
    private DynamicScroll<PoyUser, SkillScoreLeaderboardItem> dynamicScrollRect =
        new DynamicScroll<PoyUser, SkillScoreLeaderboardItem>();
    private PoyUser _firstUser;
    private PoyLeaderboardUserInfo _poyLeaderboardUserInfo;
    private string _prizeInfoMsg;

    /// <summary>
    /// Static, so every subscribed leaderboard instance gets each payload; each instance removes
    /// its handler in OnDestroy.
    /// </summary>
    public static System.Action<PoyLeaderboardUserInfo> UpdatePoyLeaderboardInfo;

    private const string NoDataMsg = "No Data Available Try Again Later.";

    protected override void FetchLeaderboard()
    {
        LobbyApiRequestManager.FetchPoyLeaderboards();
        UpdatePoyLeaderboardInfo += OnDataReceived;
    }

    private void OnDestroy()
    {
        UpdatePoyLeaderboardInfo -= OnDataReceived;
    }

    private void OnDataReceived(PoyLeaderboardUserInfo data)
    {
        _poyLeaderboardUserInfo = data;
        // Returning matters: Destroy is deferred to the end of the frame, so without it the steps
        // below would run on missing data.
        if (_poyLeaderboardUserInfo.IsNull() || _poyLeaderboardUserInfo.UserList.Count <= 0)
        {
            Scoped.Get<GenericNotificationComponent>().Show(NoDataMsg, GenericNotificationComponent.NotificationType.Error);
            OnClickBackBtn();
            return;
        }
        // SetUsersList must run first, because the scroll view and the first-player card read
        // _userList and _firstUser, which it fills.
        SetUsersList();
        InitializeDynamicScrollRect();
        SetFirstPlayerData();
        CheckYourDataAvailable();
        SetEndDate();
        ShowLoader(false);
    }
    /// <summary>
    /// Ranks are renumbered by position (idx + 1), not copied from the payload: the fourth entry
    /// becomes Rank 4 whatever rank the server sent. The current player is matched by Username.
    /// </summary>
    private void SetUsersList()
    {
        _userList.Clear();
        bool hasUser = false;
        int idx = 0;
        foreach (var user in _poyLeaderboardUserInfo.UserList)
        {
            var poyUser = new PoyUser
            {
                UserId = user.UserId,
                Rank = idx + 1,
                Username = user.Username,
                Points = user.Points,
                Location = user.Location,
                Prize = ParsePrize(user.Prize).Taxonomy()
            };
            // Missing image ids fall back to 1.
            poyUser.Img = user.Img ?? 1;
            poyUser.RankJump = user.RankJump;
            poyUser.ScoreJump = user.ScoreJump;

            if (user.Username == _poyLeaderboardUserInfo.CurrentUserData?.Username)
            {
                hasUser = true;
            }

            // The top entry goes to the separate card only when it is at index 0 with server rank
            // 1. If the first entry arrives with server rank 2, it stays in the list and shows as
            // Rank 1.
            if (user.Rank == 1 && idx == 0)
            {
                _firstUser = poyUser;
            }
            else
            {
                _userList.Add(poyUser);
            }

            idx++;
        }

        // The current player is appended at the end with the server's rank, and only when no entry
        // matched by username and the rank is positive. Rank 0 is handled by
        // CheckYourDataAvailable instead.
        if (!hasUser && _poyLeaderboardUserInfo.CurrentUserData != null && _poyLeaderboardUserInfo.CurrentUserData.Rank > 0)
        {
             var user = _poyLeaderboardUserInfo.CurrentUserData;
             var currentUser = new PoyUser
             {
                 UserId = user.UserId,
                 Rank = user.Rank,
                 Username = user.Username,
                 Points = user.Points,
                 Location = user.Location,
                 Prize = ParsePrize(user.Prize).Taxonomy()
             };
             currentUser.Img = user.Img ?? 1;
             currentUser.RankJump = user.RankJump;
             currentUser.ScoreJump = user.ScoreJump;
             _userList.Add(currentUser);
        }
    }

    /// <summary>
    /// Invariant culture with thousands separators, so "1,250.5" parses to 1250.5. A failed parse
    /// leaves value at 0, and the caller then formats 0 through Taxonomy.
    /// </summary>
    private static double ParsePrize(string prize)
    {
        double.TryParse(prize, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var value);
        return value;
    }

    /// <summary>
    /// The scroll object is re-shown on every payload, but the scroll itself is set up only once.
    /// The flag is set inside the coroutine, after a successful Initiate.
    /// </summary>
    private void InitializeDynamicScrollRect()
    {
        if (!scrollRect.gameObject.activeSelf) scrollRect.gameObject.SetActive(true);
        if (isDynamicScrollRectInitialized) return;
        StartCoroutine(InitializeScrollRoutine());
    }

    private void SetFirstPlayerData()
    {
        if (_firstUser != null)
        {
            firstPlayerData.SetData(_firstUser);
        }
    }

    /// <summary>
    /// Rank 0 marks an unranked player. Their row gets only name and location, and SetData shows
    /// the rank as "NA". If CurrentUserData is null the row is left as it was.
    /// </summary>
    private void CheckYourDataAvailable()
    {
        if(_poyLeaderboardUserInfo.CurrentUserData.IsNull()) return;
        if (_poyLeaderboardUserInfo.CurrentUserData.Rank == 0)
        {
            var data = new PoyUser();
            data.Rank = 0;
            data.Username = _poyLeaderboardUserInfo.CurrentUserData.Username;
            data.Location = _poyLeaderboardUserInfo.CurrentUserData.Location;
            noCurrentPlayerData.SetData(data);
            noCurrentPlayerData.gameObject.SetActive(true);
        }
        else
        {
            noCurrentPlayerData.gameObject.SetActive(false);
        }
    }

    private void SetEndDate()
    {
        try
        {
            // The end date must match "yyyy-MM-dd HH:mm:ss" exactly. The null provider means the
            // current culture, which also decides the month name and the AM/PM text. A null or
            // badly formatted date throws, is swallowed below, and leaves both texts unchanged.
            var dateTime = System.DateTime.ParseExact(_poyLeaderboardUserInfo.EndDate, "yyyy-MM-dd HH:mm:ss", null);
            dateText.text = dateTime.ToString("dd MMM yyyy");
            // The time is shown in lower case with no space, for example 5:30pm.
            timeText.text = dateTime.ToString("h:mmtt").ToLower();
            StartCoroutine(UpdateTimeLayout());
        }
        catch
        {
            // ignored
        }
    }
    
    /// <summary>
    /// Disabling the layout group until the end of the frame and then re-enabling it makes it lay
    /// out again around the new text widths.
    /// </summary>
    private IEnumerator UpdateTimeLayout()
    {
        timeLayoutGroup.enabled = false;
        yield return new WaitForEndOfFrame();
        timeLayoutGroup.enabled = true;
    }

    public void OnPointerEnterPrizeInfo()
    {
        // The message is built once per instance. Its year is taken at the first hover.
        _prizeInfoMsg ??= GetPoyLeaderboardPrizeSentence();
        Scoped.Get<GenericNotificationComponent>()?.OnShowToolTip?.Invoke(_prizeInfoMsg, prizeInfoTransform,ToolTipType.MIDDLE);
    }

    public void OnPointerExitPrizeInfo()
    {
        Scoped.Get<GenericNotificationComponent>()?.OnHideToolTip?.Invoke();
    }
    
    public void OnPointerEnterBoardPrizeInfo()
    {
        _prizeInfoMsg ??= GetPoyLeaderboardPrizeSentence();
        Scoped.Get<GenericNotificationComponent>()?.OnShowToolTip?.Invoke(_prizeInfoMsg, prizeBoardInfoTransform,ToolTipType.MIDDLE);
    }

    public void OnPointerExitBoardPrizeInfo()
    {
        Scoped.Get<GenericNotificationComponent>()?.OnHideToolTip?.Invoke();
    }

    /// <summary>
    /// If the list is empty, the routine logs and exits without setting the flag, so a later
    /// payload can try again.
    /// </summary>
    private IEnumerator InitializeScrollRoutine()
    {
        yield return null;
        if (_userList.Count == 0)
        {
            UnityLogger.Instance.LogWithFunctionName("POY leaderboard list empty, skipping scroll init", nameof(InitializeDynamicScrollRect), false);
            yield break;
        }
        dynamicScrollRect.spacing = 10; // spacing
        dynamicScrollRect.Initiate(scrollRect, _userList, 0, skillScoreLeaderboardItem.gameObject, true);
        dynamicScrollRect.ScrollRect.needElasticReturn = false;
        isDynamicScrollRectInitialized = true;
        
        // After Initiate has laid out the content, the content rect is re-anchored to the centre
        // of its parent.
        yield return new WaitForEndOfFrame();
        
        dynamicScrollContent.pivot = new Vector2(0.0f, 0.5f);
        dynamicScrollContent.anchorMax = dynamicScrollContent.anchorMin = new Vector2(0.5f, 0.5f);
        dynamicScrollContent.sizeDelta = new Vector2(376, 178);
        // With a left pivot, x = -188 (half of 376) centres the 376-wide rect horizontally. With a
        // middle pivot, y = -89 (half of 178) puts its top edge on the anchor.
        dynamicScrollContent.anchoredPosition = new Vector2(-188f, -89f);
    }

    public string GetPoyLeaderboardPrizeSentence()
    {
        // The year comes from the device's local clock.
        var currentYear = System.DateTime.Now.Year;
        return "Players who rank in the top 100 of POY\n" +
               "Leaderboard at the end of the calendar year\n" +
              $"(31st Dec {currentYear}) win cash prizes and\n" +
               "packages to some of the biggest global\n" +
               "poker tournaments.\n\n" +
               "*Terms & Conditions apply";
    }
    
    public void OnClickQuestionButton()
    {
        // Plays the tap sound, redirects to the POY destination and sends the window to the back,
        // without destroying this screen.
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
        LobbyRedirectionManager.RedirectOnPOY();
        WindowController.Instance.SendToBack();
    }
}
