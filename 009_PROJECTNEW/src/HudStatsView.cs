/*
 * Drives a per-player stats overlay at a poker table for whichever user id is held in
 * currentUserId. It shows game-stat percentages, showdown bars, a bad-beat run meter, notes with a
 * colour tag, tournament career and skill score, trophy and AIC panels. ShowDialog opens a session
 * by resetting the per-session fetch flags and requesting data. Responses come back through public
 * setters such as ReloadStatsFromResponse, SetStatsFromStatsObject, UpdateBadBeats and
 * SetSkillScoreDataPojo, and each of them keys its work on currentUserId. The four tab methods
 * keep _hudStatsType and the holders' visibility in step, and ToggleNotes reads that type. When a
 * separate HUD window replaces the in-client dialog, a set of ready flags waits for stats, notes
 * and, in tournaments, career data, then sends one open-window message built from the same state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.AllInClub;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Prefabs.UI_New.History_Multitable_CS.History_Multitable_Components;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.LobbyUtils.Params.Models;
using _PROJECT_NEW.Scripts.SpecialPlayerTag;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using CustomTitlebar;
using DG.Tweening;
using DTT.Utils.Extensions;
using GameUtilities;
using InputUtil;
using ElveFen.Overlays;
using NorneVel.TableEvents.Model;
using SyteNia;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;
using VGExtension;
using _PROJECT_NEW.Scripts.SkillScoreStats;

public class HudStatsView : SerializedMonoBehaviour, ISkillScoreDataLoaded, ICloseableOverlay
{
	[SerializeField] private UnityEngine.Sprite mobileSprite;
	[SerializeField] private UnityEngine.Sprite pcSprite;
	[SerializeField] private TextMeshProUGUI playerNameText;
	[SerializeField] private HorizontalLayoutGroup userNameHorizontalLayoutGroup;
	[SerializeField] private RawImage playerIconImage;
	
	[SerializeField] private Button deviceButton;
	[SerializeField] private Image deviceIconImage;
	[SerializeField] private Transform deviceToolTipContainer;
	
	/// <summary>
	/// Holds the raw device string, which is shown as the device tooltip text;
	/// SetPlayerCurrentDeviceText also derives the icon from it.
	/// </summary>
	private string _playerCurrentDeviceText;

	[SerializeField] private TMP_Text locationText;

	[SerializeField] private Transform playerBadgesHolder;
	
	[SerializeField] private GameObject isKycComplete;
	
	private bool _isKycComplete;

	/// <summary>
	/// True between ShowDialog(true) and ShowDialog(false), even when only the external HUD window
	/// is used; OnSpecialPlayerTagsUpdated refreshes tags only while it is set.
	/// </summary>
	public bool isEnabled;

	[SerializeField] private GameObject dialogHolder;

	[SerializeField] private GameObject gameStatsToggle;
	[SerializeField] private GameObject careerToggle;
	[SerializeField] private GameObject badBeatCounterToggle;
	[SerializeField] private GameObject gameStatsActiveState;
	[SerializeField] private GameObject careerActiveState;
	[SerializeField] private GameObject badBeatCounterActiveState;
	[SerializeField] private GameObject AIC_ActionMultiplierActiveState;
	[SerializeField] private GameObject gameStatsInactiveState;
	[SerializeField] private GameObject careerInactiveState;
	[SerializeField] private GameObject badBeatCounterInactiveState;
	[SerializeField] private GameObject AIC_ActionMultiplierInActiveState;
	[SerializeField] private GameObject BG;

	[SerializeField] private GameObject gameStatsHolder;
	[SerializeField] private TMP_Dropdown daysDropdown;
	[SerializeField] private StatPrefab_HudStatsView VPIP;
	[SerializeField] private StatPrefab_HudStatsView PFR;
	[SerializeField] private StatPrefab_HudStatsView Steal;
	[SerializeField] private StatPrefab_HudStatsView CheckRaise;
	[SerializeField] private StatPrefab_HudStatsView ThreeBet;
	[SerializeField] private StatPrefab_HudStatsView FoldToThreeBet;
	[SerializeField] private StatPrefab_HudStatsView Cbet;
	[SerializeField] private StatPrefab_HudStatsView FoldToCbet;
	[SerializeField] private StatPrefab_HudStatsView AllIn;
	[SerializeField] private StatPrefab_HudStatsView ATS;
	[SerializeField] private StatPrefab_HudStatsView Fold;
	[SerializeField] private StatPrefab_HudStatsView FTA;
	[SerializeField] private GameObject Row1;
	[SerializeField] private GameObject Separator1;
	[SerializeField] private GameObject Row2;
	[SerializeField] private GameObject Separator2;
	[SerializeField] private GameObject Row3;
	/// <summary>
	/// True only when the viewed player is not the local user. It controls whether notes show and
	/// whether TrySaveNotes sends anything, and BuildHudWindowParams reports its inverse as IsSelf.
	/// </summary>
	private bool _noteToggleAvailable;
	[SerializeField] private GameObject playerNotesGameObject;
	[SerializeField] private Transform playerStatsHolder;
	[SerializeField] private GameObject playerStatPrefab;
	[SerializeField] private ToggleGroup statsToggleGroup;
	[SerializeField] private RoundedLoaderUI WTSD_ProgressBar;
	[SerializeField] private TextMeshProUGUI WTSD_ProgressText;
	[SerializeField] private RoundedLoaderUI WSD_ProgressBar;
	[SerializeField] private TextMeshProUGUI WSD_ProgressText;
	[SerializeField] private VerticalLayoutGroup verticalLayoutGroup;
	
	[SerializeField] private GameObject bottomPartHolder;

	[SerializeField] private Image headsUpMultwayDefaultImageObj;
	[SerializeField] private Sprite headsUpSprite;
	[SerializeField] private Sprite multiwaySprite;
	
	[SerializeField] private GameObject badBeatCounterHolder;
	[SerializeField] private Image runMeterBadge;
	[SerializeField] private Sprite[] badgeTextures;
	[SerializeField] private TextMeshProUGUI showdownsText;
	[SerializeField] private TextMeshProUGUI givenText;
	[SerializeField] private TextMeshProUGUI receivedText;
	[SerializeField] private TMP_Dropdown runMeterDropdown;
	[SerializeField] private Scrollbar runMeter;
	[SerializeField] private TMP_Text runMeterInfoText;
	/// <summary>
	/// Used both as the default run-meter window and as the argument to the translated run-meter
	/// description in ShowBadBeatCounter.
	/// </summary>
	private const float
		runMeterTimerPeriod = 10; // Note that if this variable is changed then localization also change in code.

	// Get refs
	[SerializeField] private GameObject careerHolder;
	[SerializeField] private TextMeshProUGUI totalCashesText;
	[SerializeField] private TextMeshProUGUI tournamentsWonText;
	[SerializeField] private TextMeshProUGUI tournamentCashedText;
	[SerializeField] private TextMeshProUGUI tournamentsPlayedText;
	[SerializeField] private TextMeshProUGUI biggestScoreText;
	[SerializeField] private TextMeshProUGUI finalTableText;
	[SerializeField] private TMP_Text compareStatsText;

	[SerializeField] private GameObject AIC_ActionMultiplierHolder;
	[SerializeField] private GameObject AIC_ActionMultiplierHeader;
	[SerializeField] private AICActionMultiplier AIC_ActionMultiplierController;

	/// <summary>
	/// Applied as the input field's character limit in Start and again as the truncation length in
	/// TrySaveNotes.
	/// </summary>
	private const int
		maxPlayerNoteInputCharacters = 250; // Note that if this variable is changed then localization also change in code.
	[SerializeField] private TMP_InputField
		playerNoteInputField;

	[SerializeField] private TextMeshProUGUI inputPlayerNoteCharCountText;

	/// <summary>
	/// Each button's name doubles as its colour value, and its first child is the selected
	/// indicator; SetNotesColor and TurnOffColorToggles both index GetChild(0).
	/// </summary>
	[SerializeField] private GameObject[] colorButtons = new GameObject[8];

	[Header("Special Palyer TAG")]
	[SerializeField] private GameObject specialPlayerTagObj;
	[SerializeField] private GameObject livePlayerTagObj;
	[SerializeField] private float badgeWidth;
	[SerializeField] private GameObject moreStatsPanel;
	[SerializeField] private TMP_Dropdown tournamentDropdown;
	[SerializeField] private GameObject tournamentCareerPanel;
	[SerializeField] private CareerHistory topScoresPanel;
	[SerializeField] private CareerHistory recentScoresPanel;
	/// <summary>
	/// Id whose entry in the skill score dictionary every career setter reads; FetchSkillScore and
	/// ShowSkillScorePopup(string) set it before requesting data.
	/// </summary>
	private string _selectedUserId;
	
	[SerializeField] private SkillScoreStatsPopup skillScoreStatsPopup;
	private SkillScoreStatsPopup _skillScoreStatsPopupScript;
	
	[SerializeField] private GameObject skillScoreGameObject;
	[SerializeField] private TMP_Text skillScoreText;
	[SerializeField] private SkillScoreLeaderBoard skillScoreLeaderBoard;

	[Header("TOURNAMENT STATS")]
	[SerializeField] private TournamentStats tournamentStats;

	[SerializeField] private TMP_Text poyViewAndCompareTxt;

	[SerializeField] private GameObject trophyCabinetPanel;
	[SerializeField] private Button visitCabinetButton;
	[OdinSerialize] public ITrophyCabinet TrophyCabinet;

	[SerializeField] private AICHUDStats aichudStats;

	public Action<SkillScoreDataImplementation> SkillScoreDataLoadedCallback { get; set; }
	public SkillScoreDataImplementation SkillScoreData { get; set; }
	/// <summary>
	/// Zero means no player is selected, and several methods return early on zero. SetAvatarTexture
	/// and NotifyElectronHudAicExpiry drop data for any other id.
	/// </summary>
	private int currentUserId;

	private string currentColor;
	private string gameType;
	/// <summary>
	/// Set when the days dropdown triggers a refetch. It is cleared when stats arrive or when the
	/// dialog opens, so other code can tell a dropdown-driven reload apart.
	/// </summary>
	[NonSerialized] public bool isDaysDropdownChanged;
	
	/// <summary>
	/// Records the last tab switched on through a Toggle method; the click handlers use it to
	/// ignore repeat clicks, and ToggleNotes and EnableTrophyCabinetPanel branch on it.
	/// </summary>
	private HudStatsType _hudStatsType;

	/// <summary>
	/// Cached and reused by UpdateUserNameLayout so that each name change does not allocate a new
	/// yield instruction.
	/// </summary>
	private WaitForEndOfFrame _waitForEndOfFrame = new WaitForEndOfFrame();

	/// <summary>
	/// One row for SetGameStats; percentage is an integer and is rendered with a trailing percent
	/// sign.
	/// </summary>
	public struct GameStat
	{
		public string title;
		public int percentage;
		public string description;
	}
	
	private void Awake()
	{
		// The more-stats panel depends on the redirection config, so its visibility is set only
		// once the static config has loaded.
		AppStaticConfigDependentAction.ExecuteWhenLoaded(ToggleMoreStatsPanel);
		// Static event subscription, matched by the unsubscribe in OnDestroy so that a destroyed
		// view is not called back.
		SpecialPlayerTagManager.OnSpecialPlayerTagsUpdated += OnSpecialPlayerTagsUpdated;
	}

	private void OnSpecialPlayerTagsUpdated()
	{
		// Skips refreshing the tags while the HUD is closed or no player is selected.
		if (!isEnabled || currentUserId == 0) return;
		CheckPlayerForSpecialTags();
	}
	
	private void Start()
	{
		// Sets the limit before the listener is added so the counter and the limit agree from the
		// first edit; the direct call shows the count for any existing text.
		playerNoteInputField.characterLimit = maxPlayerNoteInputCharacters;
		playerNoteInputField.onValueChanged.AddListener(UpdateCharacterCount);
		UpdateCharacterCount(playerNoteInputField.text);
	}

	/// <summary>
	/// Picks the stat layout from the game type. "Ring" leaves the rows as they are, and "Zoom" and
	/// unknown types take the standard rows. "Tournament" adds the career tab without touching the
	/// rows.
	/// </summary>
	public void Initialize(string gameType)
	{
		this.gameType = gameType;
		switch (gameType)
		{
			case "Allinfold":
				SetAllInFold(true);
				break;

			case "Tournament":
				EnableTournamentHud(true);
				break;

			case "Ring":
				break;

			case "Zoom":
			default:
				SetAllInFold(false);
				break;
		}
	}


	private void UpdateCharacterCount(string input)
	{
		int currentCount = input.Length;
		inputPlayerNoteCharCountText.text = $"{currentCount}";
	}
	
	/// <summary>
	/// Shows the all-in-or-fold row (Row3) and hides the two standard rows and their separators
	/// when show is true, and the reverse when it is false.
	/// </summary>
	private void SetAllInFold(bool show)
	{
		Row1.SetActive(!show);
		Row2.SetActive(!show);
		Separator1.SetActive(!show);
		Separator2.SetActive(!show);
		Row3.SetActive(show);
	}

	private void SetToolTipDescriptions()
	{
		VPIP.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionVpip);
		PFR.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionPfr);
		Steal.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionSteal);
		CheckRaise.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionCheckRaise);
		ThreeBet.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionThreeBet);
		FoldToThreeBet.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionFoldToThreeBet);
		Cbet.SetDescriptionWithTranslation(AppStringKey.HudStatsConstant_InfoPanel_DescriptionCbet);
	}

	public void SetPlayerName(string playerName)
	{
		playerNameText.text = playerName;
		StartCoroutine(UpdateUserNameLayout());
	}

	/// <summary>
	/// Turns the layout group off for a frame and back on, then forces a rebuild, so the group is
	/// sized from the new text width rather than the old one.
	/// </summary>
	private IEnumerator UpdateUserNameLayout()
	{
		userNameHorizontalLayoutGroup.enabled = false;
		yield return _waitForEndOfFrame;
		userNameHorizontalLayoutGroup.enabled = true;
		LayoutRebuilder.ForceRebuildLayoutImmediate(userNameHorizontalLayoutGroup.GetRectTransform());
	}

	private void SetAvatar(string userName)
	{
		// If no seated player has that name, the null-conditional leaves the avatar texture null.
		playerIconImage.texture = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetPlayerByName(userName)?.GetAvatarTexture();
	}

	public void SetAvatarTexture(Texture texture, int userId)
	{
		// Avatar textures can arrive after another player has been opened; this drops any texture
		// that is not for the player currently shown.
		if(currentUserId != userId)
			return;
		
		playerIconImage.texture = texture;
	}

	public void SetPlayerCurrentDeviceText(string currentDevice)
	{
		_playerCurrentDeviceText = currentDevice;
		deviceIconImage.sprite = GetDeviceSprite(_playerCurrentDeviceText);
		// The icon is still assigned for an empty device, but the button that shows it is hidden.
		deviceButton.gameObject.SetActive(!string.IsNullOrEmpty(currentDevice));
	}
	
	public void OnPointerEnterDevice()
	{
		// The tooltip is shown only when a notification component is registered in scope;
		// otherwise hovering does nothing.
		GenericNotificationComponent notification = Scoped.Get<GenericNotificationComponent>();
		if (!notification.IsNull())
			notification.OnShowToolTip?.Invoke(_playerCurrentDeviceText, deviceToolTipContainer, ToolTipType.RIGHT);
	}
    
	public void OnPointerExitDevice()
	{
		GenericNotificationComponent notification = Scoped.Get<GenericNotificationComponent>();
		if (!notification.IsNull())
			notification.OnHideToolTip?.Invoke();
	}

	public void SetPlayerClubText(string clubName)
	{
		locationText.text = clubName;
		// Hides the label entirely when the club name is null or empty.
		locationText.gameObject.SetActive(!string.IsNullOrEmpty(clubName));
	}
	
	private void SetIsKYCComplete(bool isComplete)
	{
		isKycComplete.SetActive(false);
	}

	public void SetNotes(string notes)
	{
		// Skips the assignment when the text is unchanged, so any edit already in the field is
		// left alone.
		if (string.Equals(notes, playerNoteInputField.text))
			return;

		playerNoteInputField.text = notes;
	}

	public void SetNotesColor(string color)
	{
		try
		{
			// An empty colour clears currentColor but leaves the indicators as they were, so a
			// previously selected dot can stay visible.
			if(string.IsNullOrEmpty(color))
			{
				UnityLogger.Instance.Warn($"{nameof(SetNotesColor)}: color is null or empty.");
				currentColor = string.Empty;
				return;
			}
			currentColor = color;
			for (int i = 0; i < colorButtons.Length; i++)
			{
				// Matches colours case-insensitively by substring, so a colour of "red" lights
				// every button whose name contains it; TurnOffColorToggles instead uses exact
				// equality.
				bool state = colorButtons[i].name.Contains(color, StringComparison.OrdinalIgnoreCase);
				colorButtons[i].transform.GetChild(0).gameObject.SetActive(state);
			}
		}
		catch (Exception ex)
		{
			UnityLogger.Instance.Warn($"SetNotesColor Exception: {ex.Message}\n{ex.StackTrace}");
		}
	}

	public void SetPlayerBadges(List<int> playerBadges)
	{
		// Walks backwards because each immediate destroy shifts the indices of the later children.
		for (int i = playerBadgesHolder.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(playerBadgesHolder.GetChild(i).gameObject);
		}

		if (playerBadges == null)
			return;
		
		foreach (var badge in playerBadges)
		{
			GameObject imagePrefab = new GameObject();
			imagePrefab.AddComponent<RawImage>();

			// The badge is instantiated as a copy of the freshly built object inside the badges
			// holder, where the layout places it.
			GameObject image = Instantiate(imagePrefab, playerBadgesHolder);
			RawImage img = image.GetComponent<RawImage>();

			try
			{
				// If the sprite is not found, reading .texture throws. The catch logs the error,
				// and the badge keeps an empty image at full size.
				img.texture = Resources.Load<Sprite>(("Badges/{0}").Fmt(badge)).texture;
			}
			catch (Exception ex)
			{
				UnityLogger.Instance.Error(ex);
			}
			
			image.GetComponent<RectTransform>().sizeDelta = new Vector2(badgeWidth, badgeWidth);
		}
	}

	public void ShowGameStats()
	{
		// Switches the other tabs off first and game stats last, so _hudStatsType ends as GameStat
		// and ToggleNotes runs with that type.
		ToggleCareer(false);
		ToggleBadbeat(false);
		ToggleActionMultiplier(false);
		ToggleGameStats(true);
	}

	public void SetGameStats(List<GameStat> gameStats)
	{
		foreach (Transform child in playerStatsHolder)
		{
			// Destroy is deferred to the end of the frame, so iterating the transform while
			// destroying its children does not skip any.
			Destroy(child.gameObject);
		}

		foreach (var gameStat in gameStats)
		{
			GameObject newStat = Instantiate(playerStatPrefab, playerStatsHolder);
			StatPrefab_HudStatsView stat = newStat.GetComponent<StatPrefab_HudStatsView>();
			stat.title.text = gameStat.title;
			stat.percentage.text = "{0}%".Fmt(gameStat.percentage);
			TextInfoHolder_HudStatsView info = newStat.GetComponentInChildren<TextInfoHolder_HudStatsView>();
			info.descriptionText.text = gameStat.description;
			// Putting every description toggle in one group lets SetAllTogglesOff on tab changes
			// collapse any open description.
			info.descriptionToggle.group = statsToggleGroup;
		}
	}

	public void SetWTSD_ProgressBar(float progressbar)
	{
		WTSD_ProgressBar.SetProgress(progressbar, false);
	}

	public void SetWSD_ProgressBar(float progressbar)
	{
		WSD_ProgressBar.SetProgress(progressbar, false);
	}

	public void ShowBadBeatCounter()
	{
		ToggleBadbeat(true);
		ToggleGameStats(false);
		ToggleCareer(false);
		ToggleActionMultiplier(false);
		// Resets the dropdown to its first entry without raising OnShowdownDropdownChange, so the
		// view starts on the 10-showdown window that FetchBadBeatData requests.
		runMeterDropdown.SetValueWithoutNotify(0);
		runMeterInfoText.Translate(AppStringKey.GameStatsPrompt_BadBeatPopup_RunMeterDescription, default, false, runMeterTimerPeriod);
	}

	private void ToggleCareer(bool state)
	{
		// Only switching a tab on changes _hudStatsType; switching it off leaves the type as it
		// was.
		if (state) _hudStatsType = HudStatsType.CareerStat;
		
		careerHolder.SetActive(state);
		careerActiveState.SetActive(state);
		careerInactiveState.SetActive(!state);
		// Refreshes the trophy panel and the notes visibility, because the notes box hides behind
		// the trophy cabinet on the career tab.
		EnableTrophyCabinetPanel();
	}

	private void ToggleGameStats(bool state)
	{
		if (state) _hudStatsType = HudStatsType.GameStat;
		
		gameStatsHolder.SetActive(state);
		gameStatsActiveState.SetActive(state);
		gameStatsInactiveState.SetActive(!state);
		// The heads-up or multiway icon exists only on the game stats tab.
		EnabledHeadsUpMultiway(state);
		ToggleNotes();
	}

	private void ToggleBadbeat(bool state)
	{
		if (state) _hudStatsType = HudStatsType.BadBeatCounter;
		
		badBeatCounterHolder.SetActive(state);
		badBeatCounterActiveState.SetActive(state);
		badBeatCounterInactiveState.SetActive(!state);
		ToggleNotes();
	}
	
	private void EnabledHeadsUpMultiway(bool isEnable)
	{
		// The icon is shown only for cash games while the game stats tab is on. Exactly two
		// players selects the heads-up sprite and tooltip; any other count selects multiway.
		if (TableDataManager.IsCashGame() && isEnable)
		{
			headsUpMultwayDefaultImageObj.gameObject.SetActive(isEnable);
			if (TableDataManager.NumberOfPlayers == 2) {
				headsUpMultwayDefaultImageObj.sprite = headsUpSprite;
				headsUpMultwayDefaultImageObj.GetComponent<ToolTipListener>().SetLocalizedKey(AppStringKey.GameStatsPrompt_GameStatsPopup_HeadsUpToolTipMsg);
			}
			else {
				headsUpMultwayDefaultImageObj.sprite = multiwaySprite;
				headsUpMultwayDefaultImageObj.GetComponent<ToolTipListener>().SetLocalizedKey(AppStringKey.GameStatsPrompt_GameStatsPopup_NonHeadsUpToolTipMsg);
			}
		}
		else
			headsUpMultwayDefaultImageObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Maps the dropdown index to a showdown window: 0 is 10, 1 is 25 and 2 is 100, and any other
	/// index falls back to 10. It then refetches bad-beat data for the current player.
	/// </summary>
	public void OnShowdownDropdownChange(int evt)
	{
		PlayButtonTapSound();
		int timePeriod = 10;
		switch (evt)
		{
			case 0:
				timePeriod = 10;
				break;
			case 1:
				timePeriod = 25;
				break;
			case 2:
				timePeriod = 100;
				break;
			default:
				timePeriod = 10;
				break;
		}
		
		LobbyApiRequestManager.FetchBadBeatCounterDetails(new BadBeatCounterParams(currentUserId.ToString(), timePeriod));
		runMeterInfoText.SetText($"Reflects your run in the last {timePeriod} showdowns");
	}

	public void SetShowdownsText(int showdowns)
	{
		showdownsText.text = showdowns.ToString();
	}

	public void SetGivenText(int given)
	{
		givenText.text = given.ToString();
	}

	public void SetReceivedText(int received)
	{
		receivedText.text = received.ToString();
	}

	public void SetRunMeter(float value)
	{
		// Halves the score into the 0 to 1 range the scrollbar uses; for example, a score of 1.3
		// places the handle at 0.65.
		value = value / 2;  //setting in the range of 0 to 1
		runMeter.value = value;
	}
	
	/// <summary>
	/// Only switches holders and refreshes notes; it relies on the caller having already set
	/// _hudStatsType through ToggleCareer.
	/// </summary>
	public void ShowCareer()
	{
		gameStatsHolder.gameObject.SetActive(false);
		badBeatCounterHolder.gameObject.SetActive(false);
		careerHolder.gameObject.SetActive(true);

		ToggleNotes();
	}

	private void SetTotalCashesText(string totalCashes)
	{
		totalCashesText.text = totalCashes;
	}

	private void SetTournamentCashedText(string tournamentCashed)
	{
		// Non-numeric input leaves the previous text in place; numeric input is shown with
		// thousands separators, for example 12345 as 12,345.
		if (int.TryParse(tournamentCashed, out int count))
		{
			tournamentCashedText.text = StringUtility.AddCommasToNumber(count);
		}
	}

	private void SetTournamentsPlayedText(string tournamentsPlayed)
	{
		if (int.TryParse(tournamentsPlayed, out int count))
		{
			tournamentsPlayedText.text = StringUtility.AddCommasToNumber(count);
		}
	}

	private void SetTournamentsWonText(string tournamentsWon)
	{
		if (int.TryParse(tournamentsWon, out int count))
		{
			tournamentsWonText.text = StringUtility.AddCommasToNumber(count);
		}
	}

	private void SetBiggestScoreText(string biggestScore)
	{
		biggestScoreText.text = biggestScore;
	}

	private void SetFinalTableText(string finalTable)
	{
		if (int.TryParse(finalTable, out int count))
		{
			finalTableText.text = StringUtility.AddCommasToNumber(count);
		}
	}

	/// <summary>
	/// Inverse of GetDaysDropdownIndexFromTimePeriod: index 0 is 15 days, 1 is 30, 2 is 90 and 3 is
	/// 0, which is stored as the "all" period. A missing dropdown is treated as index 3, and
	/// unknown indices as 15.
	/// </summary>
	private int GetTimePeriodFromDaysDropdown()
	{
		int index = daysDropdown != null ? daysDropdown.value : 3;

		return index switch
		{
			0 => 15,
			1 => 30,
			2 => 90,
			3 => 0,
			_ => 15
		};
	}

	/// <summary>
	/// Any saved period other than 15, 30 or 90, including 0, selects the last option.
	/// </summary>
	private int GetDaysDropdownIndexFromTimePeriod(int timePeriod)
	{
		return timePeriod switch
		{
			15 => 0,
			30 => 1,
			90 => 2,
			_ => 3
		};
	}

	/// <summary>
	/// Saves the chosen period before refetching, so the request and later dialog openings both use
	/// it. An index above 3 leaves the period at 0.
	/// </summary>
	public void OnDaysDropdownChange(int evt)
	{
		PlayButtonTapSound();
		int timePeriod = 0;
		switch (evt)
		{
			case 0:
				timePeriod = 15;
				break;
			case 1:
				timePeriod = 30;
				break;
			case 2:
				timePeriod = 90;
				break;
			case 3:
				timePeriod = 0;
				break;
		}

		TableDataManager.SaveHudStatsTimePeriod(timePeriod);
		// The flags passed here differ from those used by ShowDialog; this call is made only on a
		// user-driven period change.
		TableDataManager.GetUserDataFromApi(new []{currentUserId.ToString()}, true, true);
		isDaysDropdownChanged = true;
	}
	
	public void OnMoreStatsClicked()
	{
		PlayButtonTapSound();
		LobbyRedirectionManager.RedirectToMoreStats();
		// Sends the table window behind the lobby after redirecting, so the more-stats page is
		// visible.
		WindowController.Instance.SendToBack();
	}

	private void ToggleMoreStatsPanel()
	{
		moreStatsPanel.SetActive(TableDataManager.GetRedirectionConfig().isMoreStatsRedirection);
	}

	public void OnClickPoYStat()
	{
		ShowSkillScorePopup();
	}

	public void ShowActionMultiplier()
	{
		ToggleGameStats(false);
		ToggleCareer(false);
		ToggleBadbeat(false);
		ToggleActionMultiplier(true);
	}

	public void ToggleActionMultiplier(bool state)
	{
		if (state) _hudStatsType = HudStatsType.AIC_ActionMultiplier;

		// These objects are null-checked because not every layout assigns them; any missing object
		// is simply skipped.
		if (AIC_ActionMultiplierHolder) {
			AIC_ActionMultiplierHolder.SetActive (state);
		}

		if (AIC_ActionMultiplierActiveState) {
			AIC_ActionMultiplierActiveState.SetActive (state);
		}
		if (AIC_ActionMultiplierInActiveState) {
			AIC_ActionMultiplierInActiveState.SetActive (!state);
		}
	}
	
	public void UpdateActionMultiplierData (ActionMultiplierResponse actionMultiplierResponseData) {
		AIC_ActionMultiplierController.UpdateData (actionMultiplierResponseData);
	}
	
	public void UpdatePlayerNotesColor(Button button)
	{
		PlayButtonTapSound();
		// The button's name is the colour value. It is sent to the server immediately, not when
		// the notes are saved.
		currentColor = button.name;
		SendNotesColorRequest();
		TurnOffColorToggles(button);
	}

	private void SendNotesColorRequest()
	{
		// Sends the stored note text with the new colour rather than the unsaved field contents,
		// so a colour change does not commit half-typed notes.
		var notesObj = TableDataManager.PlayerNotes.FirstOrDefault(x => x.UserId.Equals(currentUserId));
		var noteText = notesObj == null ? "" : notesObj.Message;
		LobbyApiRequestManager.UpdatePlayerNotes(new UpdatePlayerNotesParams(
			currentUserId.ToString(),
			TableDataManager.UserName,
			noteText,
			currentColor
		));
	}

	private void TurnOffColorToggles(Button button)
	{
		for (int i = 0; i < colorButtons.Length; i++)
		{
			colorButtons[i].transform.GetChild(0).gameObject.SetActive(colorButtons[i].name.Equals(button.name));
		}
	}

	public void ToggleNotes()
	{
		// On the career tab the notes box gives way to an active trophy cabinet. If notes are
		// unavailable there, the object's current state is left unchanged.
		if (_hudStatsType == HudStatsType.CareerStat)
		{
			if (_noteToggleAvailable)
				playerNotesGameObject.SetActive(!IsTrophyCabinetActive());
		}
		else
			playerNotesGameObject.SetActive(_noteToggleAvailable);
	}

	public void CloseOverlay()
	{
		ShowDialog(false);
	}

	public void ShowDialog(bool show, int userId = 0)
	{
		// When the new HUD window is enabled, the in-client dialog and background stay hidden, but
		// the session below still runs so that the window message can be built.
		var showInClientDialog = show && !TableDataManager.IsNewHudWindowEnabled();
		statsToggleGroup.SetAllTogglesOff(true);
		dialogHolder.SetActive(showInClientDialog);
		BG.SetActive(showInClientDialog);

		if (show)
		{
			// Resets the per-session fetch flags and arms the window gate before any data is
			// requested, so responses from this session mark readiness and callbacks from earlier
			// sessions no longer count.
			_trophyFetchedOnOpen = false;
			_skillScoreFetchedOnOpen = false;
			_actionStatsFetchedOnOpen = false;
			_electronHudPending = true;
			_electronHudStatsReady = false;
			_electronHudNotesReady = false;
			UnityLogger.Instance.Log($"[HUD-ELECTRON] ShowDialog userId={userId} pending set to true");
			_electronHudCareerData = null;
			ShowGameStats();
			// Shows the saved period without firing OnDaysDropdownChange, which would otherwise
			// trigger an extra refetch.
			daysDropdown.SetValueWithoutNotify(GetDaysDropdownIndexFromTimePeriod(
				TableDataManager.GetSavedHudStatsTimePeriod()));
			isDaysDropdownChanged = false;
			// With a user id of zero, no player is selected and no stats request is made; the
			// existing currentUserId is kept.
			if (userId != 0)
			{
				SetUserId(userId);
				TableDataManager.GetUserDataFromApi(new []{currentUserId.ToString()}, true, false);
			}
			SetHudStatsAICData();
			CheckPlayerForSpecialTags();
		}
		else
		{
			// dialog close, reset the dropdown if needed later. Also for timer, which will set new value to appState again
			daysDropdown.SetValueWithoutNotify(GetDaysDropdownIndexFromTimePeriod(
				TableDataManager.GetSavedHudStatsTimePeriod()));
			// Clearing the note field on close keeps one player's unsaved note from appearing on
			// the next player opened.
			playerNoteInputField.text = String.Empty;
		}
		
		isEnabled = show;
		
		RaiseScrollGuard.UpdatePanelState(showInClientDialog);
	}
	
	public void FetchBadBeatData()
	{
		// Hides the badge until UpdateBadBeats sets a new one, and always requests the 10-showdown
		// window.
		runMeterBadge.gameObject.SetActive(false);
		LobbyApiRequestManager.FetchBadBeatCounterDetails(new BadBeatCounterParams(currentUserId.ToString(), 10));
	}

	public void ExpandDialog(bool expand)
	{
		// When collapsed, only the game stats and bad-beat toggles stay visible; the career toggle
		// and bottom part are hidden.
		if (expand)
		{
			gameStatsToggle.SetActive(true);
			careerToggle.SetActive(true);
			badBeatCounterToggle.SetActive(true);
			bottomPartHolder.SetActive(true);
		}
		else
		{
			gameStatsToggle.SetActive(true);
			careerToggle.SetActive(false);
			badBeatCounterToggle.SetActive(true);
			bottomPartHolder.SetActive(false);
		}
	}

	public void OnGameStatsClick(Toggle toggle)
	{
		// A click on the tab that is already active is ignored, so it neither plays a sound nor
		// collapses the descriptions.
		if (_hudStatsType == HudStatsType.GameStat) return;
		
		PlayButtonTapSound();
		statsToggleGroup.SetAllTogglesOff(true);
		if (toggle.isOn)
			ShowGameStats();
	}

	public void OnCareerClick(Toggle toggle)
	{
		if (_hudStatsType == HudStatsType.CareerStat) return;
		
		PlayButtonTapSound();
		statsToggleGroup.SetAllTogglesOff(true);
		// Career switching runs whether or not the toggle is on, and ShowCareer then only
		// refreshes the holders when it is on.
		ToggleCareer(true);
		ToggleBadbeat(false);
		ToggleGameStats(false);
		ToggleActionMultiplier(false);
		if (toggle.isOn)
			ShowCareer();
	}

	public void OnBadBeatCounterClick(Toggle toggle)
	{
		if(_hudStatsType == HudStatsType.BadBeatCounter) return;
		
		PlayButtonTapSound();
		statsToggleGroup.SetAllTogglesOff(true);
		if (toggle.isOn)
			ShowBadBeatCounter();
	}

	public void OnActionMultiplierClick(Toggle toggle)
	{
		if (_hudStatsType == HudStatsType.AIC_ActionMultiplier) return;
		
		PlayButtonTapSound();
		statsToggleGroup.SetAllTogglesOff(true);
		if (toggle.isOn)
			ShowActionMultiplier();
	}
	
	public void OnSaveButtonClick()
	{
		PlayButtonTapSound();
		
		statsToggleGroup.SetAllTogglesOff (true);
		
		// Saves the notes before the dialog closes, because closing clears the input field.
		TrySaveNotes();
		
		ShowDialog (false);
	}

	private void TrySaveNotes()
	{
		if(_noteToggleAvailable == false) return;

		// Trims the note and cuts it to 250 characters. It then skips the request when the stored
		// note for this user already matches exactly, so an unchanged note is not sent again.
		var trimStr = playerNoteInputField.text.Trim();
		var formattedText = trimStr.Length > maxPlayerNoteInputCharacters
			? trimStr.Substring(0, maxPlayerNoteInputCharacters)
			: trimStr;

		if(TableDataManager.PlayerNotes.Any(x => x.UserId.Equals(currentUserId) && x.Message.Equals(formattedText)))
			return;
		
		UnityLogger.Instance.Log("<HudStatsView/TrySaveNotes> save the notes " + formattedText);
		
		// Looks up the seated player by id for the tracking event, which assumes the viewed user
		// is still in the game state.
		LobbyTrackEventManager.PlayerNotesClicked(new PlayerNotesClickedGAParams(TableEventHandler.GameState.GetPlayerByUserId(currentUserId).userName));
		
		LobbyApiRequestManager.UpdatePlayerNotes(new UpdatePlayerNotesParams(
			currentUserId.ToString(),
			TableDataManager.UserName,
			formattedText,
			currentColor));
	}

	public void OnNoColorButtonClick()
	{
		PlayButtonTapSound();
		statsToggleGroup.SetAllTogglesOff (true);
		LobbyTrackEventManager.PlayerColorTagDesktop();
	}

	public void PlayButtonTapSound()
	{
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
	}

	public void ReloadStatsFromResponse(HudStatsResponse statsResponse)
	{
		// A missing message, or no entry for the current user id, leaves every stat on screen
		// unchanged.
		if (statsResponse?.msg == null) return; 
		
		Type type;
		if (!statsResponse.msg.TryGetValue(currentUserId.ToString(), out type) || type == null) return;
		
		var gameIdNumber = TableDataManager.GetGameIdNumber();
		
		// Chooses the stats variant by game id: "1" Holdem, "2" PLO4, "17" PLO5, "18" Six Plus,
		// "20" PLO6 and "21" Super Holdem. Any other id falls back to Holdem.
		var userStats = gameIdNumber switch
		{
			"1" => type.Holdem,
			"2" => type.Plo4,
			"17" => type.Plo5,
			"18" => type.TexasSixPlus,
			"20" => type.Plo6,
			"21" => type.SuperHoldem,
			_ => type.Holdem
		};


		PlayerStatsObject stat = new PlayerStatsObject
		{
			allin = userStats.Allin,
			cbet = userStats.Cbet,
			checkRaise = userStats.CheckRaise,
			fold = userStats.Fold,
			foldTo3bet = userStats.FoldToThreeBet,
			foldToCbet = userStats.FoldToCbet,
			fta = userStats.Fta,
			threebet = userStats.ThreeBet,
			pfr = userStats.Pfr,
			steal = userStats.Steal,
			vpip = userStats.Vpip,
			wsd = userStats.Wsd,
			wtsd = userStats.Wtsd
		};
		
		UpdateWSD_WTSD(stat.wsd, stat.wtsd);
		SetGameStatsRatiosUI(stat);
		isDaysDropdownChanged = false;

		// This path marks only the stats as ready; notes readiness comes from SetStatsInternal, so
		// the window message waits for both.
		if (_electronHudPending)
		{
			_electronHudStatsReady = true;
			TrySendElectronHudEvent();
		}
	}
    
	private void UpdateWSD_WTSD(int objWsd, int objWtsd)
	{
		// WTSD is shown directly as a fraction, and the WSD bar is scaled by WTSD and truncated to
		// whole percent. For example, WTSD 30 and WSD 50 gives 0.3 and (int)(50*0.3)/100, which is
		// 0.15. A WTSD of 0 forces 0.
		float wstdProgress = objWtsd / 100f;
		float wsdProgress = objWtsd == 0
			? 0
			: ((int)(objWsd * (objWtsd / 100f))) / 100f;
		
		WSD_ProgressText.text = $"{objWsd}%";
		WTSD_ProgressText.text = $"{objWtsd}%";
		
		StartCoroutine(SetWsdWstdProgressBar(wstdProgress, wsdProgress));
	}

	private IEnumerator SetWsdWstdProgressBar(float wstdProgress, float wsdProgress)
	{
		// Waits one frame before setting the bars, presumably so that freshly activated bars have
		// laid out first.
		yield return null;
		SetWTSD_ProgressBar(wstdProgress);
		SetWSD_ProgressBar(wsdProgress);
	}

	public void SetStatsFromStatsObject(PlayerStatsObject activeStatsObject, bool resetDropdown = true)
	{
		// Ignored while the view object is inactive, so stats pushed to a hidden HUD are dropped
		// and must be reapplied through SetStatsFromActivePlayer.
		if (!this.gameObject.activeSelf) return;
		SetNotes(activeStatsObject.note);
		SetStatsInternal(activeStatsObject, resetDropdown);
	}

	private void SetStatsInternal(PlayerStatsObject activeStatsObject, bool resetDropdown)
	{
		if (!this.gameObject.activeSelf) return;
		
		// Removes the trophy and career callbacks before FetchSkillScore and
		// FetchTrophyCabinetData add them again, so each one fires once per update.
		ResetListeners();
		
		if (resetDropdown)
		{
			// when hudView is opened default value should be default time value
			daysDropdown.SetValueWithoutNotify(GetDaysDropdownIndexFromTimePeriod(
				TableDataManager.GetSavedHudStatsTimePeriod()));
			isDaysDropdownChanged = false;
		}

		SetUserId(activeStatsObject.userId);
		UserSeatBean player = TableEventHandler.GameState.GetPlayerByUserId(currentUserId);
		// If the player is no longer in the game state, nothing further is shown and the window
		// gate is not advanced.
		if (player == null || string.IsNullOrEmpty(player?.userName))
			return;
		
		SetPlayerName(player.userName);
		SetAvatar(player.userName);
		SetPlayerClubText(player.location);
		SetPlayerCurrentDeviceText(player.device);
		SetIsKYCComplete(false);
		_isKycComplete = player.isKycComplete;
		SetIsKYCComplete(_isKycComplete);
		SetGameStatsRatiosUI(activeStatsObject);

		// Compares usernames to decide whether this is the local user; notes are editable only for
		// other players.
		_noteToggleAvailable = !string.Equals(TableDataManager.UserName, player.userName);

		ToggleNotes();
		
		SetNotesColor(activeStatsObject.noteColor);

		// Marks both stats and notes ready, because this path sets both. In tournaments the send
		// still waits for career data.
		if (_electronHudPending)
		{
			_electronHudStatsReady = true;
			_electronHudNotesReady = true;
			TrySendElectronHudEvent();
		}

		UpdateWSD_WTSD(activeStatsObject.wsd, activeStatsObject.wtsd);
		runMeterBadge.gameObject.SetActive(false);

		// Tournament extras are refreshed on every stats update, but the skill score and trophy
		// fetches reach the server only once per session because of their flags.
		if (IsTourney())
		{
			tournamentStats.ResetData();
			FetchSkillScore();
			SetPoyButtonText();
			FetchTrophyCabinetData();

			if (resetDropdown)
			{
				ResetTournamentDropdown();
			}
		}
		
		SetHudStatsAICData();
	}

	private bool IsTourney()
	{
		return TableDataManager.IsTourney;
	}

	public void SetHudStatsAICData(){
		// Chooses the self or opponent AIC path by comparing the user id strings.
		if(string.Equals(currentUserId.ToString(), TableDataManager.UserId)){
			UnityLogger.Instance.Log ("SetHudStatsAICData for Self Player");
			SetHudStatsAICData_CurrentPlayer ();
		}else {
			UnityLogger.Instance.Log ("SetHudStatsAICData for Opponent Player");
			SetHudStatsAICData_OpponentPlayer ();
		}
	}

	public void SetHudStatsAICData_OpponentPlayer(){
		if (!TableDataManager.IsAICEnabled ()) {
			return;
		}
		var playerComp = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetPlayerByUserId(currentUserId);
		// Opponent AIC visuals change only when the player has an AIC component and the table
		// allows rake and power-up details; the power-up badge is never touched in practice or
		// freeroll games.
		if (playerComp != null && playerComp.aicPlayerComponent != null) {
			if (TableDataManager.IsRakeAllow () && TableDataManager.ShowPowerUpDetails()) {
				var opponentAIC = playerComp.aicPlayerComponent.playerAicMemberData;
				aichudStats.ToggleHudStatsMemberHeader (opponentAIC.aicActiveMember);
				aichudStats.TogglePlayerFrame (opponentAIC.aicActiveMember);
				if (!TableDataManager.IsPracticeGame () && !TableDataManager.IsFreeRollTourney ()) {
					aichudStats.TogglePowerUpActive (opponentAIC.isPowerActive && TableDataManager.IsEnabledPowerActive ());
				}
				// Opponents never show the action multiplier header.
				AIC_ActionMultiplierHeader.SetActive (false);
			}
		}
		// Tournament stats visibility follows the tourney flag, but it is only reached when AIC is
		// enabled.
		tournamentStats.gameObject.SetActive (TableDataManager.IsTourney);
	}

	public void SetHudStatsAICData_CurrentPlayer(){
		if (!TableDataManager.IsAICEnabled ()) {
			return;
		}
		var aicMemberData = TableDataManager.AicMemberData;
		bool isCurrentUser = TableEventHandler.GameState.CurrentPlayerSeated && string.Equals(currentUserId.ToString(), TableDataManager.UserId);
		if (isCurrentUser && TableDataManager.IsRakeAllow () && TableDataManager.ShowPowerUpDetails () && aicMemberData != null) {
			aichudStats.ToggleHudStatsMemberHeader (aicMemberData.aicActiveMember);
			aichudStats.TogglePlayerFrame (aicMemberData.aicActiveMember);
			if (!TableDataManager.IsPracticeGame () && !TableDataManager.IsFreeRollTourney ()) {
				aichudStats.TogglePowerUpActive (aicMemberData.isPowerActive && TableDataManager.IsEnabledPowerActive ());
			}
			bool showActionMultiplierHeader = false;
			// The action multiplier header shows only for a member or an active power-up, outside
			// all-in-or-fold and fixed bomb pot tables, on short-deck or cash tables that do not
			// hide three-bets.
			if ((aicMemberData.aicActiveMember || aicMemberData.isPowerActive)
			    && !TableDataManager.IsAllInFold() && (TableDataManager.IsShortDeck() || TableDataManager.IsCashGame())
			    && !TableDataManager.IsFixedBombPotTable()
			    && !TableDataManager.ShouldHideThreeBetOnTable()) {
				showActionMultiplierHeader = true;
				AIC_ActionMultiplierHeader.SetActive(true);
				
				// Fetch action stats only once per hud session — data doesn't change within a session
				if (!_actionStatsFetchedOnOpen)
				{
					_actionStatsFetchedOnOpen = true;
					AIC_ActionMultiplierController.FetchActionStatsDetails();
				}
			}
			// Hides the header for every case that failed the check above, so an earlier state
			// cannot linger.
			if (!showActionMultiplierHeader) {
				AIC_ActionMultiplierHeader.SetActive (false);
			}
		}
		tournamentStats.gameObject.SetActive (TableDataManager.IsTourney);
	}

	private void SetUserId(int statsUserId)
	{
		currentUserId = statsUserId;
	}
	
	public int GetSelectHudStatsUserId()
	{
		return currentUserId;
	}

	private void SetGameStatsRatiosUI(PlayerStatsObject stats)
	{
		// All-in-or-fold tables fill four stats, with ATS taking the steal value; every other game
		// type fills the eight standard stats.
		switch (gameType)
		{
			case "Allinfold":
				AllIn.SetPercentage(stats.allin);
				ATS.SetPercentage(stats.steal);
				Fold.SetPercentage(stats.fold);
				FTA.SetPercentage(stats.fta);
				break;
			
			default:
				VPIP.SetPercentage(stats.vpip);
				PFR.SetPercentage(stats.pfr);
				Steal.SetPercentage(stats.steal);
				CheckRaise.SetPercentage(stats.checkRaise);
				ThreeBet.SetPercentage(stats.threebet);
				FoldToThreeBet.SetPercentage(stats.foldTo3bet);
				Cbet.SetPercentage(stats.cbet);
				FoldToCbet.SetPercentage(stats.foldToCbet);
				break;
		}
		
	}

	public void UpdateBadBeats(BadBeatResponse response)
	{
		SetShowdownsText(response.showDownHands);
		SetGivenText(response.totalBadBeatsGiven);
		SetReceivedText(response.totalBadBeatsReceived);
		SetRunMeter((float)response.runMeterScore);
		SetBadgeForRunMeter(response.runMeterScore);
	}

	private void SetBadgeForRunMeter(double runMeterScore)
	{
		// Buckets the score in steps of 0.5 and clamps it to 0 to 4. For example, 1.3 gives 2.6,
		// which rounds to index 3. Math.Round rounds halves to even, so 1.25 gives 2.5, which
		// rounds to index 2.
		int index = (int)Math.Round(runMeterScore / 0.5);
		index = Math.Max(0, Math.Min(4, index));

		// With too few sprites the previous sprite stays, but the badge is still shown and faded
		// in.
		if (badgeTextures != null && badgeTextures.Length > index)
		{
			runMeterBadge.sprite = badgeTextures[index];
		}

		runMeterBadge.gameObject.SetActive(true);
		runMeterBadge.DOFade(1f, 0.2f).From(0, true);
		// Reruns the name layout because the badge sits in the same row as the name.
		StartCoroutine(UpdateUserNameLayout());
	}
	
	public void SetStatsFromActivePlayer(bool resetDropdown = true)
	{
		// Requires the view to be active in the hierarchy and a player to be selected. A stats
		// object with user id 0 means none are held for that player.
		if (!this.gameObject.activeInHierarchy || currentUserId == 0) return;
		
		PlayerStatsObject statsObject = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent
			.GetPlayerStatsObject(currentUserId);
		if (statsObject.userId == 0) return;
		SetStatsInternal(statsObject, resetDropdown);
	}

	private Sprite GetDeviceSprite(string deviceName)
	{
		Sprite iconSprite = null;
		// Only "Mobile", compared case-insensitively, gets the mobile icon; anything else,
		// including null, gets the PC icon.
		if (string.Equals(deviceName, "Mobile", StringComparison.OrdinalIgnoreCase))
			iconSprite = mobileSprite;
		else
			iconSprite = pcSprite;
		return iconSprite;
	}

	private void EnableTournamentHud(bool enable)
	{
		tournamentStats.gameObject.SetActive(enable);
		careerToggle.gameObject.SetActive(enable);
		
		topScoresPanel.SetListeners();
		recentScoresPanel.SetListeners();
		
		// Dropdown index 0 shows career totals, 1 shows top scores and 2 shows recent scores. Each
		// call to this method adds another listener.
		tournamentDropdown.onValueChanged.AddListener(index =>
		{
			PlayButtonTapSound();
			tournamentCareerPanel.SetActive(index == 0);
			topScoresPanel.gameObject.SetActive(index == 1);
			recentScoresPanel.gameObject.SetActive(index == 2);
		});
	}

	private void ResetTournamentDropdown()
	{
		// Setting value notifies listeners when it changes, so the panels switch back to career
		// totals and the tap sound plays.
		tournamentDropdown.value = 0;
		tournamentDropdown.RefreshShownValue();
	}

	public void SetSkillScoreDataPojo(SkillScoreDataPojo.Root data)
	{
		// Merges new entries into the cache without overwriting existing keys. For example, with a
		// cached entry for A and incoming A and B, the old A is kept and B is added.
		if (!SkillScoreData.IsNull())
		{
			foreach (var item in data)
			{
				if (!SkillScoreData.SkillScoreDataPojo.ContainsKey(item.Key))
				{
					SkillScoreData.SkillScoreDataPojo.Add(item.Key, item.Value);
				}
			}
		}
		
		if (SkillScoreData.IsNull())
		{
			SkillScoreData = new SkillScoreDataImplementation
			{
				SkillScoreDataPojo = data
			};
		}
		
		// Listeners such as SetCareerData and the one-shot popup callback run only at tournament
		// tables.
		if (IsTourney())
			SkillScoreDataLoadedCallback?.Invoke(SkillScoreData);
	}

	public void RemoveSkillScoreDataPojo(int userId)
	{
		// Drops a player's cached skill score so that the next merge can add fresh data for them.
		if(SkillScoreData.IsNull()) return;
		
		if (SkillScoreData.SkillScoreDataPojo.ContainsKey(userId.ToString()))
		{
			SkillScoreData.SkillScoreDataPojo.Remove(userId.ToString());
		}
	}

	private void SetPoyButtonText()
	{
		if (!poyViewAndCompareTxt.IsNull())
		{
			// The local user sees the view-and-compare label; anyone else sees the compare label.
			var text = TableDataManager.UserId == currentUserId.ToString()
				? AppStringKey.GameStatsPrompt_CareerPopup_View_Compare
				: AppStringKey.SkillScore_CampareSkillScore;
			poyViewAndCompareTxt.Translate(text);
		}
	}

	/// <summary>
	/// Per-session guards cleared by ShowDialog(true), so that each fetch reaches the server at
	/// most once while the HUD stays open.
	/// </summary>
	private bool _skillScoreFetchedOnOpen;
	private bool _trophyFetchedOnOpen;
	private bool _actionStatsFetchedOnOpen;

	// Electron HUD: completion gate — fire once stats + notes callbacks are done
	private bool _electronHudPending;
	private bool _electronHudStatsReady;
	private bool _electronHudNotesReady;
	private SkillScoreDataPojo.PlayerData _electronHudCareerData;

	// AIC identity/expiry tracking for Electron push-delta updates
	private SkillScoreDataPojo.PlayerData _aicPlayerData;
	/// <summary>
	/// Remembers which user the window message was built for, so later AIC expiry updates go only
	/// for that user.
	/// </summary>
	private int _openHudAicUserId;

	private void FetchSkillScore()
	{
		// Removing the handler before adding it keeps exactly one subscription however often this
		// runs.
		SkillScoreDataLoadedCallback -= SetCareerData;
		SkillScoreDataLoadedCallback += SetCareerData;

		if (_skillScoreFetchedOnOpen)
		{
			// Data already fetched for this open session; re-render immediately with cached data
			if (!SkillScoreData.IsNull())
				SetCareerData(SkillScoreData);
		}
		else
		{
			_skillScoreFetchedOnOpen = true;
			// Clears the cache so that SetSkillScoreDataPojo starts a new implementation from this
			// response.
			SkillScoreData = null;
			string[] userId;
			if (TableDataManager.UserId == currentUserId.ToString())
			{
				_selectedUserId = TableDataManager.UserId;
				userId = new[] { currentUserId.ToString() };
			}
			else
			{
				_selectedUserId = currentUserId.ToString();
				// For another player, the local user is requested too, presumably so the popup can
				// compare the two scores.
				userId = new[] { currentUserId.ToString(), TableDataManager.UserId };
			}
			LobbyApiRequestManager.FetchSkillScore(new SkillScoreApiParams(userId, TableDataManager.IsTourney, false));
		}
	}

	public void ShowSkillScorePopup(string userId)
	{
		string[] users;
		if (TableDataManager.UserId == userId)
		{
			_selectedUserId = TableDataManager.UserId;
			users = new[] { _selectedUserId.ToString() };
		}
		else
		{
			_selectedUserId = userId;
			users = new[] { userId, TableDataManager.UserId };
		}

		SkillScoreDataLoadedCallback -= ShowSkillScorePopupCallback;
		SkillScoreDataLoadedCallback += ShowSkillScorePopupCallback;
		LobbyApiRequestManager.FetchSkillScore(new SkillScoreApiParams(users, TableDataManager.IsTourney, false));
	}

	private void ShowSkillScorePopupCallback(ISkillScoreDataPojo dataPojo)
	{
		// Unsubscribes on the first invocation, so the popup opens at most once per request and
		// only if the response holds the selected user.
		SkillScoreDataLoadedCallback -= ShowSkillScorePopupCallback;
		if (!dataPojo.IsNull ()) {
			if (dataPojo.SkillScoreDataPojo.ContainsKey (GetSelectedUserId ())) {
				ShowSkillScorePopup ();
			}
		}
	}

	private string GetSelectedUserId()
	{
		return _selectedUserId;
	}
	
	private void ShowSkillScorePopup()
	{
		// Destroys any earlier popup so only one instance exists at a time.
		if(!_skillScoreStatsPopupScript.IsNull())
			Destroy(_skillScoreStatsPopupScript.gameObject);
		
		_skillScoreStatsPopupScript = Instantiate(skillScoreStatsPopup);
		_skillScoreStatsPopupScript.SetupPopup(this, _selectedUserId);
	}

	private void SetCareerData(ISkillScoreDataPojo dataPojo)
	{
		if (!dataPojo.IsNull ()) {
			// Every career setter indexes by the selected id, so this check keeps them from
			// throwing on responses for other players.
			if (dataPojo.SkillScoreDataPojo.ContainsKey (GetSelectedUserId ())) {
				SetTournamentData (dataPojo);
				SetSkillScore (dataPojo);
				SetTournamentHudStat (dataPojo);
				OnReceivedTopScoreData (dataPojo);
				OnReceivedRecentScoreData (dataPojo);

				// Electron HUD: capture career data and try to fire
				if (_electronHudPending) {
					// Captures the selected player's career entry, which the window message needs
					// before it can be sent in a tournament.
					_electronHudCareerData = dataPojo.SkillScoreDataPojo[GetSelectedUserId()];
					TrySendElectronHudEvent();
				}
			}
		}
	}

	/// <summary>
	/// On ElveFen builds the skill score badge is always hidden. Otherwise it shows only for a
	/// score above zero.
	/// </summary>
	private void SetSkillScore(ISkillScoreDataPojo dataPojo)
	{
		if (VGExtension.Extension.IsElveFen())
		{
			skillScoreGameObject.SetActive(false);
			return;
		}

		if (dataPojo.SkillScoreDataPojo[GetSelectedUserId()].SkillScore > 0)
		{
			skillScoreText.text = dataPojo.SkillScoreDataPojo[GetSelectedUserId()].SkillScore.ToString();
			skillScoreGameObject.SetActive(true);
		}
		else
		{
			skillScoreGameObject.SetActive(false);
		}
	}

	private void SetTournamentData(ISkillScoreDataPojo dataPojo)
	{
		var data = dataPojo.SkillScoreDataPojo[GetSelectedUserId()];
		
		// A null winnings string becomes empty. The biggest score is passed through as it is.
		SetTotalCashesText(VGExtension.Extension.Taxonomy(data.TotalWinnings) ?? "");
		SetTournamentsWonText(data.TournamentWon.ToString());
		SetTournamentCashedText(data.TournamentCashed.ToString());
		SetTournamentsPlayedText(data.TournamentPlayed.ToString());
		SetBiggestScoreText(VGExtension.Extension.Taxonomy(data.BiggestScore));
		SetFinalTableText(data.FinalTables.ToString());
	}
	
	private void SetTournamentHudStat(ISkillScoreDataPojo dataPojo)
	{
		var data = dataPojo.SkillScoreDataPojo[GetSelectedUserId()];
		
		var rank = data.SkillScoreRank;
		var skillScore = data.SkillScore;
		// Only the rank and skill score are filled; the second and fourth values are always sent
		// as zero.
		tournamentStats.SetData(rank, 0, skillScore ,0);
	}

	private void OnReceivedTopScoreData(ISkillScoreDataPojo dataPojo)
	{
		var topScores = dataPojo.SkillScoreDataPojo[GetSelectedUserId()].TopScores;
		topScoresPanel.OnReceivedData?.Invoke(topScores);
	}
	
	private void OnReceivedRecentScoreData(ISkillScoreDataPojo dataPojo)
	{
		var recentScores = dataPojo.SkillScoreDataPojo[GetSelectedUserId()].RecentActivities;
		recentScoresPanel.OnReceivedData?.Invoke(recentScores);
	}

	public void OnClickPoyLeaderboard()
	{
	}

	private void TrySendElectronHudEvent()
	{
		UnityLogger.Instance.Log($"[HUD-ELECTRON] TrySend: pending={_electronHudPending} stats={_electronHudStatsReady} notes={_electronHudNotesReady} isTourney={IsTourney()}");
		// Sends at most once per session: it needs stats and notes ready, plus career data in
		// tournaments, and it clears the pending flag before sending.
		if (!_electronHudPending) return;
		if (!_electronHudStatsReady || !_electronHudNotesReady) return;
		if (IsTourney() && _electronHudCareerData == null) return;

		_electronHudPending = false;
		UnityLogger.Instance.Log("[HUD-ELECTRON] Firing SendOpenHudStatsWindow");
		LobbyActionManager.SendOpenHudStatsWindow(BuildHudWindowParams());
	}

	private OpenHudStatsWindowParams BuildHudWindowParams()
	{
		var player = TableEventHandler.GameState.GetPlayerByUserId(currentUserId);
		string gameIdNumber = TableDataManager.GetGameIdNumber();

		OpenHudStatsCareerData career = null;
		// Career data is included only for tournaments. Missing names, dates or prizes are
		// replaced with empty strings or 0.0 so each score row has all four keys.
		if (IsTourney() && _electronHudCareerData != null)
		{
			career = new OpenHudStatsCareerData
			{
				TotalWinnings  = _electronHudCareerData.TotalWinnings,
				TournamentWon  = _electronHudCareerData.TournamentWon,
				TournamentCashed = _electronHudCareerData.TournamentCashed,
				TournamentPlayed = _electronHudCareerData.TournamentPlayed,
				BiggestScore   = _electronHudCareerData.BiggestScore,
				FinalTables    = _electronHudCareerData.FinalTables,
				TopScores      = _electronHudCareerData.TopScores?.Select(s => new System.Collections.Generic.Dictionary<string, object>
				{
					["tournamentName"] = s.TournamentName ?? string.Empty,
					["date"]           = s.Date ?? string.Empty,
					["amount"]         = s.Prize ?? 0.0,
					["rank"]           = s.Rank
				}).ToList(),
				RecentScores   = _electronHudCareerData.RecentActivities?.Select(s => new System.Collections.Generic.Dictionary<string, object>
				{
					["tournamentName"] = s.TournamentName ?? string.Empty,
					["date"]           = s.Date ?? string.Empty,
					["amount"]         = s.Prize ?? 0.0,
					["rank"]           = s.Rank
				}).ToList()
			};
		}

		// Resolve AIC state: self uses live memberData; opponent prefers live playerAicMemberData with API fallback
		System.Nullable<bool> isThreeBet, isPowerUpActive;
		bool isSelfUser = string.Equals(currentUserId.ToString(), TableDataManager.UserId);
		var aicMemberData = TableDataManager.AicMemberData;

		// The self case reads live member data. Opponents use validated live AIC first and fall
		// back to cached skill score data, where a missing entry leaves the three-bet value null.
		if (isSelfUser && aicMemberData != null)
		{
			isThreeBet = aicMemberData.aicActiveMember;
			// Parsed as (details shown and active) ? true : null, so the power-up flag is either
			// true or null and never false.
			isPowerUpActive = TableDataManager.ShowPowerUpDetails() && aicMemberData.isPowerActive ? true : null;
		}
		else if (TryGetValidatedOpponentAic(currentUserId, out bool opponentIsThreeBetMember, out bool opponentIsPowerUpActive))
		{
			isThreeBet = opponentIsThreeBetMember;
			isPowerUpActive = TableDataManager.ShowPowerUpDetails() && opponentIsPowerUpActive ? true : null;
		}
		else
		{
			SkillScoreDataPojo.PlayerData tdPlayerData = null;
			SkillScoreData?.SkillScoreDataPojo?.TryGetValue(currentUserId.ToString(), out tdPlayerData);
			isThreeBet = tdPlayerData?.AicMember;
			isPowerUpActive = TableDataManager.ShowPowerUpDetails() && tdPlayerData?.IsPowerActive == true ? true : null;
		}

		_openHudAicUserId = currentUserId;

		// Capture table position and size
		float tablePosX = 0f, tablePosY = 0f, tableW = 0f, tableH = 0f;
		// Without a window controller, the position and size are sent as zeros.
		if (WindowController.Instance != null)
		{
			var wPos = WindowController.Instance.GetWindowPosition();
			var wSize = WindowController.Instance.GetWindowSize();
			tablePosX = wPos.x;
			tablePosY = wPos.y;
			tableW    = wSize.x;
			tableH    = wSize.y;
		}

		return new OpenHudStatsWindowParams
		{
			RoomName       = TableDataManager.RoomName,
			TablePositionX = tablePosX,
			TablePositionY = tablePosY,
			TableWidth     = tableW,
			TableHeight    = tableH,
			Player = new OpenHudStatsWindowPlayerInfo
			{
				UserId         = currentUserId.ToString(),
				UserName       = player?.userName ?? string.Empty,
				AvatarId       = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetPlayerByUserId(currentUserId)?.infoAvatarNumber ?? 0,
				DeviceType     = string.Equals(player?.device, "Mobile", StringComparison.OrdinalIgnoreCase) ? "mobile" : "pc",
				IsSelf         = !_noteToggleAvailable,
				SkillScore     = IsTourney() && _electronHudCareerData != null ? (int)_electronHudCareerData.SkillScore : null,
				SkillScoreRank = IsTourney() && _electronHudCareerData != null ? (int)_electronHudCareerData.SkillScoreRank : null,
				SkillScorePoints = IsTourney() && _electronHudCareerData != null ? (int)_electronHudCareerData.SkillScore : null,
				IsThreeBetMember = isThreeBet,
				IsPowerUpActive  = isPowerUpActive
			},
			AicEnabled     = TableDataManager.IsAICEnabled(),
			IsCashGame     = TableDataManager.IsCashGame(),
			IsFreeGame     = TableDataManager.IsPracticeGame() || TableDataManager.IsFreeRollTourney(),
			IsPrivateTable = TableDataManager.IsPrivateTable(),
			GameMode       = TableDataManager.GetHudGameMode(),
			GameType       = gameIdNumber,
			MiniGameTypes  = new[] { gameIdNumber },
			CareerStats    = career,
			TableSize      = TableDataManager.NumberOfPlayers,
			CoinType       = TableDataManager.CoinType,
			LobbyId        = (int)TableDataManager.LobbyId
		};
	}

	private bool TryGetValidatedOpponentAic(int userId, out bool isThreeBetMember, out bool isPowerUpActive)
	{
		isThreeBetMember = false;
		isPowerUpActive = false;

		AICPlayerComponent aicComp = GenericMonoSingleton<ScriptReferenceManager>.Instance
			?.playersComponent
			?.GetPlayerByUserId(userId)
			?.aicPlayerComponent;

		// Reports failure when the player has no AIC component or has not yet received AIC data,
		// so the caller falls back to cached data; the outputs stay false.
		if (aicComp == null || !aicComp.HasReceivedAicData)
		{
			return false;
		}

		isThreeBetMember = aicComp.IsAicMemberActiveNow();
		isPowerUpActive = aicComp.IsPowerUpActiveNow();
		return true;
	}

	public void NotifyElectronHudAicExpiry(int userId, bool isThreeBetMember, bool isPowerUpActive)
	{
		// Ignores expiry updates for no user or for a user other than the one last sent to the
		// window.
		if (userId == 0 || userId != _openHudAicUserId)
		{
			return;
		}

		// The power-up state is reported as active only while power-up details may be shown.
		bool isPowerUpShown = TableDataManager.ShowPowerUpDetails() && isPowerUpActive;
		LobbyActionManager.SendHudAicUpdate(userId.ToString(), isThreeBetMember, isPowerUpShown);
	}

	private void FetchTrophyCabinetData()
	{
		if (!IsTrophyCabinetAvailable()) return;
		
		// Subscribes on every call; SetStatsInternal removes the handler through ResetListeners
		// before calling this, which keeps it to one subscription.
		TrophyCabinet.TrophyDataCallback += EnableTrophyCabinetPanel;

		if (_trophyFetchedOnOpen)
		{
			// Data already fetched for this open session
			return;
		}
		_trophyFetchedOnOpen = true;
		TrophyCabinet.SetUserId(currentUserId.ToString());
		TrophyCabinet.GetTrophyData();
	}

	private void EnableTrophyCabinetPanel()
	{
		// Runs when trophy data arrives and when the career tab toggles, so the notes box and
		// cabinet panel stay mutually consistent.
		ToggleNotes();
		trophyCabinetPanel.SetActive(IsTrophyCabinetActive());
		
		// The layout is rebuilt only when the cabinet has just appeared on the visible career tab.
		if (_hudStatsType == HudStatsType.CareerStat && IsTrophyCabinetActive())
			StartCoroutine(UpdateLayout());
	}

	private bool IsTrophyCabinetActive()
	{
		return IsTrophyCabinetAvailable() && TrophyCabinet.IsDataAvailable();
	}

	private bool IsTrophyCabinetAvailable()
	{
		// A missing config or trophy config means the cabinet is unavailable.
		if (TableDataManager.AppStaticConfig == null || TableDataManager.AppStaticConfig.TrophyAwardConfig == null)
			return false;
		return TableDataManager.AppStaticConfig.TrophyAwardConfig.IsVisible;
	}

	private IEnumerator UpdateLayout()
	{
		// Disabling the group for a frame and then re-enabling it makes it lay out again after the
		// cabinet content has sized itself.
		verticalLayoutGroup.enabled = false;
		yield return new WaitForEndOfFrame();
		verticalLayoutGroup.enabled = true;
	}

	public void SetTrophyCabinetData(OpponentTrophiesResponse cabinet)
	{
		TrophyCabinet.SetData(cabinet);
	}

	public void OnClickVisitCabinet()
	{
		PlayButtonTapSound();
		TitlebarHandler.BringElectronWindowToFront();
		var uid = currentUserId.ToString();
		// Tells the redirect whether the cabinet belongs to the local user.
		bool isSelf = currentUserId.ToString() == TableDataManager.UserId;
		LobbyRedirectionManager.RedirectOnTrophyCabinet(new TrophyAndCabinetRedirectionParams(uid, isSelf));
		WindowController.Instance.SendToBack();
	}
	
	private void ResetListeners()
	{
		TrophyCabinet.TrophyDataCallback -= EnableTrophyCabinetPanel;
		SkillScoreDataLoadedCallback -= SetCareerData;
		// Hides the skill score badge until SetCareerData shows it again for the new player.
		skillScoreGameObject.SetActive(false);
	}

	public void HideHudWhenUserRemove(int userId)
	{
		// Closes the HUD only if the removed user is the one being shown.
		if (currentUserId == userId)
			ShowDialog(false);
	}
	
	public void OnClickClosedButton()
	{
		PlayButtonTapSound();
		// Same ordering as OnSaveButtonClick: notes are saved before ShowDialog clears the field.
		TrySaveNotes();
		ShowDialog(false);
	}
	
	private void CheckPlayerForSpecialTags()
	{
		IsShowSpecialPlayerTag();
		IsShowLivePlayerTag();
	}

	void IsShowSpecialPlayerTag()
	{
		var badgeSprite = SpecialPlayerTagManager.GetBadgeSprite(currentUserId);

		if (badgeSprite)
		{
			var imgObj = specialPlayerTagObj.GetComponent<Image>();
			imgObj.sprite = badgeSprite;
			specialPlayerTagObj.SetActive(true);
			SetSpecialTagToolTipMessage(); 
		}
		else
		{
			specialPlayerTagObj.SetActive(false);
		}
	}

	void IsShowLivePlayerTag()
	{
		bool isLive = SpecialPlayerTagManager.IsPlayerLive(currentUserId);
		UnityLogger.Instance.LogWithFunctionName($"Special Player tag : set Live Player Tag on User hud Stats isPlayerLive {isLive} {currentUserId} ");
		livePlayerTagObj.SetActive(isLive);
		var liveButton = livePlayerTagObj.GetComponent<Button>();
		// Clears old listeners first so that reopening the HUD does not stack several redirect
		// handlers on the live button.
		liveButton.onClick.RemoveAllListeners();
		if (isLive)
		{
			liveButton.onClick.AddListener(RedirectToGoToLiveScreen);
		}
	}

	private void SetSpecialTagToolTipMessage()
	{
		if (specialPlayerTagObj.GetComponent<ToolTipListener>() != null)
		{
			specialPlayerTagObj.GetComponent<ToolTipListener>().SetMessageText(SpecialPlayerTagManager.GetPlayerBadgeDescription(currentUserId));
		}
	}

	void RedirectToGoToLiveScreen()
	{
		// Reads the URL at click time, so it reflects tag updates since the HUD opened; with no
		// URL, the click does nothing.
		string playerLiveUrl = SpecialPlayerTagManager.GetPlayerLiveUrl(currentUserId);
		if (playerLiveUrl == null) return;
		
		LiveScreenParams liveScreenParams = new LiveScreenParams(currentUserId.ToString(), playerLiveUrl);
		TitlebarHandler.BringElectronWindowToFront();
		UnityLogger.Instance.LogWithFunctionName($"Special Player tag : call live streaming button playerLiveUrl: {playerLiveUrl} ");
		LobbyRedirectionManager.RedirectOnLiveScreen(liveScreenParams);    
	}

	private void OnDestroy()
	{
		// Pairs with the subscriptions in Start and Awake; the static tag event would otherwise
		// keep calling a destroyed view.
		playerNoteInputField.onValueChanged.RemoveListener(UpdateCharacterCount);
		SpecialPlayerTagManager.OnSpecialPlayerTagsUpdated -= OnSpecialPlayerTagsUpdated;
	}
}
