/*
 * Shows one slide-in notification panel at a time, with an icon, an optional title, a timed
 * progress loader and type-specific buttons, and can instead host one instantiated custom view;
 * both share a single auto-hide timer. Show formats the message, picks icons, colors and buttons
 * from the NotificationType, slides the panel in and schedules AutoHideNotification, which Hide or
 * the close button can pre-empt. The same singleton keeps one reusable tooltip, created by the
 * first ShowToolTip and then moved, resized and hidden through the delegates and Adjust methods.
 * Start must run first: it wires the close button and delegates and records the resting Y that
 * every hide slides back to.
 */
using System;
using System.Collections;
using ElveFen.Localisation;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using VGExtension;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using Assets._PROJECT_NEW.Scripts.LobbyUtils.Params;


public class GenericNotificationComponent : GenericMonoSingleton<GenericNotificationComponent>
{
    /// <summary>
    /// Drives icon, loader colors and buttons in Show; FrameDrop shows the table-setting button and
    /// Tickets the redirect button in place of the close button, and None starts no loader.
    /// </summary>
    public enum NotificationType
    {
        Success,
        Error,
        Maintenance,
        FrameDrop,
        Tickets,
        None
    }

    [SerializeField] private RectTransform notificationPanel;
    [SerializeField] private TextMeshProUGUI notificationText;
    [SerializeField] private TextMeshProUGUI titleTextField;
    [SerializeField] private Button closeButton;
    [SerializeField] private GameObject successIcon;
    [SerializeField] private GameObject errorIcon;
    [SerializeField] private GameObject maintenanceIcon;
    [SerializeField] private GameObject ticketsIcon;
    [SerializeField] private UnityEngine.UI.RoundedLoaderUI loaderUI;
    [SerializeField] private Transform toolTipTransform;
    [SerializeField] private ToolTipGlobal toolTipPrefab;
    [SerializeField] private GameObject tableSetting;
    [SerializeField] private GameObject redirectButton;
    
    private ToolTipGlobal _toolTipScript;
    private NotificationType _notificationType;

    /// <summary>
    /// Set by Hide and cleared by each Show; AutoHideNotification skips Hide while it is set.
    /// </summary>
    private bool isManuallyClosed;
    /// <summary>
    /// At most one custom view exists, because ShowCustom and Show each destroy the previous one
    /// first.
    /// </summary>
    private GameObject customView;
    /// <summary>
    /// Anchored Y of the panel recorded in Start; hide slides return to it, so it is 0 if a hide
    /// runs before Start.
    /// </summary>
    private float _startYPos;

    /// <summary>
    /// Wired in Start to ShowToolTip and HideToolTip, so other code raises and hides the tooltip by
    /// invoking these delegates.
    /// </summary>
    public Action<string, Transform, ToolTipType> OnShowToolTip;
    public Action OnHideToolTip;

    private void Start()
    {
        closeButton.onClick.AddListener(Hide);
        loaderUI.Initialize();
        OnShowToolTip += ShowToolTip;
        OnHideToolTip += HideToolTip;
        _startYPos = notificationPanel.anchoredPosition.y;
    }

    /// <summary>
    /// The copy is parented to this object and returned. It shares the AutoHideNotification timer
    /// with Show, so a later Show cancels the timer and destroys the view; a duration of zero or
    /// less leaves it up until HideCustomView runs.
    /// </summary>
    public GameObject ShowCustom(GameObject customViewObject, float duration = -1f)
    {
        DestroyCurrentCustomView();
        customView = Instantiate(customViewObject, transform);
        CancelInvoke("AutoHideNotification");
        if (duration > 0)
        {
            Invoke("AutoHideNotification", duration);
        }

        return customView;
    }

