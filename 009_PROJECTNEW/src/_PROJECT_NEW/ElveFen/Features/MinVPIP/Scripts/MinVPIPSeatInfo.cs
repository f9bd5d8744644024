using System;
using System.Globalization;
using NorneVel.TableEvents.Enums;
using TMPro;
using UnityEngine;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.ElveFen.Features.MinVPIP.Scripts
{
    /// <summary>
    /// Seat readout of the local player's VPIP and session hands played.
    /// The hands row is hidden once the hand-count threshold is reached.
    /// </summary>
    public class MinVPIPSeatInfo : MonoBehaviour
    {
        [SerializeField, Tooltip("\"Vpip percent Value\" — the player's current VPIP.")]
        private TMP_Text vpipPercentValue;

        [SerializeField, Tooltip("\"Hands ValueText (TMP)\" — hands played this session.")]
        private TMP_Text handsValueText;

        [SerializeField, Tooltip("\"Saperate Line Image\" — goes away with the hands row once the threshold is reached.")]
        private GameObject separatorLine;

        [SerializeField, Tooltip("\"Hands Obj\" — goes away once the threshold is reached.")]
        private GameObject handsObj;

        //  Position authored in the prefab; the configured offset is applied on top of it.
        private Vector2 _authoredPosition;

        private void Awake()
        {
            // Captured before any offset so a repeated config load adds to the prefab position
            // instead of stacking offsets.
            _authoredPosition = ((RectTransform)transform).anchoredPosition;
            ApplyReadoutOffset();
            // Config may arrive after Awake; the offset is then applied again from the stored
            // position.
            TableDataManager.OnAppStaticConfigLoaded += ApplyReadoutOffset;
        }

        private void OnDestroy()
        {
            TableDataManager.OnAppStaticConfigLoaded -= ApplyReadoutOffset;
        }

        //  Only PLO6 gets the horizontal shift; the vertical shift applies to every game.
        private void ApplyReadoutOffset()
        {
            // A default config stands in when none is loaded, so the readout is still positioned.
            var config = TableDataManager.AppStaticConfig?.MinVpipConfig
                         ?? new AppStaticConfig.MinVpipConfig();

            var gameId = TableDataManager.GetGameId();
            var offset = new Vector2(
                gameId == GameId.Plo6 ? config.XPosPlo6 : 0f,
                config.YPosAll);

            ((RectTransform)transform).anchoredPosition = _authoredPosition + offset;
            UnityLogger.Instance.Log($"[MinVPIP] readout offset {offset} for {gameId}", false);
        }

        public void Show(double vpipPercent, int handsPlayed, int handCountThreshold, bool showHandsRow)
        {
            if (vpipPercentValue != null)
            {
                vpipPercentValue.SetText(FormatPercent(vpipPercent) + "%");
            }

            if (handsValueText != null)
            {
                handsValueText.SetText($"{handsPlayed}/{handCountThreshold}");
            }

            SetHandsRowVisible(showHandsRow);
            // Activated last so the fields are already filled when it becomes visible.
            gameObject.SetActive(true);
        }

        //  Whole-number percent, rounded down, whatever precision the server sends.
        private static string FormatPercent(double vpipPercent)
        {
            // Invariant culture keeps the number free of locale formatting; 42.9 shows as "42",
            // 99.99 as "99".
            return Math.Floor(vpipPercent).ToString("0", CultureInfo.InvariantCulture);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void SetHandsRowVisible(bool visible)
        {
            if (separatorLine != null) separatorLine.SetActive(visible);
            if (handsObj != null) handsObj.SetActive(visible);
        }
    }
}
