/*
 * Swaps the sprite on this object's Image whenever the table theme changes, fading to half opacity
 * and back, then frees the sprite it replaced and requests a garbage collection. It attaches to
 * the static theme hook in Awake and detaches in OnDestroy.
 */
using System;
using _PROJECT_NEW.Scripts.MemoryOptimization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TableThemeListener : MonoBehaviour
{
    private Image image;
    private Sprite lastLoadedSprite; 
    private void Awake()
    {
        image = GetComponent<Image>();
        ThemeComponent.OnTableThemeUpdate += OnTableThemeUpdate;
    }

    private void OnDestroy()
    {
        ThemeComponent.OnTableThemeUpdate -= OnTableThemeUpdate;
    }
    
    private void OnTableThemeUpdate(Sprite tableSprite)
    {
        if (tableSprite == null)
        {
            return;
        }

        // Completing earlier tweens first runs a pending swap's OnComplete, so an older sprite is
        // applied and cleaned up before this fade starts.
        image.DOKill(true);
        image.DOFade(0.5f, AnimConstants.easeInSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (tableSprite != null)
            {
                image.sprite = tableSprite;
            }
                
            image.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
            // If the same sprite arrives twice, it is not destroyed while it is still shown.
            if (lastLoadedSprite != tableSprite)
            {
                ResourceDownloader.DestroyOwnedSprite(lastLoadedSprite); 
                lastLoadedSprite = tableSprite; 
            }
                
            MemoryCleanUp();
        });
    }

    private void MemoryCleanUp()
    {
        try
        {
            MemoryCleanupManager memoryCleanupManager = _PROJECT_NEW.Scripts.Composition.Scoped.Get<MemoryCleanupManager>();
            if (memoryCleanupManager != null)
            {
                memoryCleanupManager.GCCollectNow();
            }
        }
        catch (Exception e)
        {
            _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Error($"Error during memory cleanup: {e.Message}", false);
        }
    }
}
