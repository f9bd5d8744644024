/*
 * Shows a border effect by spawning a fresh copy of a prefab under this object and fading its
 * CanvasGroup in, and destroys it when toggled off. A static field exposes this instance from
 * Awake until OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class GameBorderEffectHandler : MonoBehaviour
{
    [SerializeField] private GameObject gameWindowAnimPrefabObject = null;
    private CanvasGroup mainCG;
    public static GameBorderEffectHandler gameBorderEffectHandler;

    private void Awake()
    {
        gameBorderEffectHandler = this;
    }

    private void OnDestroy()
    {
        gameBorderEffectHandler = null;
    }

    public void Toggle(bool toggleValue)
    {
        if (toggleValue)
        {
            SetupMainCG();
            mainCG.DOFade(1, AnimConstants.easeInSpeed);
        }
        else
        {
            DeleteCurrentMainCG();
        }
    }

    private void SetupMainCG()
    {
        // Destroys any existing copy first, so calling Toggle(true) twice still leaves one effect.
        DeleteCurrentMainCG();
        mainCG = Instantiate(gameWindowAnimPrefabObject, transform).GetComponent<CanvasGroup>();
    }

    private void DeleteCurrentMainCG()
    {
        if (mainCG == null)
        {
            return;
        }
        Destroy(mainCG.gameObject);
    }
}
