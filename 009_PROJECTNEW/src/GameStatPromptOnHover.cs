/*
 * Fills and positions a hover panel for one seated player: name, device, club, four percentage
 * stats and a colored note, plus an arrow pointing back at the hovered seat. ShowAtPosition is the
 * entry point. It moves the panel, runs Initialize once to choose stat labels from the game type
 * and bomb-pot flags, activates the panel and fills it through SetStats. It then rebuilds the
 * layout and places the arrow using the rebuilt size. Initialize must run before SetStats, because
 * SetStats switches on the gameType that Initialize stores.
 */
using System.Collections.Generic;
using _ElveFen.FrameworkRefactor;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.UnityUtils;
using SyteNia;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using VGExtension;

public class GameStatPromptOnHover : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI playerNameText;

	[SerializeField]
	private TextMeshProUGUI playerCurrentDeviceText;

	[SerializeField]
	private TextMeshProUGUI playerClubText;

	[SerializeField]
	private GameObject isKycComplete;

	[SerializeField]
	private RectTransform hudStatArrow;

	[SerializeField]
	private Transform arrowRenderAfter;

	[SerializeField]
	private bool snapArrowToPanelEdge;

	[SerializeField]
	private float arrowEdgeGap;

	[SerializeField]
	private GameObject playerNotes;

	[SerializeField]
	private GameObject midLine;

	[SerializeField]
	private TextMeshProUGUI playerNotesText;

	[SerializeField]
	private Image playerNotesImage;

	[SerializeField]
	private Color midLineDefaultColor;

	[SerializeField]
	private UIOutline playerNotesOutline;

	[SerializeField]
	private VerticalLayoutGroup notesTopPanelVerticalLayoutGroup;

	[FormerlySerializedAs("vPip")]
	[SerializeField]
	private StatPrefab_HudStatsView Stat1;

	[SerializeField]
	private StatPrefab_HudStatsView Stat2;

	[SerializeField]
	private StatPrefab_HudStatsView Stat3;

	[SerializeField]
	private StatPrefab_HudStatsView Stat4;

	[SerializeField]
	private LayoutElement stat1LayoutElement;

	[SerializeField]
	private Transform gameStatsHolder;

	[SerializeField]
	private GameObject playerStatPrefab;

	[SerializeField]
	private string playerDeviceTextHexColor = "#999BA1";

	/// <summary>
	/// Counted as "no note color" alongside Color.clear; Awake sets it according to the build
	/// flavor.
	/// </summary>
	private Color Grey;

	private string gameType;

	private RectTransform rectTransform;

	[SerializeField]
	private bool tintMidLineWithNoteColor = true;

	private bool isInitialised;

	/// <summary>
	/// Panel height at which the arrow needs no vertical shift; PlaceArrow shifts by half the
	/// difference from this, so a height of 224 gives a shift of 20.
	/// </summary>
	private const float ArrowReferenceHeight = 184f;

	public struct GameStat
	{
		public string title;

		public int percentage;

		public Color32 color;
	}

	private void Awake()
	{
		if (Extension.IsElveFen())
		{
			ColorUtility.TryParseHtmlString("#02125", out Grey);
		}
		else
		{
			ColorUtility.TryParseHtmlString("#707070", out Grey);
		}

		if (rectTransform == null)
		{
			rectTransform = GetComponent<RectTransform>();
		}

		if (arrowRenderAfter != null)
		{
			// Moving a sibling forward shifts those behind it back by one, so a forward move takes
			// the target's own index. With the arrow at 1 and the target at 4, the arrow goes to 4
			// and the target drops to 3; with the arrow at 6, it goes to 5.
			int siblingIndex = arrowRenderAfter.GetSiblingIndex();
			hudStatArrow.SetSiblingIndex((hudStatArrow.GetSiblingIndex() < siblingIndex) ? siblingIndex : (siblingIndex + 1));
		}
	}

	public void SetPlayerName(string playerName)
	{
		playerNameText.text = playerName;
	}

	public void SetPlayerCurrentDeviceText(string currentDevice)
	{
		LanguageModule.Translate(playerCurrentDeviceText, AppStringKey.GameStatHover_Device, FontStyleKey.Regular, isAllowMaterial: false, playerDeviceTextHexColor, currentDevice);
		// The translation is applied even for an empty device; only the visibility depends on the
		// value.
		playerCurrentDeviceText.gameObject.SetActive(!string.IsNullOrEmpty(currentDevice));
	}

	public void SetPlayerClubText(string clubName)
	{
		playerClubText.SetText("<color=#CCCDD0>" + clubName + "</color>");
	}

	public void SetGameStats(List<GameStat> gameStats)
	{
		// Destroy takes effect at the end of the frame, so the old children still exist during
		// this call and the new ones are appended after them.
		foreach (Transform item in gameStatsHolder)
		{
			Object.Destroy(item.gameObject);
		}
		foreach (GameStat gameStat in gameStats)
		{
			StatPrefab_HudStatsView statView = Object.Instantiate(playerStatPrefab, gameStatsHolder).GetComponent<StatPrefab_HudStatsView>();
			statView.title.text = gameStat.title;
			// A percentage of 0 to 100 maps to a fill of 0 to 1, so 45 gives 0.45; the label still
			// shows the raw number.
			statView.fillImageColor.fillAmount = gameStat.percentage / 100f;
			statView.fillImageColor.color = gameStat.color;
			statView.percentage.text = $"{gameStat.percentage}%";
		}
	}

	public void SetStats(PlayerStatsObject stats)
	{
		// An unknown user is logged and the method returns, leaving whatever the panel showed
		// before.
		UserSeatBean playerByUserId = TableEventHandler.GameState.GetPlayerByUserId(stats.userId);
		if (playerByUserId == null)
		{
			UnityLogger.Instance.Log($"Class: UserSeatBean type user is null for userId: {stats.userId}");
			return;
		}
		SetPlayerName(playerByUserId.userName);
		SetPlayerCurrentDeviceText(playerByUserId.device);
		SetPlayerClubText(playerByUserId.location);
		if (Stat1 == null)
		{
			UnityLogger.Instance.Log($"{GetType().Name}: Stat1 is null");
		}
		if (Stat2 == null)
		{
			UnityLogger.Instance.Log($"{GetType().Name}: Stat2 is null");
		}
		if (Stat3 == null)
		{
			UnityLogger.Instance.Log($"{GetType().Name}: Stat3 is null");
		}
		if (Stat4 == null)
		{
			UnityLogger.Instance.Log($"{GetType().Name}: Stat4 is null");
		}
		switch (gameType)
		{
		case "Allinfold":
			Stat1.SetPercentage(stats.allin);
			Stat2.SetPercentage(stats.steal);
			Stat3.SetPercentage(stats.fold);
			Stat4.SetPercentage(stats.fta);
			break;
		case "Ring":
		case "Tournament":
		case "Zoom":
		default:
			// Bomb-pot layout fills three stats; Initialize hides Stat2 under the same condition,
			// so its value is left as it was.
			if (TableDataManager.IsFixedBombPotTable() && TableDataManager.IsNewHudWindowEnabled())
			{
				Stat1.SetPercentage(stats.avgAllInEv);
				Stat3.SetPercentage(stats.bombSteal);
				Stat4.SetPercentage(stats.scoop);
				break;
			}
			Stat1.SetPercentage(stats.vpip);
			Stat2.SetPercentage(stats.pfr);
			Stat3.SetPercentage(stats.threebet);
			Stat4.SetPercentage(stats.cbet);
			break;
		}
		// Normalizing to empty makes SetNotes hide the note panel; a missing color falls back to
		// the fourth default note color.
		if (string.IsNullOrEmpty(stats.note))
		{
			stats.note = "";
		}

		if (string.IsNullOrEmpty(stats.noteColor))
		{
			stats.noteColor = ColorConstants.NOTE_COLORS_DEFAULT[3];
		}
		SetNotes(stats.note, stats.noteColor);
	}

	private void SetVerified(bool isVerified)
	{
		isKycComplete.SetActive(isVerified);
	}

	private void SetNotes(string statsNote, string statsNoteColor)
	{
		bool hasNoNote = string.IsNullOrEmpty(statsNote);
		// Without ElveFen, the mid line shows only when there is no note, replacing the note
		// panel.
		midLine.SetActive(Extension.IsElveFen() ? true : hasNoNote);
		playerNotes.SetActive(!hasNoNote);
		// The parse result is not checked; parsedColor feeds the note background, the mid line
		// tint and the outline.
		ColorUtility.TryParseHtmlString(statsNoteColor, out var parsedColor);
		// Reads activeSelf just after it was set, so it follows from hasNoNote, not the parent
		// hierarchy.
		if (playerNotes.activeSelf)
		{
			playerNotesText.text = statsNote;
			
			// Keeps the note hue but at alpha 0.1 for the background.
			playerNotesImage.color = new Color(parsedColor.r, parsedColor.g, parsedColor.b, 0.1f);
		}
		if (notesTopPanelVerticalLayoutGroup != null)
		notesTopPanelVerticalLayoutGroup.spacing = ((Extension.IsElveFen() && playerNotes.activeSelf) ? 4 : 0);
		SetNotesBackgroundColor(parsedColor);
	}

	private void SetNotesBackgroundColor(Color parsedColor)
	{
		// Clear or Grey means no color: the mid line returns to its default color and the outline
		// becomes transparent.
		bool isNoNoteColor = parsedColor.Equals(Color.clear) || parsedColor.Equals(Grey);
		// midLine.activeSelf was just set by SetNotes, so it reflects the flavor and whether a
		// note exists.
		if (midLine.activeSelf && tintMidLineWithNoteColor)
		{
			Image midLineImage = midLine.GetComponent<Image>();
			if (isNoNoteColor)
			{
				midLineImage.color = midLineDefaultColor;
			}
			else
			{
				midLineImage.color = parsedColor;
			}
		}
		if (playerNotesOutline != null)
		{
			playerNotesOutline.color = (isNoNoteColor ? Color.clear : parsedColor);
		}
	}

	public void ShowAtPosition(Vector3 anchorPosition, Vector2 arrowPosition, float arrowOrientationValue, PlayerStatsObject stats)
	{
		if (rectTransform == null)
		{
			rectTransform = GetComponent<RectTransform>();
		}

		rectTransform.position = anchorPosition;
		// Runs only on the first show; later calls keep the first gameType even if
		// TableDataManager.ListType changes.
		if (!isInitialised)
		{
			Initialize(TableDataManager.ListType);
		}
		Show();
		// The finally block rebuilds the layout and places the arrow even if SetStats throws. The
		// rebuild must come first because PlaceArrow reads the panel's rect size.
		try
		{
			SetStats(stats);
		}
		finally
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
			PlaceArrow(arrowPosition, arrowOrientationValue);
		}
	}

	private void PlaceArrow(Vector2 arrowPosition, float arrowOrientationValue)
	{
		if (snapArrowToPanelEdge && arrowPosition.y != 0f)
		{
			// The sign of the arrow's y picks the direction. For a height of 224 and an arrow y of
			// -50, the shift is -20, so the arrow goes to -70. The panel moves up by 20, so the
			// arrow's world point stays where it was.
			float shift = Mathf.Sign(arrowPosition.y) * (rectTransform.rect.height - ArrowReferenceHeight) / 2f;
			arrowPosition.y += shift;
			rectTransform.position -= rectTransform.TransformVector(0f, shift, 0f);
		}
		// Rotation is set before the ElveFen nudge below, because that nudge follows the arrow's
		// rotated up vector.
		hudStatArrow.rotation = Quaternion.Euler(0f, 0f, arrowOrientationValue);
		if (snapArrowToPanelEdge)
		{
			// Snapping scales the arrow's unit direction by half the panel size plus the gap. For
			// a 300 by 224 panel, a gap of 10 and direction (1,0), the arrow lands at (160,0).
			Vector2 edgeOffset = rectTransform.rect.size / 2f + Vector2.one * arrowEdgeGap;
			hudStatArrow.anchoredPosition = Vector2.Scale(arrowPosition.normalized, edgeOffset);
		}
		else
		{
			hudStatArrow.anchoredPosition = arrowPosition;
			if (Extension.IsElveFen())
			{
				// Pulls the arrow back 5 units along its own up direction after rotation.
				hudStatArrow.anchoredPosition -= (Vector2)hudStatArrow.up * 5f;
			}
		}
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void Initialize(string gameType)
	{
		this.gameType = gameType;
		// The same condition SetStats checks, so labels, visibility and values stay in step.
		bool showBombPotStats = TableDataManager.IsNewHudWindowEnabled() && TableDataManager.IsFixedBombPotTable();
		Stat2.gameObject.SetActive(!showBombPotStats);
		if (showBombPotStats)
		{
			if (stat1LayoutElement != null)
			{
    				// Widens Stat1 when only three stats show; nothing here resets the width
    				// otherwise.
    				stat1LayoutElement.preferredWidth = 100;
            }
            else
            {
                UnityLogger.Instance.Error("stat1LayoutElement is null");
            }
		}
		switch (gameType)
		{
		case "Allinfold":
			SetAllInOrFoldStatsText();
			break;
		case "Ring":
		case "Zoom":
		case "Tournament":
		default:
			if (showBombPotStats)
			{
				SetBombPotStatsText();
			}
			else
			{
				SetCommonStatsText();
			}
			break;
		}
		isInitialised = true;
	}

	private void SetAllInOrFoldStatsText()
	{
		Stat1.SetTextWithTranslation(AppStringKey.Common_AllInLabel, "All-In");
		Stat2.SetTextWithTranslation(AppStringKey.GameStatsPrompt_GameStatsPopup_Ats, "ATS");
		Stat3.SetTextWithTranslation(AppStringKey.Common_FoldLabel, "Fold");
		Stat4.SetTextWithTranslation(AppStringKey.GameStatsPrompt_GameStatsPopup_Fta, "FTA");
	}

	private void SetBombPotStatsText()
	{
		Stat1.SetTextWithTranslation(AppStringKey.GameStatsPrompt_GameStatsPopup_AvgAllInEv, "Avg All-In EV");
		Stat3.SetTextWithTranslation(AppStringKey.GameStatsPrompt_GameStatsPopup_BombSteal, "Bomb Steal");
		Stat4.SetTextWithTranslation(AppStringKey.GameStatsPrompt_GameStatsPopup_Scoop, "Scoop");
	}

	private void SetCommonStatsText()
	{
		Stat1.SetTextWithTranslation(AppStringKey.GameStatHover_Vpip, "VPIP");
		Stat2.SetTextWithTranslation(AppStringKey.GameStatHover_Pfr, "PFR");
		Stat3.SetTextWithTranslation(AppStringKey.GameStatHover_Threebet, "3-Bet");
		Stat4.SetTextWithTranslation(AppStringKey.GameStatHover_Cbet, "C-Bet");
	}

	public void HideCurrent(string name)
	{
		// Hides only when the panel currently shows exactly this name, so a stale hide for another
		// player is ignored.
		if (playerNameText.text == name)
		{
			Hide();
		}
	}
}