    /// <summary>
    /// With the default 5 seconds the panel hides itself unless closed first; a duration of zero or
    /// less keeps it up until Hide runs.
    /// </summary>
    public void Show(string message, NotificationType type, float duration = 5f, string titleText = "")
    {  
        DestroyCurrentCustomView();
        _notificationType = type;
        // Order matters: the frame-drop check enables the close button for every non-FrameDrop
        // type, and the tickets check that follows hides it again for Tickets.
        CheckForFrameDropButton();
        CheckForTicketsRedirectButton();
        // Stops a running hide tween so its OnComplete cannot deactivate the panel that is being
        // shown again.
        notificationPanel.DOKill();
        notificationPanel.gameObject.SetActive(true);
        // Cleared so the auto-hide scheduled below will hide this notification.
        isManuallyClosed = false;

        // Format the message with line breaks and truncation
        message = ApplyLineBreaksAndTruncation(message, 75, 225);
        SyteNia.LanguageModule.SetTMP_FontAssetForLanguage(notificationText);
        notificationText.text = message;
        // Generates the text mesh now so the immediate layout rebuild below sees its size; the
        // coroutine repeats the rebuild a frame later.
        notificationText.ForceMeshUpdate();
        StartCoroutine(RebuildNextFrame());
        // A null or empty title hides the title field rather than showing blank text.
        if (string.IsNullOrEmpty(titleText))
        {
            titleTextField.gameObject.SetActive(false);
        }
        else
        {
            titleTextField.gameObject.SetActive(true);
            titleTextField.SetText(titleText);
        }

        // One icon is active for Success, Error, Maintenance or Tickets; FrameDrop and None show
        // no icon.
        successIcon.SetActive(type == NotificationType.Success);
        errorIcon.SetActive(type == NotificationType.Error);
        maintenanceIcon.SetActive(type == NotificationType.Maintenance);
        ticketsIcon.SetActive(type == NotificationType.Tickets);

        // Force an immediate layout update so that ContentSizeFitter recalculates
        LayoutRebuilder.ForceRebuildLayoutImmediate(notificationPanel);

        loaderUI.ResetLoader();
        loaderUI.SetAnimationDuration(duration);

        // Success and Tickets share one color pair, and Error, Maintenance and FrameDrop share
        // another; each of these runs the loader from 0 to 1 over the duration, while None passes
        // empty colors and leaves it reset.
        switch (type)
        {
            case NotificationType.Success:
                loaderUI.SetColors("#04292E", "#2CBA95");
                loaderUI.StartLoading(0f, 1f);
                break;
            case NotificationType.Error:
            case NotificationType.Maintenance:
            case NotificationType.FrameDrop:
                loaderUI.SetColors("#440818", "#F2404C");
                loaderUI.StartLoading(0f, 1f);
                break;
            case NotificationType.Tickets:
                loaderUI.SetColors("#04292E", "#2CBA95");
                loaderUI.StartLoading(0f, 1f);
                break;
            case  NotificationType.None:
                loaderUI.SetColors("", "");
                loaderUI.ResetLoader();
                break;
        }
        // Slides the panel to anchored Y 3 over 0.5 s; the timer starts at the same moment, so the
        // slide counts toward the duration.
        AnimNotificationView(notificationPanel);
        // Cancelling first leaves only one pending auto-hide, so a new notification restarts the
        // timer instead of being hidden early by an older one.
        CancelInvoke("AutoHideNotification");
        if (duration > 0)
        {
            Invoke("AutoHideNotification", duration);
        }
    }
    
    /// <summary>
    /// Called one frame later to not mess with UI Layout
    /// </summary>
    /// <returns></returns>
    private IEnumerator RebuildNextFrame()
    {
        Canvas.ForceUpdateCanvases();
        yield return null; // Wait one frame
        LayoutRebuilder.ForceRebuildLayoutImmediate(notificationPanel);
    }

    /// <summary>
    /// Inserts line breaks at space intervals and truncates to a max length.
    /// </summary>
    private string ApplyLineBreaksAndTruncation(string message, int breakAfter, int maxLength)
    {
        // Each inserted break replaces one character, so the length is unchanged before
        // truncation; a 300-character message becomes its first 225 characters plus "...", 228 in
        // all.
        message = InsertLineBreaks(message, breakAfter);
        if (message.Length > maxLength)
        {
            message = message.Substring(0, maxLength) + "...";
        }

        return message;
    }

    /// <summary>
    /// Walks forward in steps of breakAfter, turning the last space inside each window into a
    /// newline. With breakAfter 75 the first search covers indices 1 to 75; a space at 70 becomes
    /// '\n', and the next window ends at 70 + 1 + 75 = 146. Messages of 75 characters or fewer come
    /// back untouched.
    /// </summary>
    private string InsertLineBreaks(string message, int breakAfter)
    {
        if (message.Length <= breakAfter)
            return message;

        int nextIndex = breakAfter;

        while (nextIndex < message.Length)
        {
            // The count reduces to breakAfter, so the backward search spans indices nextIndex -
            // breakAfter + 1 through nextIndex.
            int spaceIndex = message.LastIndexOf(' ', nextIndex, nextIndex - (nextIndex - breakAfter));
            if (spaceIndex == -1)
                spaceIndex = nextIndex;

            message = message.Remove(spaceIndex, 1).Insert(spaceIndex, "\n");
            nextIndex = spaceIndex + 1 + breakAfter;
        }

        return message;
    }

