/*
 * Drives a bar of ingress segments, each a hover target with its own popup list of items. Once the
 * app static config has loaded, Build merges the ingress config with studio games through
 * IngressCatalog. It binds each serialized segment view whose SegmentId is in the result and hides
 * the rest, and it deactivates the whole bar when none were bound. Hover events from segments and
 * popups share _hoveredSegment, _pointerOverPopup and _openPopup plus a short grace coroutine, so
 * the pointer can travel from a segment into its popup without it closing. Item clicks go to
 * IngressRedirect and then reset everything to closed.
 */
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;
using _PROJECT_NEW.ElveFen.Features.Ingress.Data;
using _PROJECT_NEW.ElveFen.Features.Ingress.Redirect;
using _PROJECT_NEW.Scripts.UnityUtils;
using Newtonsoft.Json;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.UI
{
    public sealed class IngressBarController : MonoBehaviour
    {
        /// <summary>
        /// Seconds the pointer may be outside both segment and popup before they close; entering
        /// either within this window cancels the close.
        /// </summary>
        private const float HideGraceSeconds = 0.1f;

        [SerializeField] private List<IngressSegmentView> segmentViews = new List<IngressSegmentView>();

        private IngressSegmentView _hoveredSegment;
        private IngressPopupView _openPopup;
        private bool _pointerOverPopup;
        private Coroutine _pendingHide;
        /// <summary>
        /// Set once Start has queued Build, so a repeated Start call does not queue another.
        /// </summary>
        private bool _buildRequested;

        /// <summary>
        /// Subscriptions are made here and removed in OnDestroy over the same list, so views added
        /// to segmentViews after Awake get no hover handling.
        /// </summary>
        private void Awake()
        {
            foreach (IngressSegmentView view in segmentViews)
            {
                if (view == null) continue;
                view.PointerOverChanged += OnSegmentPointerChanged;
                if (view.Popup != null) view.Popup.PointerOverChanged += OnPopupPointerChanged;
            }
        }

        private void OnDestroy()
        {
            foreach (IngressSegmentView view in segmentViews)
            {
                if (view == null) continue;
                view.PointerOverChanged -= OnSegmentPointerChanged;
                if (view.Popup != null) view.Popup.PointerOverChanged -= OnPopupPointerChanged;
            }
        }

        private void Start()
        {
            if (_buildRequested) return;
            _buildRequested = true;
            // Build may run later, once the static config is available, which is why it checks
            // that this component still exists.
            GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(Build);
        }

        private void OnDisable()
        {
            CloseAndReset();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            // Losing application focus closes every popup at once instead of waiting for
            // pointer-exit events.
            if (hasFocus == false) CloseAndReset();
        }

        /// <summary>
        /// Popups are closed first so none stays open over rows that Build is about to rebind.
        /// </summary>
        public void Rebuild()
        {
            CloseAndReset();
            Build();
        }

        private void Build()
        {
            // this == null uses Unity's destroyed-object check, covering a deferred Build that
            // arrives after the controller is destroyed.
            if (this == null || segmentViews == null) return;

            var staticConfig = TableDataManager.AppStaticConfig;
            // source records which config field supplied the games, for the log below.
            StudioGamesData studioGames = ResolveStudioGames(staticConfig?.StudioGames, staticConfig?.StudioGamesList,
                out string source);

            LogReceived(studioGames, source, staticConfig?.IngressConfig);

            Dictionary<string, IngressSegment> built = IngressCatalog.BuildAll(
                staticConfig?.IngressConfig,
                studioGames);

            int shown = 0;
            foreach (IngressSegmentView view in segmentViews)
            {
                if (view == null) continue;

                // A view whose SegmentId has no entry in built is hidden and counts towards
                // nothing.
                if (!built.TryGetValue(view.SegmentId, out IngressSegment segment))
                {
                    view.HideSegment();
                    continue;
                }

                shown++;
                view.Bind(segment);

                if (view.Popup != null)
                    view.Popup.Initialise(view.SegmentId, segment, OnItemClicked);
            }

            // The bar deactivates when no view was bound and reactivates when any was;
            // deactivating also triggers OnDisable, which resets hover state. Example: two of
            // three views bound gives shown = 2 and the bar stays active.
            bool anyVisible = shown > 0;
            if (gameObject.activeSelf != anyVisible) gameObject.SetActive(anyVisible);
        }

        /// <summary>
        /// Prefers the studioGames object. Otherwise it wraps a reversed copy of the legacy list,
        /// leaving the caller's list in its order, so [A,B,C] becomes Items [C,B,A]. With neither,
        /// it returns null with source "none".
        /// </summary>
        private static StudioGamesData ResolveStudioGames(StudioGamesData studioGames, List<UniquesItem> legacyList,
            out string source)
        {
            if (studioGames != null)
            {
                source = "studioGames";
                return studioGames;
            }

            if (legacyList != null)
            {
                source = "studioGamesList";
                List<UniquesItem> items = new List<UniquesItem>(legacyList);
                items.Reverse();
                return new StudioGamesData { Items = items };
            }

            source = "none";
            return null;
        }

        private static void LogReceived(StudioGamesData studioGames, string source, IngressConfig config)
        {
            // Both values print "null" instead of throwing when the data is absent.
            string count = studioGames?.Items == null ? "null" : studioGames.Items.Count.ToString();
            string total = studioGames == null ? "null" : studioGames.TotalGames.ToString();
            UnityLogger.Instance.Log($"[INGRESS] studioGames consumed from source={source}", false);
            UnityLogger.Instance.Log(
                $"[INGRESS] received studioGames count={count} totalGames={total} payload={JsonConvert.SerializeObject(studioGames)}",
                true);
            UnityLogger.Instance.Log($"[INGRESS] received ingressConfig={JsonConvert.SerializeObject(config)}", true);
        }

        private void OnSegmentPointerChanged(IngressSegmentView view, bool isOver)
        {
            // On enter, a segment without data or popup is ignored. Otherwise any pending close is
            // cancelled, the caption and popup switch to this segment, and other popups close at
            // once.
            if (isOver)
            {
                if (view.Data == null || view.Popup == null) return;
                CancelPendingHide();
                _hoveredSegment = view;
                ShowCaptionFor(view);
                CloseOtherPopups(view.Popup);
                _openPopup = view.Popup;
                _openPopup.Open(view.Anchor);
                return;
            }

            // On exit, the hovered segment is cleared only if it is the one being left, so a late
            // exit from a previous segment does not clear the current one; the close is then
            // deferred by the grace timer.
            if (_hoveredSegment == view) _hoveredSegment = null;
            ScheduleHide();
        }

        private void OnPopupPointerChanged(bool isOver)
        {
            // Tracks whether the pointer is over any popup; HideAfterGrace reads this flag before
            // closing.
            _pointerOverPopup = isOver;
            if (isOver)
                CancelPendingHide();
            else
                ScheduleHide();
        }

        private void OnItemClicked(IngressBaseItem baseItem)
        {
            UnityLogger.Instance.Log($"[INGRESS] Item Clicked - {baseItem.GetRedirectionPath()}", true);
            IngressRedirect.Go(baseItem);
            // After redirecting, all popups and captions close instantly and hover state is
            // cleared.
            CloseAndReset();
        }

        /// <summary>
        /// Stops the grace timer, clears all hover state, hides every caption without fading and
        /// closes every popup instantly; used on disable, focus loss, rebuild and item click.
        /// </summary>
        private void CloseAndReset()
        {
            CancelPendingHide();
            _hoveredSegment = null;
            _pointerOverPopup = false;
            _openPopup = null;
            ShowCaptionFor(null, instant: true);
            foreach (IngressSegmentView view in segmentViews)
                if (view != null && view.Popup != null)
                    view.Popup.CloseImmediate();
        }

        /// <summary>
        /// Closes every popup except keep without fading, so switching segments shows one popup at
        /// a time.
        /// </summary>
        private void CloseOtherPopups(IngressPopupView keep)
        {
            foreach (IngressSegmentView view in segmentViews)
            {
                if (view == null || view.Popup == null || view.Popup == keep) continue;
                view.Popup.CloseImmediate();
            }
        }

        /// <summary>
        /// Passing null hides every caption.
        /// </summary>
        private void ShowCaptionFor(IngressSegmentView active, bool instant = false)
        {
            foreach (IngressSegmentView view in segmentViews)
            {
                if (view == null) continue;
                view.SetCaptionVisible(view == active, instant);
            }
        }

        private void ScheduleHide()
        {
            CancelPendingHide();
            // Coroutines cannot start on an inactive object, so the close is scheduled only while
            // active and enabled; otherwise OnDisable has already reset state.
            if (isActiveAndEnabled) _pendingHide = StartCoroutine(HideAfterGrace());
        }

        private void CancelPendingHide()
        {
            if (_pendingHide == null) return;
            StopCoroutine(_pendingHide);
            _pendingHide = null;
        }

        /// <summary>
        /// After the grace period the close is abandoned if the pointer has since entered a segment
        /// or a popup; otherwise captions fade out and the open popup closes with a fade.
        /// </summary>
        private IEnumerator HideAfterGrace()
        {
            yield return new WaitForSeconds(HideGraceSeconds);
            // Cleared first so a later CancelPendingHide does not try to stop this finished
            // coroutine.
            _pendingHide = null;

            if (_hoveredSegment != null || _pointerOverPopup) yield break;

            ShowCaptionFor(null);
            if (_openPopup != null) _openPopup.Close();
            _openPopup = null;
        }
    }
}
