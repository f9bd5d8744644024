/*
 * Shows a slide-in panel listing CGWC table standings. The static ShowPanel loads the prefab once
 * and keeps that single instance in a static field. On every show it slides the main holder in,
 * clears the rows, shows the loader and asks LobbyApiRequestManager to fetch standings for the
 * current game and config. The reply arrives separately through the static OnApiResponse, which
 * binds rows only while that instance is active in the hierarchy. Hide slides the holder out and
 * then deactivates the object, and the banner sprite is downloaded once by PreloadBanner into a
 * static cache that every panel reuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Components.CgwcStandings
{
    /// <summary>
    /// Data structure for each player row in the CGWC standings panel.
    /// Bind these references in the "CP-CGWC Standing Panel" prefab.
    /// </summary>
    [Serializable]
    public class CgwcPlayerEntry
    {
        public TMP_Text usernameText;
        public TMP_Text handsText;
        public TMP_Text pointsText;
        /// <summary>
        /// root is switched on or off per row so that slots beyond the player count are hidden; any
        /// text field left unbound is skipped rather than failing.
        /// </summary>
        public GameObject root;
    }

    public class CgwcStandingsPanel : MonoBehaviour
    {
        /// <summary>
        /// Name passed to ResourceLoader.LoadGameObject to find the panel prefab.
        /// </summary>
        private const string RESOURCE_PATH = "CP-CGWC Standing Panel";
        private const float MOCK_API_DELAY = 1.5f;
        /// <summary>
        /// Anchored X the holder starts from when sliding in and returns to when hidden;
        /// SHOW_X_POSITION is its resting X.
        /// </summary>
        private const float HIDE_X_POSITION = -360f;
        private const float SHOW_X_POSITION = 0f;

        [Header("Loader")]
        [SerializeField] private LoaderManager loader;

        [Header("Main Holder")]
        [SerializeField] private RectTransform mainHolder;

        [Header("Banner")]
        [SerializeField] private Image bannerImage;

        [Header("Close")]
        [SerializeField] private Button closeButton;

        [Header("Player Entries")]
        [SerializeField] private List<CgwcPlayerEntry> playerEntries = new List<CgwcPlayerEntry>();

        /// <summary>
        /// The single live panel: set once the prefab is instantiated and cleared in OnDestroy, so
        /// ShowPanel reuses it instead of instantiating again.
        /// </summary>
        private static CgwcStandingsPanel instance;
        /// <summary>
        /// Static so that a banner downloaded by PreloadBanner outlives any panel instance and is
        /// shared by every later one.
        /// </summary>
        private static Sprite cachedBannerSprite;

        private bool isDataLoaded;

        /// <summary>
        /// The listener is added on enable and removed on disable, so repeated show and hide cycles
        /// don't stack Hide handlers on the button.
        /// </summary>
        private void OnEnable()
        {
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(Hide);
            }
        }

        private void OnDisable()
        {
            if (closeButton != null)
            {
                closeButton.onClick.RemoveListener(Hide);
            }
        }

        /// <summary>
        /// Show the CGWC standings panel. Creates from prefab if needed.
        /// </summary>
        public static void ShowPanel(Transform parent)
        {
            // An existing panel is reactivated and refreshed rather than loaded again.
            if (instance != null)
            {
                instance.AnimateShow();
                instance.RefreshData();
                return;
            }

            // Loading is asynchronous. If the prefab is missing nothing is shown, and if the copy
            // lacks this component it is destroyed so no orphan object stays under parent.
            ResourceLoader.LoadGameObject(RESOURCE_PATH, (prefab) =>
            {
                if (prefab == null) return;
                var go = Instantiate(prefab, parent);
                instance = go.GetComponent<CgwcStandingsPanel>();
                if (instance == null) { Destroy(go); return; }
                instance.AnimateShow();
                instance.RefreshData();
            });
        }

        /// <summary>
        /// Empties the rows before the request so that stale names don't show under the loader; the
        /// loader stays up until SetData runs. The fetch result is not returned here but delivered
        /// later through OnApiResponse.
        /// </summary>
        private void RefreshData()
        {
            loader.IsShowLoader(true);
            ClearPlayerEntries();

            // Apply cached banner if available, force refresh via API
            ApplyBannerImage();
            LobbyApiRequestManager.FetchCgwcStandings(TableDataManager.GameId, TableDataManager.ConfigId);
        }

        /// <summary>
        /// Preload the banner image during lobby loading so it's ready when the panel opens.
        /// </summary>
        public static void PreloadBanner()
        {
            // Downloads at most once while a sprite is cached; a failed download leaves the cache
            // empty, so a later call tries again.
            if (cachedBannerSprite != null) return;

            // A missing static config or cgwc section yields null here, which the next check
            // treats like an empty URL.
            var bannerUrl = TableDataManager.AppStaticConfig?.cgwcConfig?.tableLeaderboardBanner;
            if (string.IsNullOrEmpty(bannerUrl)) return;

            ResourceDownloader.DownloadImage(bannerUrl, (sprite) =>
            {
                if (sprite != null)
                    cachedBannerSprite = sprite;
            });
        }

        private void ApplyBannerImage()
        {
            // Without a cached sprite the image keeps whatever sprite it already has; the download
            // callback in PreloadBanner fills only the cache, not an open panel.
            if (bannerImage != null && cachedBannerSprite != null)
            {
                bannerImage.sprite = cachedBannerSprite;
            }
        }

        private IEnumerator FetchStandingsData()
        {
            yield return new WaitForSeconds(MOCK_API_DELAY);

            CgwcStandingsData response = GetMockResponse();
            OnDataReceived(response);
        }

        private void OnDataReceived(CgwcStandingsData response)
        {
            loader.IsShowLoader(false);

            if (response?.Players == null || response.Players.Count == 0)
            {
                UnityLogger.Instance.Log("CgwcStandingsPanel: No player data available");
                return;
            }

            BindPlayerData(response.Players);
            isDataLoaded = true;
        }

        /// <summary>
        /// Updates the panel with standings data received from the backend.
        /// </summary>
        private void SetData(CgwcStandingsData response)
        {
            // Hides the loader first so it clears even for an empty response; with no players, the
            // rows stay as RefreshData cleared them and nothing is bound.
            loader.IsShowLoader(false);

            if (response?.Players == null || response.Players.Count == 0)
            {
                return;
            }

            BindPlayerData(response.Players);
            isDataLoaded = true;
        }

        private void BindPlayerData(List<CgwcPlayer> players)
        {
            // Only the smaller count is bound. With 5 prefab rows and 2 players, rows 0 and 1 get
            // data and rows 2 to 4 are deactivated; with 7 players, the last 2 are not shown.
            int bindCount = Mathf.Min(players.Count, playerEntries.Count);

            for (int i = 0; i < playerEntries.Count; i++)
            {
                var entry = playerEntries[i];

                if (entry.root != null)
                {
                    entry.root.SetActive(i < bindCount);
                }

                if (i < bindCount)
                {
                    var player = players[i];

                    if (entry.usernameText != null)
                    {
                        // A null username shows as empty text.
                        entry.usernameText.text = player.Username ?? "";
                    }

                    if (entry.handsText != null)
                    {
                        // Shows progress toward the cut-off: 3 played of 5 gives "3/5".
                        entry.handsText.text = $"{player.HandsPlayed}/{player.CutOffHands}";
                    }

                    if (entry.pointsText != null)
                    {
                        // One decimal place: 0.2 shows as "0.2" and -0.2 as "-0.2", with the
                        // decimal separator taken from the current culture.
                        entry.pointsText.text = player.Points.ToString("F1");
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the texts and leaves row activity alone; BindPlayerData later decides which
        /// rows are visible.
        /// </summary>
        private void ClearPlayerEntries()
        {
            foreach (var entry in playerEntries)
            {
                if (entry.usernameText != null) entry.usernameText.text = "";
                if (entry.handsText != null) entry.handsText.text = "";
                if (entry.pointsText != null) entry.pointsText.text = "";
            }
        }

        private void AnimateShow()
        {
            // Activated before tweening because Hide deactivates the object at the end of its
            // slide.
            gameObject.SetActive(true);

            if (mainHolder != null)
            {
                // Kills any running tween first, such as an unfinished Hide whose OnComplete would
                // otherwise deactivate the reopened panel. It then snaps to the hidden X so every
                // show starts from the same place.
                mainHolder.DOKill();
                mainHolder.anchoredPosition = new Vector2(HIDE_X_POSITION, 0);
                mainHolder.DOAnchorPosX(SHOW_X_POSITION, AnimConstants.DrawersInSpeed).SetEase(Ease.InOutSine);
            }
        }

        public void Hide()
        {
            if (mainHolder != null)
            {
                // Stops a running show tween so that the two slides don't fight over the holder's
                // position.
                mainHolder.DOKill();
                mainHolder.DOAnchorPosX(HIDE_X_POSITION, AnimConstants.DrawersOutSpeed)
                    .SetEase(Ease.InOutSine)
                    .OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                    });
            }
            else
            {
                // With no holder there is nothing to animate, so the panel is hidden at once.
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called from LobbyEventDispatcher when backend sends CGWC standings data.
        /// </summary>
        public static void OnApiResponse(CgwcStandingsData response)
        {
            // Responses arriving while the panel is closed or not yet created are dropped; the
            // next ShowPanel requests the data again.
            if (instance != null && instance.gameObject.activeInHierarchy)
            {
                instance.SetData(response);
            }
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the static field, so destroying a different copy
            // can't drop the live one.
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Generates mock API response for prototyping.
        /// </summary>
        private static CgwcStandingsData GetMockResponse()
        {
            return new CgwcStandingsData
            {
                TableId = 791,
                StageType = "group_d",
                CutOffHands = 5,
                Players = new List<CgwcPlayer>
                {
                    new CgwcPlayer
                    {
                        UserId = 6526807,
                        Username = "sampleuser01",
                        Points = 0.2,
                        HandsCompleted = false,
                        Rank = 1,
                        IsWinner = false,
                        HandsPlayed = 3,
                        CutOffHands = 5,
                        OpponentBreakdown = new Dictionary<string, CgwcOpponentBreakdown>
                        {
                            { "6330433", new CgwcOpponentBreakdown { CappedEv = 0.2, HandCount = 3, Completed = false } }
                        }
                    },
                    new CgwcPlayer
                    {
                        UserId = 6330433,
                        Username = "sampleuser02",
                        Points = -0.2,
                        HandsCompleted = false,
                        Rank = 2,
                        IsWinner = false,
                        HandsPlayed = 3,
                        CutOffHands = 5,
                        OpponentBreakdown = new Dictionary<string, CgwcOpponentBreakdown>
                        {
                            { "6526807", new CgwcOpponentBreakdown { CappedEv = -0.2, HandCount = 3, Completed = false } }
                        }
                    }
                }
            };
        }
    }
}
