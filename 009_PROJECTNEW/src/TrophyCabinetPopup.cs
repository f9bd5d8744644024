/*
 * Fills a trophy popup from one PlayerTrophy and the sprite already loaded for it: the image,
 * tournament name, rank over participants, winnings and tournament date in local time. The
 * download button captures the content panel through ScreenShotTaker, and closing destroys the
 * popup.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using VGExtension;
using Utils;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UnityLogger = _PROJECT_NEW.Scripts.UnityUtils.UnityLogger;

public class TrophyCabinetPopup : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text tournamentName;
    [SerializeField] private TMP_Text entryText;
    [SerializeField] private TMP_Text timeText;
    [SerializeField] private TMP_Text prizeText;
    [SerializeField] private Button download_Btn;
    [SerializeField] private RectTransform contentPanel_Rect;
    private LobbyEventResponseModels.PlayerTrophy _playerTrophy;
    
    private void OnEnable()
    {
        download_Btn.onClick.AddListener(OnClickDownload);
    }

    private void OnDisable()
    {
        download_Btn.onClick.RemoveListener(OnClickDownload);
    }

    private void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
    }

    private void SetTournamentName()
    {
        tournamentName.text = _playerTrophy.TournamentName;
    }

    private void SetEntryText()
    {
        // TMP rich text shows the rank in bold before "/" and the participant count formatted by
        // AddCommasToNumber.
        var text = "<b>" + _playerTrophy.Rank + "</b>/" +  (StringUtility.AddCommasToNumber(_playerTrophy.NoOfParticipants));
        entryText.SetText(text);
    }

    private void SetPrizeText()
    {        
        // Null winnings leave the prize text as it was.
        if(_playerTrophy.Winnings == null) return; 
        prizeText.text = _playerTrophy.Winnings.GetValueOrDefault().Taxonomy();
    }

    private void SetTimeText()
    {
        UnityLogger.Instance.LogWithFunctionName("<SetTimeText> "+_playerTrophy.TournamentDate, "SetTimeText");
        // RoundtripKind keeps a trailing Z or offset, so the date converts properly to local time;
        // a string without one is Unspecified, and ToLocalTime treats it as UTC. A string that
        // cannot be parsed throws FormatException and stops SetData here.
        var date = DateTime.Parse(_playerTrophy.TournamentDate, null, System.Globalization.DateTimeStyles.RoundtripKind);
        var localDateTime = date.ToLocalTime();
        timeText.text = localDateTime.ToString("MMM dd, yyyy");
    }
    public void SetData(LobbyEventResponseModels.PlayerTrophy playerTrophy, Sprite sprite)
    {
        _playerTrophy  = playerTrophy;
        
        // When IsNull reports the trophy missing, every field keeps its previous content.
        if(_playerTrophy.IsNull()) return;
        
        SetImage(sprite);
        SetTournamentName();
        SetEntryText();
        SetPrizeText();
        SetTimeText();
    }

    public void OnClickClosePopup()
    {
        Destroy(gameObject);
    }
    

    private void OnClickDownload()
    {
        ScreenShotTaker.TakePanelScreenshot(contentPanel_Rect);
    }
}
