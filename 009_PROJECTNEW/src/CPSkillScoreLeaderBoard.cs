/*
 * Shows a skill-score leaderboard: when the base class asks for a fetch it subscribes to a static
 * data event, then turns each received payload into a top-player header, a scrolling list of the
 * other entries and a row for the local player. OnDataReceived runs the steps in a fixed order:
 * rebuild the list, set up the scroll view, fill the header and self rows, then hide the loader. A
 * missing or empty payload shows an error notification and runs the back action instead. The
 * scroll view is initiated at most once per instance; later payloads rebuild _userList but never
 * call Initiate again.
 */
using System.Collections;
using System.Collections.Generic;
using dynamicscroll;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using _PROJECT_NEW.ElveFen.Utility.SkillScoreBoard;
using static VGExtension.Extension;
using static _PROJECT_NEW.Scripts.LobbyUtils.LobbyApiRequestManager;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;

public class CPSkillScoreLeaderBoard : BaseSkillScoreLeaderboardBase
{
    /// <summary>
    /// Rows for the scroll view; the first-place entry kept in _firstUser is left out of it.
    /// </summary>
    private readonly List<SkillScoreUserVO> _userList = new List<SkillScoreUserVO>();
    private DynamicScroll<SkillScoreUserVO, CPSkillScoreLeaderboardItem> dynamicScrollRect
        = new DynamicScroll<SkillScoreUserVO, CPSkillScoreLeaderboardItem>();

    [Header("Prefabs & UI")]
    [SerializeField] CPSkillScoreLeaderboardItem skillScoreLeaderboardItem;
    [SerializeField] RectTransform dynamicScrollContent;
    [SerializeField] private CPSkillScoreLeaderboardItem selfPlayerData;
    [SerializeField] private CPSkillScoreLeaderboardItem.CPSkillScoreLeaderboardUIReference topPlayerData;
    [SerializeField] private RectTransform topPlayerScore_groupLayout;
    [SerializeField] private DynamicScrollRect scrollRect;

    /// <summary>
    /// Set only after Initiate has run, so later payloads skip initialisation.
    /// </summary>
    private bool isDynamicScrollRectInitialized;
    /// <summary>
    /// Assigned only when the first entry has rank 1; otherwise it keeps whatever an earlier
    /// payload set.
    /// </summary>
    private SkillScoreUserVO _firstUser;
    private const string NoDataMsg = "No Data Available Try Again Later.";

    private SkillScoreDataVO skillScoreDataVO;
    /// <summary>
    /// Static, so every subscribed instance receives every raise; FetchLeaderboard subscribes and
    /// OnDestroy unsubscribes.
    /// </summary>
    public static System.Action<SkillScoreDataVO> OnUpdateSkillScoreBoard;

    protected override void FetchLeaderboard()
    {
        FetchSkillScoreBoards();
        OnUpdateSkillScoreBoard += OnDataReceived;
    }

    private void OnDestroy()
    {
        OnUpdateSkillScoreBoard -= OnDataReceived;
    }

    private void OnDataReceived(SkillScoreDataVO data)
    {
        skillScoreDataVO = data;

        // The null check short-circuits before Count is read, so both a null payload and an empty
        // leaderboard reach the error path.
        if (skillScoreDataVO.IsNull() || skillScoreDataVO.SkillScoreLeaderboard.Count <= 0)
        {
            Scoped.Get<GenericNotificationComponent>().Show(NoDataMsg, GenericNotificationComponent.NotificationType.Error);

            OnClickBackBtn();

            return;
        }

        // The list must be filled first, because the scroll coroutine reads _userList a frame
        // later.
        SetUsersList();

        InitializeDynamicScrollRect();

        SetFirstPlayerData();
        SetSelfPlayerData();
        ShowLoader(false);
    }

    private void SetUsersList()
    {
        if (skillScoreDataVO?.SkillScoreLeaderboard == null || skillScoreDataVO.SkillScoreLeaderboard.Count == 0)
            return;

        _userList.Clear();

        int i = 0;
        foreach (var userData in skillScoreDataVO.SkillScoreLeaderboard)
        {
            var newUser = new SkillScoreUserVO
            {
                UserId = userData.UserId,
                Username = userData.Username,
                State = userData.State,
                AvatarImg = userData.AvatarImg,
                Score = userData.Score,
                Rank = userData.Rank,
                RankJump = userData.RankJump,
                ScoreJump = userData.ScoreJump,
            };

            // Only the very first entry, and only if it has rank 1, becomes the header. For
            // example, ranks 1, 2, 3 put rank 1 in the header and 2 and 3 in the list. If the
            // first entry is rank 2, every entry goes to the list and no header is set.
            if (userData.Rank == 1 && i == 0)
            {
                _firstUser = newUser;
            }
            else
            {
                _userList.Add(newUser);
            }

            i++;
        }
    }

    private void InitializeDynamicScrollRect()
    {
        // The scroll object is reactivated on every payload, even when it is already initiated.
        if (!scrollRect.gameObject.activeSelf)
            scrollRect.gameObject.SetActive(true);

        if (isDynamicScrollRectInitialized)
            return;

        StartCoroutine(DelayedInitializeDynamicScrollRect());
    }

    private IEnumerator DelayedInitializeDynamicScrollRect()
    {
        yield return null;

        // A one-entry board whose entry went to the header leaves the list empty. The flag then
        // stays false, so a later payload can still initiate.
        if (_userList.Count == 0)
        {
            UnityLogger.Instance.LogWithFunctionName("Skill score list empty, skipping scroll init");
            yield break;
        }

        dynamicScrollRect.spacing = 10;
        dynamicScrollRect.Initiate(scrollRect, _userList, 0, skillScoreLeaderboardItem.gameObject);
        dynamicScrollRect.ScrollRect.needElasticReturn = false;
        isDynamicScrollRectInitialized = true;

        // After the frame ends the content rect is forced to fixed values. With the pivot at x 0
        // and a position of -172, half of the 344 width, its left edge sits at -172 and its right
        // edge at 172, centring it on the anchor.
        yield return new WaitForEndOfFrame();

        dynamicScrollContent.pivot = new Vector2(0f, 0.5f);
        dynamicScrollContent.anchorMin = dynamicScrollContent.anchorMax = new Vector2(0.5f, 0.5f);
        dynamicScrollContent.sizeDelta = new Vector2(344f, 240f);
        dynamicScrollContent.anchoredPosition = new Vector2(-172f, -151f);
    }

    void SetFirstPlayerData()
    {
        if (_firstUser != null)
        {
            topPlayerData.SetData(_firstUser, false);
            // The rebuild waits for the end of the frame so the header group resizes to the text
            // SetData just wrote.
            StartCoroutine(ForceUpdateTopPlayerLayout());
        }
    }

    IEnumerator ForceUpdateTopPlayerLayout()
    {
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(topPlayerScore_groupLayout);
    }

    private void SetSelfPlayerData()
    {
        // Without a self entry the self row keeps what it showed before.
        if (!skillScoreDataVO.SelfSkillScore.IsNull())
        {
            selfPlayerData.SetSelfPlayerData(skillScoreDataVO.SelfSkillScore);
        }
    }

    public void OnClickBG()
    {
        // Sound Fx
        Scoped.Get<SoundComponent>().PlayButtonTapSound();

        // Destroying the object runs OnDestroy, which removes the event handler.
        Destroy(this.gameObject);
    }
}
