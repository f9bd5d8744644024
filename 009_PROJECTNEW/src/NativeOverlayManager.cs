/*
 * A Unity MonoBehaviour exposing a public, parameterless HideOverlayLoader method.
 */
using UnityEngine;

public class NativeOverlayManager : MonoBehaviour
{
    public void HideOverlayLoader()
    {
    }
}
