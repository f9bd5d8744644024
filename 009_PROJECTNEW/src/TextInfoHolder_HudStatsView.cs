/*
 * Shows the description holder while the pointer is over this object and hides it when the pointer
 * leaves, so descriptionText is visible only on hover.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextInfoHolder_HudStatsView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TextMeshProUGUI descriptionText;
    public Toggle descriptionToggle;

    [SerializeField] private GameObject descriptionHolder;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        descriptionHolder.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        descriptionHolder.gameObject.SetActive(false);
    }
}
