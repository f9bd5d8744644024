/*
 * Declares an empty PopupButton class with no members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Prefabs.Overlays.Generic_Modal_Component
{
    public class PopupButton
    {
    }
}
