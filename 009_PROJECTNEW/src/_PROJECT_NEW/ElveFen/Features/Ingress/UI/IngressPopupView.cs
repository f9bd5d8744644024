/*
 * Shows one segment's item list as a popup above its segment. Initialise, called by the bar
 * controller on each build, reuses or instantiates row instances and binds the optional view-all
 * footer. It then sizes the panel: width follows the widest row within 1 to 1.5 times the authored
 * width, height fits up to MaxItemsVisibleAtOnce rows, and scrolling is enabled only when more
 * items exist. Open is ignored before Initialise; otherwise it re-measures width, moves the popup
 * so its tail touches the anchor's top edge, and fades in. SetOpen toggles the canvas, raycasts,
 * fade tween and a shared scroll guard together.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;
using _PROJECT_NEW.ElveFen.Features.Ingress.Data;
using _PROJECT_NEW.ElveFen.Features.Ingress.Localisation;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.UI
{
    public sealed class IngressPopupView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float FadeSeconds = 0.12f;
        /// <summary>
        /// Upper bound on panel width as a multiple of the authored width.
        /// </summary>
        private const float MaxWidthScale = 1.5f;

        [SerializeField] private Canvas popupCanvas;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private RectTransform panelRect;
        [SerializeField] private RectTransform tailRect;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform contentRoot;
        [SerializeField] private VerticalLayoutGroup contentLayout;
        [SerializeField] private IngressItemRow rowPrefab;
        [SerializeField] private RectTransform viewAllFooter;
        [SerializeField] private Button viewAllButton;
        [SerializeField] private TMP_Text viewAllLabel;

        public bool IsOpen { get; private set; }
        public event Action<bool> PointerOverChanged;

        private readonly List<IngressItemRow> _rows = new List<IngressItemRow>();
        private IngressBaseItem _viewAll;
        private Action<IngressBaseItem> _onItemClicked;
        private Tween _fade;
        /// <summary>
        /// Whether this popup currently holds the shared scroll guard, so it is raised and lowered
        /// once per open and close.
        /// </summary>
        private bool _guardHeld;
        private bool _initialised;
        /// <summary>
        /// Shown in the not-initialised log until Initialise sets a real id.
        /// </summary>
        private string _segmentId = "?";

        /// <summary>
        /// -1 means the authored width has not been read yet; it is captured on first use so later
        /// resizes clamp against the prefab's width, not a previously widened one.
        /// </summary>
        private float _authoredPanelWidth = -1f;
        private RectTransform _canvasRect;


        public void OnPointerEnter(PointerEventData eventData) => PointerOverChanged?.Invoke(true);
        public void OnPointerExit(PointerEventData eventData) => PointerOverChanged?.Invoke(false);

        private void Awake()
        {
            if (viewAllButton != null) viewAllButton.onClick.AddListener(HandleViewAllClick);
            // SetOpen dereferences popupCanvas and canvasGroup without checks, so both must be
            // assigned.
            SetOpen(false, instant: true);
        }

        private void OnDestroy()
        {
            if (viewAllButton != null) viewAllButton.onClick.RemoveListener(HandleViewAllClick);
            IngressLabelResolver.Release(viewAllLabel);
        }

        private void OnDisable()
        {
            // Kills any fade so it cannot finish after disable, then hides instantly, which also
            // releases the scroll guard.
            _fade?.Kill();
            _fade = null;
            SetOpen(false, instant: true);
        }

        public void Initialise(string segmentId, IngressSegment segment, Action<IngressBaseItem> onItemClicked)
        {
            // A null segment leaves earlier state untouched; a popup never given a segment stays
            // uninitialised and ignores Open.
            if (segment == null) return;

            _segmentId = segmentId;
            _onItemClicked = onItemClicked;

            BuildRows(segment, onItemClicked);
            BindViewAll(segment.ViewAll);
            // Width is measured after rows are bound so PreferredWidth sees the new labels; height
            // uses only counts and prefab sizes.
            ApplyPanelWidth();
            ApplyPanelHeight(segment);
            ApplyScrolling(segment);

            SetOpen(false, instant: true);
            _initialised = true;
        }

        public void Open(RectTransform anchor)
        {
            if (_initialised == false)
            {
                UnityLogger.Instance.Log($"[INGRESS] popup OPEN ignored - segment='{_segmentId}' not initialised",
                    true);
                return;
            }

            // Width is measured again on each open because label text set through the language
            // module may have changed since Initialise.
            ApplyPanelWidth();
            PlaceAbove(anchor);
            SetOpen(true, instant: false);
        }

        public void Close() => SetOpen(false, instant: false);
        public void CloseImmediate() => SetOpen(false, instant: true);
        
        /// <summary>
        /// Grows the row pool to the item count but never shrinks it; extra rows are deactivated
        /// and released, so 5 rows with 3 items leaves rows 3 and 4 hidden. The last used row gets
        /// no divider.
        /// </summary>
        private void BuildRows(IngressSegment segment, Action<IngressBaseItem> onItemClicked)
        {
            for (int i = _rows.Count; i < segment.Items.Count; i++)
                _rows.Add(Instantiate(rowPrefab, contentRoot));

            int lastVisible = segment.Items.Count - 1;

            for (int i = 0; i < _rows.Count; i++)
            {
                bool used = i < segment.Items.Count;
                _rows[i].gameObject.SetActive(used);

                if (used)
                {
                    _rows[i].Bind(segment.Items[i], onItemClicked);
                    _rows[i].SetDividerVisible(i != lastVisible);
                }
                else
                {
                    _rows[i].Release();
                }
            }
        }

        private void BindViewAll(IngressBaseItem viewAll)
        {
            _viewAll = viewAll;

            if (viewAllFooter == null) return;

            bool hasViewAll = viewAll != null;
            viewAllFooter.gameObject.SetActive(hasViewAll);
            if (hasViewAll == false) return;

            // SetAsLastSibling keeps the footer after newly instantiated rows when they share a
            // parent.
            viewAllFooter.SetAsLastSibling();
            IngressLabelResolver.Apply(viewAllLabel, viewAll.LocaleKey, viewAll.Name);
        }

        private void HandleViewAllClick()
        {
            // Clicks are ignored while closed, including during a close fade, since IsOpen flips
            // at its start.
            if (IsOpen == false || _viewAll == null) return;
            _onItemClicked?.Invoke(_viewAll);
        }

        private void ApplyPanelWidth()
        {
            if (panelRect == null || contentLayout == null) return;

            if (_authoredPanelWidth < 0f) _authoredPanelWidth = panelRect.sizeDelta.x;

            float widestContent = 0f;
            foreach (IngressItemRow row in _rows)
                if (row.gameObject.activeSelf)
                    widestContent = Mathf.Max(widestContent, row.PreferredWidth);

            float contentWidth = widestContent + contentLayout.padding.horizontal;
            // With authored width 300, content of 380 plus padding 20 gives 400, which stays; 500
            // clamps to 450, and 200 rises to 300.
            float width = Mathf.Clamp(contentWidth, _authoredPanelWidth, _authoredPanelWidth * MaxWidthScale);

            panelRect.sizeDelta = new Vector2(width, panelRect.sizeDelta.y);
        }

        private void ApplyPanelHeight(IngressSegment segment)
        {
            if (panelRect == null || rowPrefab == null || contentLayout == null) return;

            // visibleRows is the smaller of item count and cap; zero or less leaves the height
            // unchanged.
            int visibleRows = Mathf.Min(segment.Items.Count, segment.MaxItemsVisibleAtOnce);
            if (visibleRows <= 0) return;

            float rowHeight = rowPrefab.RowHeight;
            float spacing = contentLayout.spacing;
            float contentPadding = contentLayout.padding.top + contentLayout.padding.bottom;

            // Three rows of 60 with spacing 8 and padding 10 plus 10 give 180 + 16 + 20 = 216,
            // plus one spacing and the footer height when a view-all exists.
            float viewportHeight = visibleRows * rowHeight + Mathf.Max(0, visibleRows - 1) * spacing + contentPadding;
            if (segment.ViewAll != null && viewAllFooter != null)
                viewportHeight += spacing + viewAllFooter.rect.height;

            RectTransform viewport = scrollRect != null ? scrollRect.viewport : null;
            // The inset is panel height minus viewport height before resizing, so any frame around
            // the viewport is kept.
            float viewportInset = viewport != null ? panelRect.rect.height - viewport.rect.height : 0f;

            panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, viewportHeight + viewportInset);
        }

        private void ApplyScrolling(IngressSegment segment)
        {
            if (scrollRect == null) return;

            int visibleRows = Mathf.Min(segment.Items.Count, segment.MaxItemsVisibleAtOnce);
            // Scrolling is on only when items exceed the visible cap, for example 7 items with a
            // cap of 5.
            bool scrollable = visibleRows > 0 && segment.Items.Count > visibleRows;

            scrollRect.vertical = scrollable;
            scrollRect.enabled = scrollable;

            if (scrollRect.verticalScrollbar != null)
                scrollRect.verticalScrollbar.gameObject.SetActive(scrollable);

            // 1 is the top in ScrollRect's normalized vertical position, so the list starts at its
            // first item.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        private void PlaceAbove(RectTransform anchor)
        {
            if (anchor == null || tailRect == null) return;

            Rect anchorRect = anchor.rect;
            Rect tailLocalRect = tailRect.rect;

            // Both points are taken to world space so the offset holds whatever the scales of the
            // two hierarchies.
            Vector3 anchorTop = anchor.TransformPoint(new Vector3(anchorRect.center.x, anchorRect.yMax, 0f));
            Vector3 tailBottom = tailRect.TransformPoint(new Vector3(tailLocalRect.center.x, tailLocalRect.yMin, 0f));

            // z is dropped so the popup moves only in the canvas plane.
            Vector3 offset = anchorTop - tailBottom;
            offset.z = 0f;

            transform.position += offset;
        }

        private void SetOpen(bool open, bool instant)
        {
            // IsOpen and the canvas switch at once; on close the canvas stops rendering before the
            // fade-out runs.
            IsOpen = open;

            popupCanvas.enabled = open;
            canvasGroup.blocksRaycasts = open;
            canvasGroup.interactable = open;

            _fade?.Kill();

            if (instant)
            {
                canvasGroup.alpha = open ? 1f : 0f;
                _fade = null;
            }
            else
            {
                // SetLink ties the tween to this GameObject so DOTween kills it when the object is
                // destroyed.
                _fade = canvasGroup.DOFade(open ? 1f : 0f, FadeSeconds).SetLink(gameObject);
            }

            UpdateScrollGuard(open);
        }

        private void UpdateScrollGuard(bool open)
        {
            // Only changes of state reach InputUtil, so repeated closes do not lower the guard
            // more than once.
            if (open == _guardHeld) return;
            _guardHeld = open;
            InputUtil.RaiseScrollGuard.UpdatePanelState(open);
        }
    }
}
