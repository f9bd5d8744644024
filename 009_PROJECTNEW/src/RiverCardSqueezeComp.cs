using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The 3D river card the player peels. RiverSqueezeHostComp renders it into a panel and feeds it
/// pointer positions in screen space; a press near an edge (or a bottom corner) of the card grabs
/// that side, and dragging toward the middle folds the flap back over the crease. Released past
/// the reveal threshold, the peel completes on its own and the card counts as revealed; released
/// short of it, the flap settles flat again. A revealed card can be scrubbed for review but stays
/// revealed.
/// </summary>
public class RiverCardSqueezeComp : MonoBehaviour
{
    /// <summary>
    /// The edge or corner the peel starts from.
    /// </summary>
    public enum PeekAnchor
    {
        Left,
        Right,
        Bottom,
        Top,
        BottomLeft,
        BottomRight
    }

    [Tooltip("The folding part of the card; it turns about the crease by CurrentBendAngle.")]
    [SerializeField] private Transform flap;
    [Tooltip("Card size in the rig's local units.")]
    [SerializeField] private Vector2 cardSize = new Vector2(0.63f, 0.88f);
    [Tooltip("Half-size of the card on the host panel, as a fraction of the panel's half-size.")]
    [SerializeField] private Vector2 cardPanelExtent = new Vector2(0.45f, 0.63f);
    [Tooltip("How far in from an edge a press still grabs it, as a fraction of the card size.")]
    [SerializeField, Range(0.05f, 0.5f)] private float grabBand = 0.3f;
    [Tooltip("Peel amount past which a release completes the reveal.")]
    [SerializeField, Range(0.1f, 1f)] private float revealThreshold = 0.6f;
    [SerializeField] private float maxBendAngle = 180f;
    [SerializeField] private float autoCompleteSeconds = 0.25f;
    [SerializeField] private float settleSeconds = 0.2f;

    public UnityEvent OnFullyRevealed = new UnityEvent();
    public UnityEvent OnPeekStarted = new UnityEvent();
    public UnityEvent OnPeekReleased = new UnityEvent();
    public UnityEvent OnAutoRevealStarted = new UnityEvent();

    public bool EnablePointerPolling { get; set; }
    public bool LogPointerDiagnostics { get; set; }

    public bool IsDragging { get; private set; }
    public bool IsFullyRevealed { get; private set; }
    public bool IsAutoCompleting { get; private set; }
    public bool IsReviewScrubbing { get; private set; }
    public float PeekNormalized { get; private set; }
    public float CurrentBendAngle => PeekNormalized * maxBendAngle;

