/*
 * Holds one chip's UI Image and swaps its sprite; StackingArea calls SetChipImage whenever it lays
 * chips into a stack.
 */
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Components.ChipsStack
{
    public class Chip : MonoBehaviour
    {
        [SerializeField]
        private Image chipImage;

        public void SetChipImage(Sprite sprite)
        {
            chipImage.sprite = sprite;
        }
    }
}