    private void AnimNotificationView(RectTransform rectTransform)
    {
        rectTransform.DOAnchorPosY(3f, .5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Slides back to the recorded resting Y in 0.2 s and runs the callback only when the tween
    /// completes, so deactivation or destruction waits for the slide.
    /// </summary>
    private void RemoveNotificationView(RectTransform rectTransform, Action callBack)
    {
        rectTransform.DOAnchorPosY(_startYPos, .2f).SetEase(Ease.InOutBack)
            .OnComplete(() => { callBack?.Invoke(); });
    }

    /// <summary>
    /// The field is not cleared; later checks rely on Unity reporting a destroyed object as null.
    /// </summary>
    private void DestroyCurrentCustomView()
    {
        if (customView == null)
            return;
        Destroy(customView);
    }

    /// <summary>
    /// Runs from the shared timer: it hides the custom view if one exists, and it hides the panel
    /// unless Hide already ran since the last Show.
    /// </summary>
    private void AutoHideNotification()
    {
        if (customView != null)
        {
            HideCustomView();
        }

        if (!isManuallyClosed)
        {
            Hide();
        }
    }

    public void HideCustomView()
    {
        if (customView == null)
            return;
        RemoveNotificationView(customView.transform as RectTransform, DestroyCurrentCustomView);
    }

    public void Hide()
    {
        // Prevent calling deactivate if already deactive
        if (!notificationPanel.gameObject.activeSelf)
            return;
        // Set before the slide, so a pending auto-hide treats the panel as already closed.
        isManuallyClosed = true;
        loaderUI.ResetLoader();
        RemoveNotificationView(notificationPanel, () => { notificationPanel.gameObject.SetActive(false); });
    }

    private void ShowToolTip(string msg, Transform targetUIElement, ToolTipType type)
    {
        // Instantiated under toolTipTransform when IsNull reports it missing, then reused for
        // every later tooltip.
        if (_toolTipScript.IsNull())
            _toolTipScript = Instantiate(toolTipPrefab, toolTipTransform);

        var rect = targetUIElement.GetComponent<RectTransform>();
        var toolTipRect = _toolTipScript.GetToolTipRect();
        var target = rect.position;
        Vector2 localPosition;
        // The target's world position is used as a screen point (null camera) and converted into
        // the tooltip canvas's local space, which becomes the tooltip's anchored position.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_toolTipScript.GetCanvasRect(),
            RectTransformUtility.WorldToScreenPoint(null, target), null, out localPosition);
        _toolTipScript.GetToolTipRect().anchoredPosition = localPosition;
        _toolTipScript.ShowToolTipGlobal(msg, type);
    }

    /// <summary>
    /// Offsets the tooltip from where ShowToolTip put it, so (0, 20) moves it 20 units up. Like the
    /// other Adjust methods and HideToolTip, it needs a tooltip that ShowToolTip has already
    /// created.
    /// </summary>
    public void AdjustPositionByGivenFactor(Vector2 position)
    {
        var toolTipRect = _toolTipScript.GetToolTipRect();
        Vector2 newPos = toolTipRect.anchoredPosition;
        _toolTipScript.GetToolTipRect().anchoredPosition = new Vector2(newPos.x + position.x, newPos.y + position.y);
    }
    
    public void AdjustTipPositionByGivenFactor(Vector2 position)
    {
        var toolTipRect = _toolTipScript.GetTipRect();
        Vector2 newPos = toolTipRect.anchoredPosition;
        _toolTipScript.GetTipRect().anchoredPosition = new Vector2(newPos.x + position.x, newPos.y + position.y);
    }

    public void AdjustMaxWidth(float width)
    {
        _toolTipScript.SetMaxWidth(width);
    }
    public void AdjustMaxHeight(float height)
    {
        _toolTipScript.SetMaxHeight(height);
    }

    private void HideToolTip()
    {
        _toolTipScript.HideToolTip();
    }

    /// <summary>
    /// FrameDrop swaps the close button for the table-setting button; every other type shows the
    /// close button and hides table-setting.
    /// </summary>
    private void CheckForFrameDropButton()
    {
        tableSetting.SetActive(_notificationType == NotificationType.FrameDrop);
        closeButton.gameObject.SetActive(_notificationType != NotificationType.FrameDrop);
    }


    private void CheckForTicketsRedirectButton()
    {
        // The redirect button shows only for Tickets, which also hides the close button.
        redirectButton.SetActive(_notificationType == NotificationType.Tickets);
        if (_notificationType != NotificationType.Tickets)
            return;
        redirectButton.SetActive(true);
        closeButton.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        closeButton.onClick.RemoveAllListeners();
        base.OnDestroy();
    }

    /// <summary>
    /// Button handler: FrameDrop opens table settings on the game settings tab and leaves the
    /// notification up, Tickets hides it before opening the tickets dashboard, and other types do
    /// nothing.
    /// </summary>
    public void OnClickButton()
    {
        if (_notificationType == NotificationType.FrameDrop)
        {
            LobbyRedirectionManager.RedirectOnTableSettings(TableDataManager.GetTableSettingParams(TableSettingsTabs.GameSettings));
            return;
        }
        if (_notificationType == NotificationType.Tickets)
        {
            Hide();
            LobbyRedirectionManager.RedirectOnMyTicketsDashboard(new MyTicketsDashboardParams());
        }
    }
}
