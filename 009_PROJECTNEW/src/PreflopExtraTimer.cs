/*
 * Drives the preflop extra-time button: it hides itself at Start and reappears when Show is called
 * with a value and a button state. A true buttonState locks the button and shows the clicked icon;
 * a false one re-enables it. A click does the same locking, hides the tooltip and asks
 * UserTurnHandler for extra time. The click listener exists only while the object is enabled.
 */
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using NorneVel;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using Utils;
using VGExtension;
using Sirenix.OdinInspector;

public class PreflopExtraTimer : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI timerText;
  [SerializeField]private GameObject toolTipContentHolder;

  [SerializeField] private Button preflopExtraTimerButton;
  
  [SerializeField] private Image timerBackgroundIcon;
  [SerializeField] private Sprite timerButtonIconClickedState;
  [SerializeField] private Sprite timerButtonIconNormalState;
  
  private int countToShowTooltip=3;
  private void Start()
  {
    ToggleVisibility(false);
  }

  private void OnEnable()
  {
    preflopExtraTimerButton.onClick.AddListener(OnClickPreflopExtraTimeButton);
  }

  private void OnDisable()
  {
    preflopExtraTimerButton.onClick.RemoveListener(OnClickPreflopExtraTimeButton);
  }

  public void Show(int timer,bool buttonState)
  {
    
    // The counter is checked before it is decremented, so the tooltip is shown on the first four
    // calls (3, 2, 1, 0) and hidden after that.
    if (countToShowTooltip < 0)
    {
      toolTipContentHolder.SetActive(false);
    }
    else
    {
      toolTipContentHolder.SetActive(true);
    }
    
    
    if (buttonState)
    {
      preflopExtraTimerButton.interactable = false;
      timerBackgroundIcon.sprite = timerButtonIconClickedState;
    }
    else
    {
      preflopExtraTimerButton.interactable = true;
      timerBackgroundIcon.sprite = timerButtonIconNormalState;
    }
    countToShowTooltip -= 1;
    SetTimerText(timer);
    ToggleVisibility(true);
  }

  public void ToggleVisibility(bool value)
  {
    gameObject.SetActive(value);
  }


  private void SetTimerText(float value)
  {
    // Keeps only the floored remainder after dividing by 60: 75 shows 15, 45 shows 45.
    int minutes = Mathf.FloorToInt(value % 60);
    timerText.SetText(minutes.ToString());
  }

  void OnClickPreflopExtraTimeButton()
  {
    preflopExtraTimerButton.interactable = false;
    toolTipContentHolder.SetActive(false);
    timerBackgroundIcon.sprite = timerButtonIconClickedState;
    UserTurnHandler.PreFlopExtraTime();
  }
}
