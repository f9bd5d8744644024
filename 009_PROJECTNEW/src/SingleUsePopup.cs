/*
 * Closing the popup destroys its whole GameObject rather than hiding it.
 */
using UnityEngine;

public class SingleUsePopup : MonoBehaviour
{
    public void ClosePopup() {
        Destroy(gameObject);
    }
}
