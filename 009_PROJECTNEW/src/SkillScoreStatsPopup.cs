/*
 * Stats card that shows either the player's own stats or a comparison; own stats are chosen when
 * SelectedUserId equals TableDataManager.UserId. SetupPopup must be called after instantiation. It
 * shows the loader and subscribes to the data source, and if the source already holds data it
 * applies it at once. Only the first non-null payload fills the card. Flip toggles front and back
 * and broadcasts the new side through OnCardStateChanged. The download button hides chosen
 * objects, takes a screenshot of a panel, then restores them.
 */
using System;
using VGExtension;
using UnityEngine;
using UnityEngine.Serialization;
using _PROJECT_NEW.Scripts.Composition;
using TMPro;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.SkillScoreStats;

public class SkillScoreStatsPopup : MonoBehaviour, ISkillScoreCard
{
    [SerializeField] private SkillScoreCompareStats skillScoreCompareStats;
    [SerializeField] private SkillScoreYourStats skillScoreYourStats;
    [FormerlySerializedAs("loaderScript")] [SerializeField] private LoaderManager loader;
    [SerializeField] private BaseSkillScoreLeaderboardBase skillScoreLeaderBoardPrefab;
    [SerializeField] private Canvas canvas;

    public Action<SkillScoreCardState> OnCardStateChanged { get; set; }

    public string SelectedUserId { get; set; }
    public SkillScoreCardType CardType { get; set; }

    [Header("ScreenShot Panel")]
    [SerializeField] private RectTransform screenShotPanel;
    [SerializeField] private GameObject[] hideObjectsScreenShot;
    /// <summary>
    /// Holds each hidden object's activeSelf from before the screenshot; null means nothing is
    /// waiting to be restored.
    /// </summary>
    private bool[] _hideObjectsWasActive = null;
    
    private ISkillScoreDataPojo _skillScoreDataInterface;
    private ISkillScoreDataLoaded _skillScoreDataLoaded;
    private SkillScoreCardState _skillScoreCardState;

    /// <summary>
    /// Set after the first non-null payload, so later callbacks only hide the loader.
    /// </summary>
    private bool _isDataSet;

    private void Awake()
    {
        SetCanvasCamera();
    }

    private void SetCanvasCamera()
    {
        if(canvas != null)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = GenericMonoSingleton<ScriptReferenceManager>.Instance.MainCamera;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in SetupPopup, so SetupPopup must have been called before this
        // object is destroyed.
        _skillScoreDataLoaded.SkillScoreDataLoadedCallback -= SetData;
    }


    private void ShowComparisonStatsPopup()
    {
        CardType = SkillScoreCardType.Compare;
        skillScoreCompareStats.gameObject.SetActive(true);
        skillScoreCompareStats.SetData(_skillScoreDataInterface, this);
    }

    private void ShowYourStatsPopup()
    {
        CardType = SkillScoreCardType.Your;
        skillScoreYourStats.gameObject.SetActive(true);
        skillScoreYourStats.SetData(_skillScoreDataInterface, this);
    }

    public void SetupPopup(ISkillScoreDataLoaded skillScoreDataInterface, string selectedUserId)
    {
        loader.IsShowLoader(true);
        SelectedUserId = selectedUserId;
        _skillScoreDataLoaded = skillScoreDataInterface;
        // Subscribing before checking existing data means the payload reaches SetData whether it
        // is already loaded or arrives later. The _isDataSet guard stops it from being applied
        // twice.
        _skillScoreDataLoaded.SkillScoreDataLoadedCallback += SetData;
        if (!_skillScoreDataLoaded.SkillScoreData.IsNull()) SetData(_skillScoreDataLoaded.SkillScoreData);
    }

    private void SetData(ISkillScoreDataPojo skillScoreDataPojo)
    {
        // The loader is hidden even when the payload is null or repeated, before the early return.
        loader.IsShowLoader(false);
        if (_isDataSet) return;
        _skillScoreDataInterface = skillScoreDataPojo;
        if (_skillScoreDataInterface != null)
        {
            if (SelectedUserId == TableDataManager.UserId)
                ShowYourStatsPopup();
            else
                ShowComparisonStatsPopup();
            _isDataSet = true;
        }
    }

    public void OnClickFlipButton()
    {
        PlayButtonTapSound();
        // Any state other than Front becomes Front, so the first click depends on the enum's
        // default value.
        _skillScoreCardState = _skillScoreCardState == SkillScoreCardState.Front
            ? SkillScoreCardState.Back
            : SkillScoreCardState.Front;
        OnCardStateChanged?.Invoke(_skillScoreCardState);
    }

    public void OnClickCloseButton()
    {
        PlayButtonTapSound();
        // Closing also tells HudStatsView to hide its dialog before destroying the card.
        TableScope.Require<HudStatsView>().ShowDialog(false);
        Destroy(gameObject);
    }

    public void OnClickDownloadImage()
    {
        // Objects are hidden before the capture and restored only in the completion callback, so
        // they stay out of the image.
        SetActiveScreenShotObjects(false);
        PlayButtonTapSound();
        ScreenShotTaker.TakePanelScreenshot(screenShotPanel, () =>
        {
            SetActiveScreenShotObjects(true);
        });
    }

    public void OnClickPoyLeaderboard()
    {
        PlayButtonTapSound();
        // Created without a parent; the leaderboard sets its own canvas camera and starts fetching
        // in its Awake.
        Instantiate(skillScoreLeaderBoardPrefab);
    }

    private void PlayButtonTapSound()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
    }
    
    /// <summary>
    /// false records each object's active state and hides it; true restores those states once and
    /// clears the record. true with no earlier record does nothing.
    /// </summary>
    private void SetActiveScreenShotObjects(bool active)
    {
        if (active)
        {
            if (_hideObjectsWasActive == null) return;
            for (int i = 0; i < hideObjectsScreenShot.Length; i++)
            {
                hideObjectsScreenShot[i].SetActive(_hideObjectsWasActive[i]);
            }

            _hideObjectsWasActive = null;
        }
        else
        {
            _hideObjectsWasActive = new bool[hideObjectsScreenShot.Length];
            for (int i = 0; i < hideObjectsScreenShot.Length; i++)
            {
                _hideObjectsWasActive[i] = hideObjectsScreenShot[i].activeSelf;
                hideObjectsScreenShot[i].SetActive(false);
            }
        }
    }
}
