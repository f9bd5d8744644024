/*
 * Maps each configured PopupHandlerType to a popup prefab and keeps at most one live instance per
 * type. It builds the map on Awake and listens to the static AppLevelEvents.ShowPopupType, so
 * raising that event (as InfoPopupPrompt does) spawns the matching popup under this object; the
 * popup later calls DestroyView on Okay or Close.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.UI_Components
{
    public class GenericInfoPopupListener : MonoBehaviour
    {
        [Serializable]
        private class InfoPopupEntry
        {
            public PopupHandlerType popupType;
            public GenericInfoPopup infoPopupPrefab;
        }

        [SerializeField] private List<InfoPopupEntry> infoPopups = new List<InfoPopupEntry>();
        /// <summary>
        /// Built only in Awake, so changes to infoPopups after that aren't reflected here.
        /// </summary>
        private readonly Dictionary<PopupHandlerType, GenericInfoPopup> prefabsByType =
            new Dictionary<PopupHandlerType, GenericInfoPopup>();
        /// <summary>
        /// Holds the spawned view per type; an entry may point at an already-destroyed object,
        /// which DestroyView handles.
        /// </summary>
        private readonly Dictionary<PopupHandlerType, GenericInfoPopup> activeViews =
            new Dictionary<PopupHandlerType, GenericInfoPopup>();

        private void Awake()
        {
            BuildLookup();
            AppLevelEvents.ShowPopupType += OnShowPopupType;
        }

        private void OnDestroy()
        {
            // Unsubscribes because the event is static and would otherwise keep calling into this
            // destroyed component.
            AppLevelEvents.ShowPopupType -= OnShowPopupType;
        }

        private void BuildLookup()
        {
            prefabsByType.Clear();

            foreach (var entry in infoPopups)
            {
                if (entry == null) continue;

                if (entry.infoPopupPrefab == null)
                {
                    UnityLogger.Instance.Log(
                        $"GenericInfoPopupListener: no popup prefab assigned for {entry.popupType}");
                    continue;
                }

                if (prefabsByType.ContainsKey(entry.popupType))
                {
                    UnityLogger.Instance.Log(
                        $"GenericInfoPopupListener: duplicate entry for {entry.popupType}, keeping the first one");
                    continue;
                }

                prefabsByType.Add(entry.popupType, entry.infoPopupPrefab);
            }
        }

        private void OnShowPopupType(PopupHandlerType raisedType)
        {
            // Types this listener doesn't configure are ignored silently, unlike a direct
            // ShowInfoPopup call, which logs them.
            if (prefabsByType.ContainsKey(raisedType))
            {
                ShowInfoPopup(raisedType);
            }
        }

        public void ShowInfoPopup(PopupHandlerType popupType)
        {
            if (!prefabsByType.TryGetValue(popupType, out var popupPrefab))
            {
                UnityLogger.Instance.Log(
                    $"GenericInfoPopupListener: {popupType} is not configured on {name}");
                return;
            }

            // Destroys any existing view of the same type first, so raising the event again
            // replaces the popup rather than stacking a second one.
            DestroyView(popupType);
            activeViews[popupType] = Instantiate(popupPrefab, transform);
        }

        public void DestroyView(PopupHandlerType popupType)
        {
            if (!activeViews.TryGetValue(popupType, out var view)) return;

            activeViews.Remove(popupType);
            if (view != null)
            {
                Destroy(view.gameObject);
            }
        }
    }
}
