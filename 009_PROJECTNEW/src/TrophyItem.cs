/*
 * Shows one trophy in the cabinet strip. SetData stores the trophy and click callback, shows the
 * loader, starts a WebP download of the trophy image and sets the short name. The loader stays
 * until a non-null sprite arrives, and a click forwards the trophy with its sprite.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class TrophyItem : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text text;
    [SerializeField] private LoaderManager loader;
    
    private LobbyEventResponseModels.PlayerTrophy _playerTrophy;
    private Action<LobbyEventResponseModels.PlayerTrophy, Sprite> _playerTrophyCallback;

    private void DownloadAndSetImage()
    {
        // Only exceptions thrown while starting the download are caught, and the loader then stays
        // visible.
        try
        {
            if (!string.IsNullOrEmpty(_playerTrophy.Img))
            {
                ResourceDownloader.DownloadImageWebP(_playerTrophy.Img, (sprite) =>
                {
                    // The item may be destroyed before the download finishes; Unity's null check
                    // makes the callback return in that case.
                    if (this == null || icon == null) return;
                    
                    if (!sprite.IsNull())
                    {
                        icon.sprite = sprite;
                        ShowLoader(false);
                    }
                });
            }
        }
        catch (Exception)
        {
            
        }
        
    }

    private void SetText()
    {
        text.SetText(_playerTrophy.ShortName);
    }

    public void SetData(LobbyEventResponseModels.PlayerTrophy playerTrophy, Action<LobbyEventResponseModels.PlayerTrophy, Sprite> playerTrophyCallback)
    {
        _playerTrophy  = playerTrophy;
        _playerTrophyCallback = playerTrophyCallback;
        ShowLoader(true);
        DownloadAndSetImage();
        SetText();
    }
    
    private void ShowLoader(bool show)
    {
        loader.IsShowLoader(show);
        icon.gameObject.SetActive(!show);
    }

    public void OnClickTrophy()
    { 
        // A click does nothing while the icon has no sprite.
        if(icon.sprite!=null)
            _playerTrophyCallback?.Invoke(_playerTrophy, icon.sprite);
    }

    /// <summary>
    /// The icon's sprite and texture are destroyed with the item, because assets created at runtime
    /// are not freed when their GameObject goes.
    /// </summary>
    private void OnDestroy()
    {
        if(icon.sprite!=null)
            if(icon.sprite.texture != null)
            {
                Destroy(icon.sprite.texture);
                Destroy(icon.sprite);
            }
    }
}
