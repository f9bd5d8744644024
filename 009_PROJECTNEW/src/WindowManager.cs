/*
 * In player builds, spawns the window controller prefab as a child of this object when no
 * WindowController exists yet, and keeps it across scene loads.
 */
using UnityEngine;


public class WindowManager : MonoBehaviour
{
    [SerializeField]
    private GameObject windowController;

    private void Awake()
    {
        if(Application.isEditor) 
            return;

        if (WindowController.Instance != null) 
            return;
        
        Instantiate(windowController, this.transform);
        DontDestroyOnLoad(this);

    }
}
