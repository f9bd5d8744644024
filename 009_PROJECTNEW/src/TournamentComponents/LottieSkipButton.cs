/*
 * Gives table code the Button on this object, fetched with GetComponent on first access and cached
 * after.
 */
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.Composition;

namespace TournamentComponents
{
    [RequireComponent(typeof(Button))]
    public class LottieSkipButton : MonoBehaviour
    {
        private Button button;
        public Button Button => button == null ? button = GetComponent<Button>() : button;
    }
}
