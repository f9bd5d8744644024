/*
 * Holds the inspector-set tint and animation settings and exposes one cached instance: TableScope
 * is tried first, then a scene search. A null result is not kept, so the next call looks it up
 * again.
 */
using _PROJECT_NEW.Scripts.Composition;
using Sirenix.OdinInspector;
using UnityEngine;

public class Data : SerializedMonoBehaviour
{
    [Header("Settings")]
    public Color tintColor;
    public bool enableAnimations;

    private static Data _instance;
    public static Data Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            if (TableScope.TryGet(out Data scoped))
            {
                return _instance = scoped;
            }

            return _instance = FindObjectOfType<Data>();
        }
    }

}
