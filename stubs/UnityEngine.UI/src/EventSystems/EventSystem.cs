// Stand-in for the engine UI package's EventSystem, UIBehaviour and raycasters (UnityEngine.EventSystems).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike the engine UI package, RaycastAll returns hits in raycaster registration order
    /// without sorting them by depth or sort order, and SetSelectedGameObject only stores the
    /// object, sending no select or deselect events.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        internal GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }

            base.OnDestroy();
        }

        /// <summary>Asks every active raycaster for the graphics under the pointer, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in BaseRaycaster.All.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> All = new List<BaseRaycaster>();

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!All.Contains(this))
            {
                All.Add(this);
            }
        }

        protected override void OnDestroy()
        {
            All.Remove(this);
            base.OnDestroy();
        }

        internal abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
