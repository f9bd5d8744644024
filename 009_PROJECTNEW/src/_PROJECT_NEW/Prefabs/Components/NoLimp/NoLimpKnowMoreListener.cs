/*
 * Opens the no-limp info popup when the app-wide popup event asks for that type. It instantiates
 * the prefab under this object and replaces any popup already shown.
 */
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.NoLimp
{
    public class NoLimpKnowMoreListener : MonoBehaviour
    {
        [SerializeField]
        private GameObject NoLimpInfoPopupPrefab;
        private bool isAlreadyShownInfoPopup = false;

        GameObject currentView;

        private void Awake()
        {
            // Subscribed in Awake and dropped in OnDestroy, so requests still arrive while the
            // object is disabled.
            AppLevelEvents.ShowPopupType += ShowNoLimpInfoPopup; ;
        }
        private void OnDestroy()
        {
            AppLevelEvents.ShowPopupType -= ShowNoLimpInfoPopup;
        }

        private void ShowNoLimpInfoPopup(PopupHandlerType popupType)
        {
            if (popupType == PopupHandlerType.NoLimpInfo)
            {
                // Forcing the show means the already-shown flag never suppresses event-driven
                // requests.
                ShowInfoPopup(true);
            }
        }


        private void ShowInfoPopup(bool forceShow=false)
        {
            if (isAlreadyShownInfoPopup && !forceShow)
                return;

            isAlreadyShownInfoPopup = true;
            ShowView(NoLimpInfoPopupPrefab);
        }

        void ShowView(GameObject prefabObject)
        {
            // At most one popup exists at a time; the old one is destroyed before the new one is
            // created.
            DestroyCurrentView();
            currentView = Instantiate(prefabObject, transform);
        }

      

        public void CloseCurrentView()
        {
      
                DestroyCurrentView();
         
        }

        public void DestroyCurrentView()
        {
            if (currentView == null) return;

            Destroy(currentView);
        }

    }
}
