/*
 * Previews seating layouts, also in edit mode. SetSeating picks the seat layout for playerCount
 * and replaces any previously spawned player components with fresh ones from the prefab. It then
 * calls PlaceChips, which in turn calls ShowDealer, so a single call sets up seats, chips and
 * dealer icons. The playerComponents list holds the spawned instances and is how later calls reach
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Components.Player_Component;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class Debug_PlayerComponent : MonoBehaviour
{
    /// <summary>
    /// Row n gives, for each of n seated players, the position index passed to SetDealerIconPos;
    /// for example, with 5 players the fourth player (i = 3) gets 4.
    /// </summary>
    private int[][] indicies = new int[][]
    {
        new int[2],
        new int[2],
        new int[] { 0, 3 },
        new int[] { 0, 2, 4 },
        new int[] { 0, 2, 4, 6 },
        new int[] { 0, 1, 2, 4, 5 },
        new int[] { 0, 1, 2, 3, 4, 5 },
        new int[] { 0, 1, 2, 3, 5, 6, 7 },
        new int[] { 0, 1, 2, 3, 4, 5, 6, 7 }
    };

    [SerializeField] [Range(2, 8)]
    private int playerCount = 2;
    private PlayerComponent.PlayerState playerState;
    [SerializeField] private string status = "call";

    public List<PlayerComponent> playerComponents = new List<PlayerComponent>();

    public GameObject SeatPositions;
    public GameObject playerComponentPrefab;

    public void SetSeating()
    {
        if (playerCount < 2 || playerCount > 8) return;
        // Falls back to finding the object by name in the scene when the reference is not
        // assigned.
        if (SeatPositions == null) SeatPositions = GameObject.Find("Seat Positions");

        // deactivate all
        for (int i = 0; i < SeatPositions.transform.childCount; i++)
        {
            SeatPositions.transform.GetChild(i).gameObject.SetActive(false);
        }

        // The layout is found by name: playerCount 3 looks for a child called 3 people, and that
        // child is the only layout left active.
        var seatPositions = SeatPositions.transform.Find($"{playerCount} people");
        seatPositions.gameObject.SetActive(true);
        // Destroyed Unity objects compare equal to null, so stale entries are removed first.
        // DestroyImmediate is used because the component also runs in edit mode.
        playerComponents.RemoveAll(pc => pc == null || pc.gameObject == null);
        foreach (var pc in playerComponents.ToList())
        {
            if (pc.gameObject != null)
            {
                DestroyImmediate(pc.gameObject);
            }
        }
        playerComponents.Clear();

        for (int i = 0; i < seatPositions.childCount; i++)
        {
            var seat = seatPositions.GetChild(i);
            var pc = Instantiate(playerComponentPrefab, seat).GetComponent<PlayerComponent>();
            pc.SetPlayerState(playerState);
            pc.transform.localScale = Vector3.one;
            // Non-active states hide the active holder by scaling it to zero rather than
            // deactivating it.
            pc.activeHolder.localScale = playerState == PlayerComponent.PlayerState.Active ? Vector3.one : Vector3.zero;

            if (playerState == PlayerComponent.PlayerState.Active)
            {
                pc.vpipStats.gameObject.SetActive(true);
                pc.SetStatus(status);
            }

            playerComponents.Add(pc);
        }

        PlaceChips(true);
    }
    
    public void ShowHandStrength(bool isOn, int slider, string rank)
    {
    }

    public void PlaceChips(bool toggle)
    {
        for (int i = 0; i < playerComponents.Count; i++)
        {
            var pc = playerComponents[i];
            if (toggle)
            {
                pc.userChipsComponent.SetupBountyHolderPositions();
                pc.userChipsComponent.UpdatePosition(playerComponents.Count, i);
            }
            else
            {
                pc.userChipsComponent.Hide();
            }
        }
        ShowDealer(true);
    }

    public void ShowDealer(bool isOn)
    {
        for (int i = 0; i < playerComponents.Count; i++)
        {
            playerComponents[i].SetDealerIconPos(indicies[playerComponents.Count][i], isOn,
                playerComponents.Count <= 6 && !(playerComponents.Count == 4));
        }
    }
}
