using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Handles button lock/unlock by assigning click listeners.
/// </summary>
public class LoaderButton : MonoBehaviour
{
    [Header("Button Loader Manager")]
    [SerializeField] private LoaderManager loader;

    [Header("On loading object need to hide")]
    [SerializeField] private GameObject contentObject;

    [Header("Button")]
    [SerializeField] private Button button;

    [Header("Rotation Settings")]
    [SerializeField] private float rotationDuration = 0.8f;

    private void Start()
    {
        // The button begins in its idle state: spinner off, content visible, interactable.
        StopLoading();
    }

    private void OnDisable()
    {
        if (loader)
        {
            // The spinner is hidden whenever this object is disabled, so it is not still showing
            // when the object is re-enabled.
            loader.IsShowLoader(false); 
        }
    }

    /// <summary>
    /// Adds a click listener to the button.
    /// </summary>
    public void AddListener(Action onClick)
    {
        if (button != null)
        {
            // The listener registered is onClick.Invoke, a delegate built from onClick.
            // RemoveListener passes the same kind of delegate and relies on delegate equality for
            // a match.
            button.onClick.AddListener(onClick.Invoke);
        }
    }

    /// <summary>
    /// Removes a click listener from the button.
    /// </summary>
    public void RemoveListener(Action onClick)
    {
        if (button != null)
        {
            button.onClick.RemoveListener(onClick.Invoke);
        }
    }

    /// <summary>
    /// Removes all click listeners from the button.
    /// </summary>
    public void RemoveAllListeners()
    {
        button?.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Sets the button interactable state.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        if (button != null)
        {
            button.interactable = interactable;
        }
    }

    /// <summary>
    /// Starts loading state - disables button and shows spinner.
    /// </summary>
    public void StartLoading()
    {
        SetInteractable(false);

        // Hide local player content if assigned
        if (contentObject != null)
        {
            // The content is hidden while loading so the spinner replaces it visually.
            contentObject.SetActive(false);
        }

        if (loader)
        {
            loader.IsShowLoader(true);
        }
    }

    /// <summary>
    /// Stops loading state - enables button and hides spinner.
    /// </summary>
    public void StopLoading()
    {
        if (loader)
        {
            loader.IsShowLoader(false);
        }

        // Restore local player content if needed
        if (contentObject != null)
        {
            contentObject.SetActive(true);
        }

        SetInteractable(true);
    }
}
