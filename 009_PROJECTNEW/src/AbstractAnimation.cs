using System.Collections;
using UnityEngine;

/// <summary>
/// Base for an animation that can play animated or jump to its end state, with IsFinished showing
/// which state it is in.
/// </summary>
public abstract class AbstractAnimation : MonoBehaviour
{
    private Coroutine _animationCoroutine = default;
    private bool _isFinished = default;

    public bool IsFinished { get => _isFinished; }

    private void Update()
    {
        // Never set back to null when the animation ends, so for a coroutine run IsFinished is set
        // by the run itself, and turns true here on the next Update if StartCoroutine returned null.
        if (_animationCoroutine == null)
            _isFinished = true;
    }

    /// <summary>
    /// With withAnimation false the end state is applied in the same frame and IsFinished is true
    /// at once.
    /// </summary>
    public void Play(bool withAnimation = true)
    {
        if (withAnimation)
        {
            _isFinished = false;
            _animationCoroutine = StartCoroutine(RunAnimation());
        }
        else
        {
            PlayInstant();
            _isFinished = true;
        }
    }

    private IEnumerator RunAnimation()
    {
        yield return PlayAnimation();
        _isFinished = true;
    }

    protected abstract IEnumerator PlayAnimation();

    protected abstract void PlayInstant();
}
