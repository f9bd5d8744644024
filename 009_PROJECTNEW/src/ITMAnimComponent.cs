using System.Collections;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;

public class ITMAnimComponent : MonoBehaviour
{
    [SerializeField] private ITMAnimChips animChipPrefab;
    [SerializeField] private ITMAnimChips animCenterChipPrefab;
    [SerializeField] private PlayersComponent playersComponent;
    
    private WaitForSeconds delayForNextChips;
    private int animChipsCount = 3;

    private Vector3 initialChipScale = new Vector3(0.1f, 0.1f, 0.1f);
    private Vector3 initialCenterChipPosition = new Vector3(143f, -330f, 0f);

    private void Awake()
    {
        // The prefab is chosen once here; a later change to the config flag does not swap the
        // pooled prefab.
        TournamentComponents.ITMAnimChipsPool.Instance.SetPrefabToSpawn((TableDataManager.AppStaticConfig?.TournamentConfig?.itmLottie?.featureEnabled ?? false) ? animCenterChipPrefab : animChipPrefab);
        delayForNextChips = new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Start Animation on player Seat ID
    /// </summary>
    public void PlayITMAnimation(int seatID)
    {
        // Mystery bounty tables never show the chip animation.
        if (TableDataManager.IsMysteryBountyEnable())
        {
            UnityLogger.Instance.Log($"{nameof(ITMAnimComponent)}: Skipping In The Money Chips Coroutine " +
                                     $"Animation for the player seatID {seatID}");
            return;
        }

        UnityLogger.Instance.Log($"Playing In The Money Animation for the player seatID {seatID}");
        StartCoroutine(ITMChipsCoroutine(seatID));
    }

    #region Animation Co-routine
    /// <summary>
    /// Sends a series of chips from the pool towards the player's seat
    /// </summary>
    IEnumerator ITMChipsCoroutine(int id)
    {
        // Three chips are released 0.2s apart, so each 0.4s flight overlaps the next and the last
        // one lands about 0.8s after the start.
        for (int i = 0; i < animChipsCount; i++)
        {
            var chips = TournamentComponents.ITMAnimChipsPool.Instance.GetChipFromPool();
            chips.transform.SetParent(transform);
            chips.transform.localScale = initialChipScale;
            
            // With the feature flag on, chips start at a fixed local point; otherwise they start
            // at this object's own position (local zero). The seatID must be a valid index into
            // playerComponents.
            chips.AnimateITMChip((TableDataManager.AppStaticConfig?.TournamentConfig?.itmLottie?.featureEnabled ?? false) ? initialCenterChipPosition : Vector3.zero, playersComponent.playerComponents[id].gameObject.transform.position);
            yield return delayForNextChips;
        }
    }
    #endregion
}