    /// <summary>
    /// The flap turns about an axis through the rig, so no point of the card leaves the circle of
    /// its half-diagonal.
    /// </summary>
    public float SweptRadiusWorld
    {
        get
        {
            Vector3 scale = transform.lossyScale;
            return cardSize.magnitude * 0.5f * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }

    private Camera _hostCamera;
    private RectTransform _hostPanel;
    private PeekAnchor _anchor;
    private Vector2 _grabPoint;

    // The running settle or auto-complete: PeekNormalized moves from _animFrom to _animTo.
    private bool _animating;
    private float _animFrom;
    private float _animTo;
    private float _animSeconds;
    private float _animElapsed;

    public void ConfigureHost(Camera renderCamera, RectTransform panel)
    {
        _hostCamera = renderCamera;
        _hostPanel = panel;
    }

    /// <summary>
    /// Grabs the card when the press lands inside it and near a side. A running auto-complete
    /// cannot be grabbed.
    /// </summary>
    public bool TryBeginPeek(Vector2 screenPosition)
    {
        if (!enabled || IsDragging || IsAutoCompleting || !TryGetCardPoint(screenPosition, out Vector2 point))
            return false;

        if (Mathf.Abs(point.x) > 0.5f || Mathf.Abs(point.y) > 0.5f || !TryPickAnchor(point, out PeekAnchor anchor))
            return false;

        _animating = false;
        _grabPoint = point;
        IsDragging = true;
        if (IsFullyRevealed)
        {
            IsReviewScrubbing = true;
        }
        else
        {
            _anchor = anchor;
            OnPeekStarted.Invoke();
        }

        if (LogPointerDiagnostics)
            Debug.Log($"[RiverCardSqueeze] grab {anchor} at {point} review={IsReviewScrubbing} camera={(_hostCamera != null ? _hostCamera.name : "none")}", this);
        return true;
    }

    public void UpdatePeek(Vector2 screenPosition)
    {
        if (!IsDragging || !TryGetCardPoint(screenPosition, out Vector2 point))
            return;

        // Depth is measured along the peel direction in card sizes: crossing the whole card is a
        // full peel.
        Vector2 moved = point - _grabPoint, inward = InwardDirection(_anchor);
        float depth = Mathf.Clamp01(moved.x * inward.x + moved.y * inward.y);
        SetPeek(IsReviewScrubbing ? 1f - depth : depth);
    }

    public void EndPeek()
    {
        if (!IsDragging)
            return;

        IsDragging = false;
        if (LogPointerDiagnostics)
            Debug.Log($"[RiverCardSqueeze] release peek={PeekNormalized:0.00} review={IsReviewScrubbing}", this);

        if (IsReviewScrubbing)
        {
            // A revealed card stays revealed: it only settles back open.
            IsReviewScrubbing = false;
            Animate(1f, settleSeconds);
            return;
        }

        OnPeekReleased.Invoke();
        if (PeekNormalized >= revealThreshold)
            StartAutoComplete(autoCompleteSeconds);
        else
            Animate(0f, settleSeconds);
    }

    /// <summary>
    /// Peels the card open from the given side without a drag. Zero seconds opens it at once.
    /// </summary>
    public void BeginAutoReveal(PeekAnchor anchor, float seconds)
    {
        if (IsFullyRevealed || IsAutoCompleting)
            return;

        IsDragging = false;
        IsReviewScrubbing = false;
        _anchor = anchor;
        OnAutoRevealStarted.Invoke();
        StartAutoComplete(seconds);
    }

    /// <summary>
    /// Opens the card fully at once, ending any drag or animation.
    /// </summary>
    public void SnapToRevealed()
    {
        IsDragging = false;
        IsReviewScrubbing = false;
        _animating = false;
        SetPeek(1f);
        MarkRevealed();
    }

    private void Update()
    {
        if (EnablePointerPolling)
            PollPointer();

        if (!_animating)
            return;

        _animElapsed += Time.deltaTime;
        float t = _animSeconds <= 0f ? 1f : Mathf.Clamp01(_animElapsed / _animSeconds);
        SetPeek(Mathf.Lerp(_animFrom, _animTo, t));
        if (t < 1f)
            return;

        _animating = false;
        if (IsAutoCompleting)
            MarkRevealed();
    }

    private void PollPointer()
    {
        Vector2 mouse = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
            TryBeginPeek(mouse);
        else if (Input.GetMouseButton(0))
            UpdatePeek(mouse);
        else if (Input.GetMouseButtonUp(0))
            EndPeek();
    }

    private void StartAutoComplete(float seconds)
    {
        IsAutoCompleting = true;
        if (seconds <= 0f)
        {
            SnapToRevealed();
            return;
        }

        Animate(1f, seconds);
    }

    private void Animate(float target, float seconds)
    {
        _animFrom = PeekNormalized;
        _animTo = target;
        _animSeconds = seconds;
        _animElapsed = 0f;
        _animating = true;
    }

    private void MarkRevealed()
    {
        IsAutoCompleting = false;
        if (IsFullyRevealed)
            return;

        IsFullyRevealed = true;
        OnFullyRevealed.Invoke();
    }

    private void SetPeek(float value)
    {
        PeekNormalized = Mathf.Clamp01(value);
        if (flap == null)
            return;

        // The rotation of CurrentBendAngle about the crease axis, as a unit quaternion.
        float halfAngle = CurrentBendAngle * 0.5f * Mathf.Deg2Rad;
        Vector3 axis = CreaseAxis(_anchor) * Mathf.Sin(halfAngle);
        flap.localRotation = new Quaternion(axis.x, axis.y, axis.z, Mathf.Cos(halfAngle));
    }

    /// <summary>
    /// The pointer on the card, in card sizes from its centre: the card spans -0.5..0.5 on both
    /// axes.
    /// </summary>
    private bool TryGetCardPoint(Vector2 screenPosition, out Vector2 point)
    {
        point = default;
        if (_hostPanel == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(_hostPanel, screenPosition, null, out Vector2 local))
            return false;

        Rect rect = _hostPanel.rect;
        Vector2 cardHalfSize = Vector2.Scale(rect.size * 0.5f, cardPanelExtent);
        if (cardHalfSize.x <= 0f || cardHalfSize.y <= 0f)
            return false;

        Vector2 fromCentre = local - rect.center;
        point = new Vector2(fromCentre.x / cardHalfSize.x, fromCentre.y / cardHalfSize.y) * 0.5f;
        return true;
    }

    /// <summary>
    /// Near the bottom and a side at once grabs that bottom corner; otherwise the nearest side
    /// within the grab band.
    /// </summary>
    private bool TryPickAnchor(Vector2 point, out PeekAnchor anchor)
    {
        float toLeft = point.x + 0.5f, toRight = 0.5f - point.x, toBottom = point.y + 0.5f, toTop = 0.5f - point.y;
        bool nearBottom = toBottom <= grabBand;
        if (nearBottom && toLeft <= grabBand) { anchor = PeekAnchor.BottomLeft; return true; }
        if (nearBottom && toRight <= grabBand) { anchor = PeekAnchor.BottomRight; return true; }

        float nearest = Mathf.Min(Mathf.Min(toLeft, toRight), Mathf.Min(toBottom, toTop));
        anchor = nearest == toLeft ? PeekAnchor.Left
            : nearest == toRight ? PeekAnchor.Right
            : nearest == toBottom ? PeekAnchor.Bottom
            : PeekAnchor.Top;
        return nearest <= grabBand;
    }

    private static Vector2 InwardDirection(PeekAnchor anchor)
    {
        switch (anchor)
        {
            case PeekAnchor.Left: return Vector2.right;
            case PeekAnchor.Right: return -Vector2.right;
            case PeekAnchor.Bottom: return Vector2.up;
            case PeekAnchor.Top: return -Vector2.up;
            case PeekAnchor.BottomLeft: return new Vector2(1f, 1f).normalized;
            default: return new Vector2(-1f, 1f).normalized;
        }
    }

    /// <summary>
    /// The crease runs across the peel direction, so the flap turns about the in-plane axis at
    /// right angles to it.
    /// </summary>
    private static Vector3 CreaseAxis(PeekAnchor anchor)
    {
        Vector2 inward = InwardDirection(anchor);
        return new Vector3(-inward.y, inward.x, 0f);
    }
}
