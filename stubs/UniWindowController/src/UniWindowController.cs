// Stand-in for Kirurobo's UniWindowController: the window's state is kept; there is no window here.
using UnityEngine;

namespace Kirurobo
{
    public class UniWindowController : MonoBehaviour
    {
        /// <summary>Kinds of window-state change the controller reports.</summary>
        public enum WindowStateEventType
        {
        }

        private static UniWindowController instance;

        private Vector2 minSize;
        private Vector2 aspectRatio;
        private Vector2 size = new Vector2(Screen.width, Screen.height);

        /// <summary>The controller in the scene, found on first use.</summary>
        public static UniWindowController current => instance != null ? instance : instance = FindObjectOfType<UniWindowController>();

        public Vector2 windowPosition { get; set; }

        /// <summary>Never smaller than the content minimum size.</summary>
        public Vector2 windowSize
        {
            get => size;
            set => size = new Vector2(Mathf.Max(value.x, minSize.x), Mathf.Max(value.y, minSize.y));
        }

        /// <summary>No title bar or frame here, so the client area is the whole window.</summary>
        public Vector2 clientSize
        {
            get => windowSize;
            set => windowSize = value;
        }

        public Vector2 cursorPosition { get; set; }

        public bool forceWindowed { get; set; }

        public bool isTopmost { get; set; }

        public bool isBottommost { get; set; }

        public bool shouldFitMonitor { get; set; }

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        /// <summary>One monitor, the size of the screen.</summary>
        public Rect GetMonitorRect(int index) => index == 0 ? new Rect(0, 0, Screen.width, Screen.height) : default;

        public int GetCurrentMonitorIndex() => 0;

        public int GetCurrentMonitorFixedIndex() => 0;

        public void OrderFront()
        {
        }

        public void SetContentAspectRatio(float width, float height) => aspectRatio = new Vector2(width, height);

        public void SetContentMinSize(float width, float height)
        {
            minSize = new Vector2(width, height);
            windowSize = size;
        }
    }
}
