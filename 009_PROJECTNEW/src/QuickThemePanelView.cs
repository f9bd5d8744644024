/*
 * Opens a floating theme picker when the user right-clicks empty screen space, and lets them
 * browse themes with the arrow keys. Update drives this each frame: it checks whether theme
 * changes are allowed, watches for a right-click, and while the panel is visible fills it lazily
 * with one QuickThemeElement per theme and reads keyboard input. The arrow keys move the outline
 * at once, but the theme is applied only after a short delay through a single restartable
 * coroutine. When the table theme changes elsewhere, the ThemeComponent event re-highlights the
 * matching element. listedThemes and selectedThemeIndexInList are the state shared by all these
 * paths.
 */
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuickThemePanelView : MonoBehaviour
{
    GraphicRaycaster raycaster;
    [SerializeField] EventSystem eventSystem;
    [SerializeField] Canvas canvas;
    [SerializeField] RectTransform themePanel;
    [SerializeField] QuickThemeElement quickThemeUIPrefab;
    [SerializeField] Transform themeItemsListParent;
    [SerializeField] LoaderManager loaderManager;
    /// <summary>
    /// The list stays empty until the panel is first shown with theme data present, and an empty
    /// list is the signal to populate it.
    /// </summary>
    List<QuickThemeElement> listedThemes;
    Button backGroundButton;
    Image panelBackground;
    RectTransform canvasRectTransform;
    
    /// <summary>
    /// Indexes listedThemes, which is filled in the same order as
    /// TableDataManager.ThemeData.Themes, so one index serves both.
    /// </summary>
    int selectedThemeIndexInList;
    bool firstThemeImageLoaded;

    Coroutine _themeLoadCoroutine;
    const float ThemeLoadDelay = 0.4f; // seconds before applying theme

    private Camera mainCam;

    void Awake()
    {
        mainCam = Camera.main; // Caching once
    }

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        // When this check is true, no fields are set up and no listeners are added. OnDestroy
        // repeats the same check to skip removing them.
        if (TableDataManager.IsAllInFold()) return;

        listedThemes = new List<QuickThemeElement>();
        canvasRectTransform = canvas.GetComponent<RectTransform>();
        backGroundButton = GetComponent<Button>();
        panelBackground = GetComponent<Image>();
        raycaster = canvas.GetComponent<GraphicRaycaster>();
        backGroundButton.onClick.AddListener(HideThemePanel);
        ThemeComponent.OnTableThemeUpdate += OnUpdateThemeFromTableSettings;
    }

    void AddThemeItemsInPanel()
    {
        // Resetting the flag lets the loader be hidden again by the first image of this batch.
        firstThemeImageLoaded = false;
        for (int i = 0; i < TableDataManager.ThemeData.Themes.Count; i++)
        {
            var themeItem = Instantiate(quickThemeUIPrefab, themeItemsListParent);
            themeItem.InitializeThemeInUI(this, TableDataManager.ThemeData.Themes[i].Key, OnFirstThemeImageLoaded);
            listedThemes.Add(themeItem);
        }
    }

    void OnFirstThemeImageLoaded()
    {
        // Each element reports its own image load, and only the first report hides the loader.
        if (firstThemeImageLoaded) return;
        firstThemeImageLoaded = true;
        if (loaderManager)
        {
            loaderManager.IsShowLoader(false);
        }
    }

    private void OnUpdateThemeFromTableSettings(Sprite sprite)
    {
        // Theme updates that arrive before the panel is populated are ignored, because there are
        // no outlines to move yet.
        if (listedThemes.Count == 0)  return;
        LobbyTrackEventManager.GameThemeApplied();
        DisableSelectedThemeOutlines();
        GetCurrentAppliedTheme();
    }
    
    void GetCurrentAppliedTheme()
    {        
        // Finds the theme whose primary path equals the currently applied table theme. If none
        // matches, the previous index is kept.
        for (int i = 0; i < TableDataManager.ThemeData.Themes.Count; i++)
        {
            var themePath = TableDataManager.GetThemePaths(TableDataManager.ThemeData.Themes[i]).Item1;

            if (ThemeComponent.CurrentTableTheme == themePath)
            {
                selectedThemeIndexInList = i;
                break;
            }
        }

        if (listedThemes.Count > selectedThemeIndexInList)
        {
            listedThemes[selectedThemeIndexInList].ToggleOutlineComponent(true);
        }
    }

    private void OnDestroy()
    {
        if (TableDataManager.IsAllInFold()) return;

        if (backGroundButton != null)
        {
            backGroundButton.onClick.RemoveListener(HideThemePanel);
        }

        ThemeComponent.OnTableThemeUpdate -= OnUpdateThemeFromTableSettings;
    }

    void Update()
    {
        // Nothing runs, not even right-click detection, while theme changes are not allowed.
        if (!TableDataManager.ThemeChangeAllowed()) return;

        HandleRightClick();

        if (!IsPanelVisible()) return;

        // Populates the panel here as well, covering the case where it became visible before any
        // theme data existed.
        if (listedThemes.Count == 0)
        {
            if (TableDataManager.ThemeData?.Themes != null)
            {
                AddThemeItemsInPanel();
                GetCurrentAppliedTheme();
            }
        }

        HandleKeyboardInput();
    }

    void HandleRightClick()
    {
        if (Input.GetMouseButtonDown(1) && TableDataManager.IsQuckThemePanelAllowed()) // Right-click
        {
            DetectRightClick(Input.mousePosition);
        }
    }

    void HandleKeyboardInput()
    {
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Return))
        {
            HideThemePanel();
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            // Right moves only if a next element exists. The outline updates immediately, while
            // the theme load is deferred.
            if (listedThemes.Count > selectedThemeIndexInList + 1)
            {
                selectedThemeIndexInList++;
                DisableSelectedThemeOutlines();
                listedThemes[selectedThemeIndexInList].ToggleOutlineComponent(true);
                ScheduleThemeLoad(selectedThemeIndexInList);
            }
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (selectedThemeIndexInList > 0)
            {
                selectedThemeIndexInList--;
                DisableSelectedThemeOutlines();
                listedThemes[selectedThemeIndexInList].ToggleOutlineComponent(true);
                ScheduleThemeLoad(selectedThemeIndexInList);
            }
        }
    }
    
    /// <summary>
    /// Stopping the previous coroutine first means only the latest selection gets applied. For
    /// example, pressing Right three times within 0.4 s loads only the third theme, 0.4 s after the
    /// last press.
    /// </summary>
    void ScheduleThemeLoad(int index)
    {
        if (_themeLoadCoroutine != null)
        {
            StopCoroutine(_themeLoadCoroutine);
        }
        _themeLoadCoroutine = StartCoroutine(ThemeLoadDelayed(index));
    }

    IEnumerator ThemeLoadDelayed(int index)
    {
        yield return new WaitForSeconds(ThemeLoadDelay);
        listedThemes[index].UpdateTheme();
        _themeLoadCoroutine = null;
    }
    
    bool IsPanelVisible()
    {
        return themePanel.gameObject.activeInHierarchy;
    }

    void DetectRightClick(Vector2 screenPosition)
    {
        PointerEventData pointerData = new PointerEventData(eventSystem) { position = screenPosition };
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);
        // The panel opens only when the click hit no UI element, so right-clicks on existing UI
        // are left alone.
        if (results.Count == 0) // Check if middle UI was not clicked
        {
            PlacePanelAtPosition(screenPosition);
        }
    }

    void PlacePanelAtPosition(Vector2 screenPosition)
    {        
        LobbyTrackEventManager.GameThemeSettingsClicked();

        // Converts the screen point into the canvas rect's local space.
        // ComputeCorrectPositionToPlace compares this point against half the canvas size, which
        // treats the local origin as the canvas center.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, screenPosition, mainCam, out var localPosition);

        if (!canvasRectTransform.rect.Contains(localPosition))
        {
            UnityLogger.Instance.Log("Image is out of canvas bounds!", false);
            return;
        }

        // Populate theme items when the panel is about to open, in case
        // theme data was not yet available earlier.
        if (TableDataManager.ThemeData?.Themes != null && listedThemes.Count == 0)
        {
            AddThemeItemsInPanel();
            GetCurrentAppliedTheme();
        }

        if (loaderManager)
        {
            // Shows the loader while no thumbnail has arrived yet. OnFirstThemeImageLoaded hides
            // it later.
            loaderManager.IsShowLoader(!firstThemeImageLoaded);
        }
        var correctPosition = ComputeCorrectPositionToPlace(localPosition, canvasRectTransform.sizeDelta, themePanel.sizeDelta);
        themePanel.anchoredPosition = correctPosition;
        themePanel.gameObject.SetActive(true);
        panelBackground.enabled = true;
    }

    /// <summary>
    /// Shifts the panel by half its size away from the click. It goes left of the click when click
    /// plus panel width would pass the right half-width, and up when click minus panel height would
    /// pass the bottom. For example, with a 1920x1080 canvas, a 400x300 panel and a click at (800,
    /// -400): 1200 &gt; 960 gives x = 600, and -700 &lt; -540 gives y = -250.
    /// </summary>
    Vector2 ComputeCorrectPositionToPlace(Vector2 localPosition, Vector2 canvasSize, Vector2 imageSize)
    {
        var correctPosition = Vector2.zero;

        if (localPosition.x + imageSize.x > canvasSize.x / 2)
        {
            correctPosition.x = localPosition.x - (imageSize.x / 2);
        }
        else
        {
            correctPosition.x = localPosition.x + (imageSize.x / 2);
        }
        if (localPosition.y - imageSize.y < (-canvasSize.y / 2))
        {
            correctPosition.y = (localPosition.y + imageSize.y / 2);
        }
        else
        {
            correctPosition.y = (localPosition.y - imageSize.y / 2);
        }

        return correctPosition;
    }
    
    public void HideThemePanel()
    {
        if (IsPanelVisible())
        {
            // Cancels a pending delayed load, so closing the panel does not apply a theme the user
            // only browsed to.
            if (_themeLoadCoroutine != null)
            {
                StopCoroutine(_themeLoadCoroutine);
                _themeLoadCoroutine = null;
            }
            themePanel.gameObject.SetActive(false);
            panelBackground.enabled = false;
        }
    }

    /// <summary>
    /// Clears every outline. Callers then re-enable the outline of the selected element.
    /// </summary>
    public void DisableSelectedThemeOutlines()
    {
        foreach (var t in listedThemes)
        {
            t.ToggleOutlineComponent(false);
        }
    }
}
