/*
 * Lazy singleton base for MonoBehaviours. On first access Instance tries TableScope, then falls
 * back to a scene search that includes inactive objects, calls OnSingletonAwake and caches the
 * result. OnDestroy clears the cache so that the next access resolves again.
 */
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class GenericMonoSingleton<T> : MonoBehaviour where T : GenericMonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Passing true to FindObjectOfType also finds components on inactive GameObjects.
                instance = TableScope.TryGet<T>(out T scoped) ? scoped : FindObjectOfType<T>(true);
                if (instance == null)
                {
                    UnityLogger.Instance.Log("Instance is not available for " + typeof(T).Name + ", attach the script in Scene", false);
                    return null;
                }
                if (instance != null)
                {
                    // This runs on each fresh resolution, so after a destroy and a new lookup it
                    // fires again for the new instance.
                    instance.OnSingletonAwake();
                }
            }
            return instance;
        }
    }

    protected virtual void OnSingletonAwake() { }

    protected virtual void OnDestroy()
    {
        instance = null;
    }
}
