/*
 * Polls the mouse every 0.1 seconds while enabled and raises OnMouseInRect with true when the
 * pointer lies inside any of the assigned rects, false otherwise. The event fires on every tick,
 * not only on change; disabling stops the polling and enabling restarts it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PelvaTec.Util
{
    public class MouseInRectUtil : MonoBehaviour
    {
        [Header("Avoid adding more then 4-5")] [SerializeField]
        private RectTransform[] rects;

        private Camera mainCam;
        private WaitForSeconds _wait;
        /// <summary>
        /// Read only once in Awake to build the shared wait, so changing it afterwards has no
        /// effect.
        /// </summary>
        private float updateInterval = 0.1f;

        public UnityEvent<bool> OnMouseInRect;

        private void Awake()
        {
            // Camera.main is captured once and used for every screen-point test.
            mainCam = Camera.main;
            _wait = new WaitForSeconds(updateInterval);
        }

        private void OnEnable()
        {
            StartCoroutine(UpdateDistanceRoutine());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private void OnDestroy()
        {
            OnMouseInRect.RemoveAllListeners();
            StopAllCoroutines();
        }

        IEnumerator UpdateDistanceRoutine()
        {
            while (true)
            {
                var isMouseInRange = false;
                Vector3 mousePos = Input.mousePosition;
                foreach (var t in rects)
                {
                    // Stops at the first rect that contains the pointer; later rects are not
                    // checked.
                    if (RectTransformUtility.RectangleContainsScreenPoint(t, mousePos, mainCam))
                    {
                        isMouseInRange = true;
                        break;
                    }
                }

                OnMouseInRect?.Invoke(isMouseInRange);
                yield return _wait;
            }
        }
    }
}
