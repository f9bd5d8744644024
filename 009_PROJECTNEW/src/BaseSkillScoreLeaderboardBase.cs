/*
 * Base for a leaderboard screen. On Awake it points its canvas at the shared main camera and asks
 * the subclass to start fetching data, and Start then shows the loader until the subclass hides
 * it. The back handler plays a tap sound and destroys the whole screen object, so a subclass can
 * close itself by calling it.
 */
using DTT.Utils.Extensions;
using TMPro;
using UnityEngine;
using VGExtension;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using Random = System.Random;

public abstract class BaseSkillScoreLeaderboardBase : MonoBehaviour
{
    [SerializeField] protected LoaderManager loader;
    [SerializeField] protected Canvas canvas;
    
    protected virtual void Awake()
    {
        SetCanvasCamera();
        FetchLeaderboard();
    }

    protected virtual void Start()
    {
        ShowLoader(true);
    }

    protected abstract void FetchLeaderboard();

    protected void SetCanvasCamera()
    {
        if(!canvas) return;
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = GenericMonoSingleton<ScriptReferenceManager>.Instance.MainCamera;
    }

    protected void ShowLoader(bool show)
    {
        loader.IsShowLoader(show);
    }

    public virtual void OnClickBackBtn()
    {
        Scoped.Get<SoundComponent>().PlayButtonTapSound();
        Destroy(gameObject);
    }
}
