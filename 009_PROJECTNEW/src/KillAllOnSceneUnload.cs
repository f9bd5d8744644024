/*
 * While enabled, every scene unload kills all DOTween tweens without completing them and clears
 * PlayerAvatarStore; disabling the component unsubscribes the static handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KillAllOnSceneUnload : MonoBehaviour
{
    private void OnEnable()
    {
        SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
    }

    private static void SceneManagerOnSceneUnloaded(Scene scene)
    {
        DOTween.KillAll(false);
        PlayerAvatarStore.Clear();
    }

    private void OnDisable()
    {
        SceneManager.sceneUnloaded -= SceneManagerOnSceneUnloaded;
    }
}
