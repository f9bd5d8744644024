/*
 * Each Expand call flips a stored flag and copies it to the Animator's "expanded" bool, so calls
 * alternate between the two states.
 */
using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class ExpandInformation : MonoBehaviour
    {
        #region Fields

        private bool expanded;

        #endregion

        #region Methods

        public void Expand()
        {
            expanded = !expanded;
            GetComponent<Animator>().SetBool("expanded", expanded);
        }

        #endregion
    }
}
