/*
 * Toast panel that shows one of two system-requirement sections, always the macOS one since Awake
 * passes false, and destroys its own GameObject when closed.
 */
using UnityEngine;

public class FrameDropToast : MonoBehaviour
{
    [SerializeField] private GameObject windowRequirementGameObject;
    [SerializeField] private GameObject macRequirementGameObject;

    private void Awake()
    {
        ShowSystemRequirement(false);
    }

    private void ShowSystemRequirement(bool isWindowOs)
    {
        windowRequirementGameObject.SetActive(isWindowOs);
        macRequirementGameObject.SetActive(!isWindowOs);
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
    }
}
