/*
 * Sweeps a glint object across this UI element, over and over, while isRunning is set. Each pass
 * lerps the glint's world X from one width left of this transform to one width right over duration
 * seconds, puts it back at the start, then waits waitTime. OnEnable sets isRunning and starts the
 * routine. OnDisable clears it and stops all coroutines.
 */
using System.Collections;
using UnityEngine;

namespace _PROJECT_NEW.Components.Leaderboard {
    public class GlintEffect : MonoBehaviour {
        [SerializeField] private GameObject glint;

        [SerializeField] private float duration = 1.0f;
        [SerializeField] private float waitTime = 1.0f;
        private float width;
        private bool isRunning;

        void Start() {
            // The sweep offset on each side is the rect width plus a 60-unit margin, so a 200-wide
            // rect sweeps 260 each way.
            width = GetComponent<RectTransform>().rect.width + 60;
            StartCoroutine(GlintRoutine());
        }

        private void OnEnable() {
            isRunning = true;
            StartCoroutine(GlintRoutine());
        }

        private void OnDisable() {
            isRunning = false;
            StopAllCoroutines();
        }

        IEnumerator GlintRoutine() {
            while (isRunning) {
                float startTime = Time.time;
                // The start and end points are worked out again on every pass, so the sweep
                // follows the element if it has moved since the last pass.
                float startPositionX = transform.position.x - width;
                float endPositionX = transform.position.x + width;

                while (Time.time - startTime < duration) {
                    float elapsedTime = (Time.time - startTime) / duration;
                    float newX = Mathf.Lerp(startPositionX, endPositionX, elapsedTime);
                    glint.transform.position = new Vector3(newX, glint.transform.position.y, glint.transform.position.z);
                    yield return null;
                }

                glint.transform.position = new Vector3(startPositionX, glint.transform.position.y, glint.transform.position.z);

                yield return new WaitForSeconds(waitTime);
            }
        }
    }
}
