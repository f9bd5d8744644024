/*
 * Spin pushes every reel in slots upward, each with its own random speed.
 */
using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    /// <summary>
    /// UI slot machine mechanic for <see cref="SimpleScrollSnap"/>.
    /// </summary>
    public class SlotMachine : MonoBehaviour
    {
        #region Fields

        [SerializeField] private SimpleScrollSnap[] slots;

        public void Spin()
        {
            foreach (SimpleScrollSnap slot in slots)
            {
                // Integer Random.Range excludes its maximum, so the result is 2500 to 4999, and it
                // adds to whatever velocity the reel already has.
                slot.Velocity += Random.Range(2500, 5000) * Vector2.up;
            }
        }

        #endregion
    }
}
