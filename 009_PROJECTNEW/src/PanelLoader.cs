/*
 * Shows a spinning loader: ShowLoader activates the object and starts an endless linear rotation
 * tween on the loader RectTransform, and HideLoader kills that tween and deactivates the object.
 */
using DG.Tweening;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class PanelLoader : MonoBehaviour
{
    private float _rotationAmount = 360f;
    [SerializeField] private float _duration = 1f;
    [SerializeField] private RectTransform loader;

    private Tween _tween;

    private void StartRotation()
    {
        // Ensure duration is set to 1 if it is not positive
        if (_duration <= 0)
        {
            // Any zero or negative duration falls back to one second per turn.
            _duration = 1f;
        }

        // The previous tween is killed so repeated ShowLoader calls don't stack spins.
        if (_tween != null && _tween.IsActive())
        {
            _tween.Kill(false);
        }

        // Incremental loops add 360 degrees on each cycle, and FastBeyond360 makes it turn a full
        // circle rather than take the shortest path, giving one turn per _duration seconds.
        _tween = loader.DORotate(new Vector3(0f, 0f, _rotationAmount), _duration, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear)
                        .SetLoops(-1, LoopType.Incremental); // Set the number of loops to -1 for infinite looping
    }

    public void ShowLoader()
    {
        gameObject.SetActive(true);
        StartRotation();
    }

    public void HideLoader()
    {
        try
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so a
            // call on a destroyed loader returns here.
            if (this == null || gameObject == null)
            {
                return;
            }

            // Safe tween cleanup
            if (_tween != null && _tween.IsActive() && _tween.IsComplete() == false)
            {
                _tween.Kill(false);
            }

            // Safe GameObject deactivation
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }
        catch (System.Exception ex)
        {
            // Exceptions are logged and not rethrown, so hiding never throws to the caller.
            UnityLogger.Instance.LogWithFunctionName($"Exception in HideLoader: {ex}", nameof(HideLoader), false);
        }
    }
}
