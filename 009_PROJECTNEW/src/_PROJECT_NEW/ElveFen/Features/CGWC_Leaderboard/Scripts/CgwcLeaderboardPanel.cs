/*
 * Each tab selection runs one load cycle. ShowPanel either reuses the static instance or loads the
 * prefab, then selects the current-table tab. SelectTab records the tab in selectedTab, clears the
 * rows through Bind(null), shows the loader and starts a fetch. When the reply arrives,
 * OnDataReceived drops it if another tab was picked since, then shows an error or empty message,
 * or binds the standings. The rankings tab also gets its info line.
 */
using System;
using System.Collections.Generic;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts
{
    /// <summary>
    /// The CGWC leaderboard view: a current-table tab and a rankings tab, each filled from the
    /// data source when selected. It keeps one live instance, created from a Resources prefab on
    /// first show and reused afterwards.
    /// </summary>
    public class CgwcLeaderboardPanel : MonoBehaviour
    {
        private const string RESOURCE_PATH = "CP-CGWC Leaderboard Panel";

        /// <summary>
        /// Serializable so the rows can be wired in the inspector; the standings list and the
        /// current user's row share this shape.
        /// </summary>
        [Serializable]
        public class EntryRow
        {
            public GameObject root;
            public TMP_Text rankText;
            public TMP_Text usernameText;
            public TMP_Text evPointsText;
            public TMP_Text handsText;
        }

        [SerializeField] private CgwcLeaderboardTabView currentTableTab;
        [SerializeField] private CgwcLeaderboardTabView rankingsTab;
        /// <summary>
        /// A fixed pool of rows: standings past rows.Count are never shown.
        /// </summary>
        [SerializeField] private List<EntryRow> rows = new List<EntryRow>();
        [SerializeField] private EntryRow currentUserRow;
        [SerializeField] private TMP_Text messageText;
        [SerializeField] private LoaderManager loader;
        [SerializeField] private Button closeButton;

        /// <summary>
        /// Static so ShowPanel reaches the live panel. OnDestroy clears it.
        /// </summary>
        private static CgwcLeaderboardPanel instance;

        private readonly ICgwcLeaderboardDataSource dataSource = new CgwcLeaderboardApiDataSource();
        /// <summary>
        /// The tab whose reply is awaited; OnDataReceived compares each reply against it.
        /// </summary>
        private CgwcLeaderboardTab selectedTab;

        public static void ShowPanel(Transform parent)
        {
            // On reuse the parent argument is not used, and reopening always starts on the
            // current-table tab with a fresh fetch.
            if (instance != null)
            {
                instance.gameObject.SetActive(true);
                instance.SelectTab(CgwcLeaderboardTab.CurrentTable);
                return;
            }

            ResourceLoader.LoadGameObject(RESOURCE_PATH, prefab =>
            {
                // A failed load leaves instance null, so the next ShowPanel tries again.
                if (prefab == null) return;
                var go = Instantiate(prefab, parent);
                instance = go.GetComponent<CgwcLeaderboardPanel>();
                // A prefab without this component is destroyed, and instance stays null.
                if (instance == null) { Destroy(go); return; }
                instance.SelectTab(CgwcLeaderboardTab.CurrentTable);
            });
        }

        private void Awake()
        {
            currentTableTab.button.onClick.AddListener(() => SelectTab(CgwcLeaderboardTab.CurrentTable));
            rankingsTab.button.onClick.AddListener(() => SelectTab(CgwcLeaderboardTab.Rankings));
            // Close only deactivates the panel, so the instance survives and the next ShowPanel
            // reuses it.
            closeButton.onClick.AddListener(() => gameObject.SetActive(false));
            currentTableTab.label.Translate(AppStringKey.AppStaticConfig_Cgwc_LeaderboardInfo_CurrentTableLabel);
            rankingsTab.label.Translate(AppStringKey.AppStaticConfig_Cgwc_LeaderboardInfo_RankingsLabel);
        }

        private void OnDestroy()
        {
            // Cleared only when this object is the live instance, so destroying some other copy
            // keeps the reference.
            if (instance == this)
                instance = null;
        }

        private void SelectTab(CgwcLeaderboardTab tab)
        {
            selectedTab = tab;
            currentTableTab.selectionBaseLine.SetActive(tab == CgwcLeaderboardTab.CurrentTable);
            rankingsTab.selectionBaseLine.SetActive(tab == CgwcLeaderboardTab.Rankings);

            // Hides every row and the current user's row, so stale data is not shown while the
            // loader runs.
            Bind(null);
            messageText.gameObject.SetActive(false);
            loader.IsShowLoader(true);
            // The tab is captured in the callback so the reply can be matched against selectedTab.
            dataSource.Fetch(tab, data => OnDataReceived(tab, data));
        }

        /// <summary>
        /// A response for a tab that is no longer selected is dropped. Null means the request
        /// failed.
        /// </summary>
        private void OnDataReceived(CgwcLeaderboardTab tab, CgwcLeaderboardData data)
        {
            // Unity's overloaded equality makes this == null true once the panel is destroyed, so
            // a late reply does nothing. Example: picking Rankings and then Current table before
            // the rankings reply arrives drops that reply and leaves the loader on for the newer
            // request.
            if (this == null || tab != selectedTab) return;
            loader.IsShowLoader(false);

            if (data == null)
            {
                ShowMessage(AppStringKey.AppStaticConfig_Cgwc_LeaderboardInfo_SomethingWrongMsg);
                return;
            }

            if (data.Standings == null || data.Standings.Count == 0)
            {
                ShowMessage(AppStringKey.AppStaticConfig_Cgwc_LeaderboardInfo_NoDataMsg);
                return;
            }

            if (tab == CgwcLeaderboardTab.Rankings)
            {
                // The translated text is written into the data object before it is shown.
                data.RankingsInfoMessage = LanguageModule.GetTranslatedValue(AppStringKey.AppStaticConfig_Cgwc_LeaderboardInfo_Top6Description);
                messageText.text = data.RankingsInfoMessage;
                messageText.gameObject.SetActive(true);
            }

            Bind(data);
        }

        private void Bind(CgwcLeaderboardData data)
        {
            // With 10 standings and 6 rows, count is 6 and all rows show. With 3 standings, rows 3
            // to 5 are hidden.
            int count = data == null ? 0 : Mathf.Min(data.Standings.Count, rows.Count);
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].root.SetActive(i < count);
                if (i < count) BindRow(rows[i], data.Standings[i]);
            }

            // Null-conditional, so Bind(null) hides the current user's row as well.
            var currentUser = data?.CurrentUser;
            currentUserRow.root.SetActive(currentUser != null);
            if (currentUser != null) BindRow(currentUserRow, currentUser);
        }

        private static void BindRow(EntryRow row, CgwcLeaderboardEntry entry)
        {
            // A rank of zero or less shows as "-".
            row.rankText.text = entry.Rank > 0 ? entry.Rank.ToString() : "-";
            row.usernameText.text = entry.Username ?? "";
            // Points are shown to one decimal place, as in the standings panel.
            row.evPointsText.text = entry.EvPoints.ToString("F1");
            row.handsText.text = entry.Hands.ToString();
        }

        private void ShowMessage(AppStringKey key)
        {
            messageText.Translate(key);
            messageText.gameObject.SetActive(true);
        }
    }
}
