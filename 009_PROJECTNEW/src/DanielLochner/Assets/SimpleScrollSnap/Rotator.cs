using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    /// <summary>
    /// Rotates the game object along the y axis.
    /// </summary>
    public class Rotator : MonoBehaviour
    {
        #region Fields

        [SerializeField] private float rotationSpeed;

        #endregion

        #region Methods

        /// <summary>
        /// Speed is in degrees per second about the local y axis. Scaling by deltaTime keeps it
        /// frame-rate independent.
        /// </summary>
        private void Update() => transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);

        #endregion
    }
}
