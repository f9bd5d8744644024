/*
 * Switches an RIT info popup between its "twice" and "multiple" variants by turning on one object
 * from each of four header, message, point and note pairs. The popup destroys itself when the
 * close button is pressed or when AppLevelEvents.OnTableCenterActivity fires; it subscribes in
 * Awake and unsubscribes in OnDestroy so the static event keeps no reference to a destroyed
 * object.
 */
using NorneVel.TableEvents.Enums;
using UnityEngine;

public class RITInfoPopupType : MonoBehaviour
{
    [SerializeField] private GameObject headerRitTwice;
    [SerializeField] private GameObject headerRitMultiple;
    [SerializeField] private GameObject mainMessageRitTwice;
    [SerializeField] private GameObject mainMessageRitMultiple;
    [SerializeField] private GameObject pointRitTwice;
    [SerializeField] private GameObject pointRitMultiple;
    [SerializeField] private GameObject noteRitTwice;
    [SerializeField] private GameObject noteRitMultiple;
    
    private void Awake()
    {
        AppLevelEvents.OnTableCenterActivity += OnTableCenterActivityClose;
    }

    private void OnDestroy()
    {
        AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivityClose;
    }

    private void OnTableCenterActivityClose()
    {
        OnClickClose();
    }
    
    public void SetRITInfoPopupType(InteractiveRITOption popupType)
    {
        // Only RunItTwice selects the twice variant; every other option value shows the multiple
        // variant.
        if (popupType == InteractiveRITOption.RunItTwice)
        {
            ShowRitTwiceInfoPopup();
            return;
        }
        
        ShowRitTwicePlusOneInfoPopup();
    }
    
    private void ShowRitTwiceInfoPopup()
    {
        HandlePopup(true);
    }
    
    private void ShowRitTwicePlusOneInfoPopup()
    {
        HandlePopup(false);
    }

    private void HandlePopup(bool isRitTwice)
    {
        // Each pair gets opposite states, so exactly one of every header, message, point and note
        // is visible.
        headerRitTwice.SetActive(isRitTwice);
        headerRitMultiple.SetActive(!isRitTwice);
        
        mainMessageRitTwice.SetActive(isRitTwice);
        mainMessageRitMultiple.SetActive(!isRitTwice);
        
        pointRitTwice.gameObject.SetActive(isRitTwice);
        pointRitMultiple.SetActive(!isRitTwice);

        noteRitTwice.SetActive(isRitTwice);
        noteRitMultiple.SetActive(!isRitTwice);
    }
    
    public void OnClickClose()
    {
        Destroy(this.gameObject);
    }
}
