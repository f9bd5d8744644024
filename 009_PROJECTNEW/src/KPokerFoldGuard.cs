using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

/// <summary>
/// Fold confirmation: when Check is currently available, folding opens the fold alert
/// popup instead of sending directly.
///
/// The left button confirms the fold; the right button chooses Check instead.
/// </summary>
public class KPokerFoldGuard : IKPokerFoldGuard
{
    private readonly Func<bool> _isCheckAvailable;
    private readonly Action _onCheckChosen;
    private readonly UnityEngine.Sprite _foldButtonSprite;
    private readonly UnityEngine.Sprite _checkButtonSprite;

    /// <summary>
    /// Both delegates may be null; a null check-availability function means Check is treated as
    /// unavailable.
    /// </summary>
    public KPokerFoldGuard(
        Func<bool> isCheckAvailable,
        Action onCheckChosen,
        UnityEngine.Sprite foldButtonSprite,
        UnityEngine.Sprite checkButtonSprite)
    {
        _isCheckAvailable = isCheckAvailable;
        _onCheckChosen = onCheckChosen;
        _foldButtonSprite = foldButtonSprite;
        _checkButtonSprite = checkButtonSprite;
    }

    public bool IsCheckAvailable => _isCheckAvailable != null && _isCheckAvailable();

    public void ConfirmFold(Action onConfirmed)
    {
        // The popup's left callback sends the fold and the right one takes Check; both close the
        // popup before acting.
        PopupManager.ShowPopUp(
            PopupManager.GetFoldAlertPopupData(),
            null,
            null,
            () =>
            {
                // The player accepts the fold.
                PopupManager.HidePopUp();
                // The popup is hidden first so the sent action runs with no fold alert open.
                onConfirmed?.Invoke();
            },
            () =>
            {
                // The player checks instead.
                PopupManager.HidePopUp();
                _onCheckChosen?.Invoke();
            },
            false,
            true,
            true,
            true,
            true,
            false,
            _foldButtonSprite,
            _checkButtonSprite,
            false);
    }

    public void Cancel()
    {
        // Only close the fold alert; another popup must stay open.
        if (PopupManager.CurrentPopupType == PopupType.FoldAlert)
        {
            PopupManager.HidePopUp();
        }
    }
}
