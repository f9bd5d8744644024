// Stand-in for the Simple Scroll-Snap asset's SimpleScrollSnap component: its content moves with
// the velocity, which slows down each frame until it stops.
using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class SimpleScrollSnap : MonoBehaviour
    {
        [SerializeField] private RectTransform content;

        /// <summary>Share of the velocity kept after one second.</summary>
        [SerializeField] private float decelerationRate = 0.135f;

        /// <summary>Content units per second.</summary>
        public Vector2 Velocity { get; set; }

        private void Update()
        {
            if (Velocity == Vector2.zero) return;
            if (content != null) content.anchoredPosition += Velocity * Time.deltaTime;
            Velocity *= (float)System.Math.Pow(decelerationRate, Time.deltaTime);
            if (Velocity.magnitude < 1f) Velocity = Vector2.zero;
        }
    }
}
