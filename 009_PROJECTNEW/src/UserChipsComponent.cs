/*
 * Drives one seat's chip stack. It shows bet and bounty amounts on a ChipsStackComponent, places
 * that stack from a table looked up by player count and seat, and animates returned chips toward
 * the player's chip collection point. Initialize must run before any UpdatePosition overload,
 * because it stores the PlayerComponent and builds the table they index. Reset, which Awake also
 * calls, sets the shown amount to "0", zeroes currentBetAmount and hides the stack.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Components.ChipsStack;
using _PROJECT_NEW.Components.Player_Component;
using VGExtension;

public class UserChipsComponent : MonoBehaviour
{
    [SerializeField] private ChipsStackComponent chipsStackComponent;
    [SerializeField] private PlayerComponent playerComponent;
    [SerializeField] private RectTransform returnableChipsStackParent;
    [SerializeField] private List<RectTransform> returnableChipsStack;

    [SerializeField] private RectTransform playerChipsStackTransform;

    public double currentBetAmount { get; private set; }

    /// <summary>
    /// Each pair is passed to SetPosition as its two arguments, one pair per seat of the eight-seat
    /// layout. The six-seat table below follows the same form.
    /// </summary>
    private readonly float[][] bountyAmountPositions8Players = new float[][]
    {
        new float[]{177, 219},
        new float[]{243, 108},
        new float[]{318, -28.5f},
        new float[]{268.2f, -204.3f},
        new float[]{-241.8f, -292.2f},
        new float[]{-268.2f, -204.3f},
        new float[]{-318, -28.5f},
        new float[]{-243, 108},
    };

    private readonly float[][] bountyAmountPositions6Players = new float[][]
    {
        new float[]{207, 219},
        new float[]{303, -45},
        new float[]{306, -213},
        new float[]{-255, -279},
        new float[]{-306, -213},
        new float[]{-303, -45},
    };

    /// <summary>
    /// Indexed first by player count, then by seat.
    /// </summary>
    private float[][][] bountyAmountPositions;

    private void Awake()
    {
        Reset();
    }

    public void Initialize(PlayerComponent playerComponent)
    {
        this.playerComponent = playerComponent;
        SetupBountyHolderPositions();
    }

    internal void SetupBountyHolderPositions()
    {
        // Rows 0 and 1 hold one zeroed pair. Rows 2 to 5 and 7 pick subsets of the six- or
        // eight-seat tables; for example, row 3 uses six-seat pairs 0, 2 and 4. Rows 6 and 8 reuse
        // the full tables. A count above 8, or a seat beyond its row, throws
        // IndexOutOfRangeException.
        bountyAmountPositions = new float[][][]
        {
            new float[][]{new float[2]},
            new float[][]{new float[2]},
            new float[][]{bountyAmountPositions6Players[0], bountyAmountPositions6Players[3]},
            new float[][] {bountyAmountPositions6Players[0], bountyAmountPositions6Players[2], bountyAmountPositions6Players[4]},
            new float[][]{bountyAmountPositions8Players[0], bountyAmountPositions8Players[2], bountyAmountPositions8Players[4], bountyAmountPositions8Players[6]},
            new float[][]{bountyAmountPositions6Players[0], bountyAmountPositions6Players[1], bountyAmountPositions6Players[2], bountyAmountPositions6Players[4], bountyAmountPositions6Players[5]},
            bountyAmountPositions6Players,
            new float[][]{bountyAmountPositions8Players[0], bountyAmountPositions8Players[1], bountyAmountPositions8Players[2], bountyAmountPositions8Players[3], bountyAmountPositions8Players[5], bountyAmountPositions8Players[6], bountyAmountPositions8Players[7]},
            bountyAmountPositions8Players
        };
    }

    public void Reset()
    {
        chipsStackComponent.amount.text = "0";
        chipsStackComponent.HideHolder();
        currentBetAmount = 0;
    }

    public void ShowBountyAmount(double bountyAmount)
    {
        // The shown text is formatted from the stored infoBountyAmount. UpdateBountyAmount below
        // changes the value without calling ShowHolder.
        playerComponent.infoBountyAmount = bountyAmount;
        chipsStackComponent.ShowHolder();
        chipsStackComponent.SetAmount(playerComponent.infoBountyAmount.ToString());
    }

    public void UpdateBountyAmount(double bountyAmount)
    {
        playerComponent.infoBountyAmount = bountyAmount;
        chipsStackComponent.SetAmount(playerComponent.infoBountyAmount.ToString());
    }

    public void Hide()
    {
        chipsStackComponent.HideHolder();
    }

    public void Show()
    {
        chipsStackComponent.ShowHolder();
    }

    public void UpdatePosition(int updatedSeatNumber)
    {
        // Uses the passed seat instead of playerComponent.SeatNumber, with the current player
        // count as the row.
        var position = bountyAmountPositions[playerComponent.PlayersComponent.playersCount][updatedSeatNumber];
        chipsStackComponent.SetPosition(position[0], position[1]);
    }

    public void UpdatePosition()
    {
        var position = bountyAmountPositions[playerComponent.PlayersComponent.playersCount][playerComponent.SeatNumber];
        chipsStackComponent.SetPosition(position[0], position[1]);
    }

    public void UpdatePosition(int count, int i)
    {
        // Both the row and the seat come from the caller, so this overload does not read
        // PlayersComponent.
        var position = bountyAmountPositions[count][i];
        chipsStackComponent.SetPosition(position[0], position[1]);
    }

    public void BetChips(double userBetAmout)
    {
        currentBetAmount = userBetAmout;
        chipsStackComponent.ShowHolder();
        chipsStackComponent.UpdateStacks(userBetAmout);
    }

    public void ReturnChips()
    {
        // Moves the return stack to the player's stack, then starts the animation coroutine.
        returnableChipsStackParent.anchoredPosition = playerChipsStackTransform.anchoredPosition;
        StartCoroutine(ReturnChipsCoroutine());
    }

    private IEnumerator ReturnChipsCoroutine()
    {
        returnableChipsStackParent.gameObject.SetActive(true);
        // Waits one frame so the VerticalLayoutGroup lays out the just-activated chips before it
        // is disabled. After that, the tweens can move each chip without the layout overriding
        // them.
        yield return null;
        returnableChipsStackParent.GetComponent<VerticalLayoutGroup>().enabled = false;

        Vector2 pos = playerComponent.ChipsCollectionReference.GetPositionRelativeToGivenReference(returnableChipsStackParent);
        for (int i = 0; i < returnableChipsStack.Count; i++)
        {
            // Copies i for the closure, because the completion callback runs after the loop has
            // moved on.
            int chipIndex = i;
            RectTransform chip = returnableChipsStack[i];
            chip.localScale = Vector3.one;
            chip.DOAnchorPos(pos, 0.4f).OnComplete(() =>
            {
                chip.DOScale(0, 0.4f);
                // Only the last chip's completion restores the layout and hides the parent. Chips
                // start 0.1 s apart and each move takes 0.4 s, so with four chips the last one
                // arrives about 0.7 s after the first started.
                if (chipIndex == returnableChipsStack.Count - 1)
                    ResetReturnChips();
            });
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void ResetReturnChips()
    {
        returnableChipsStackParent.GetComponent<VerticalLayoutGroup>().enabled = true;
        returnableChipsStackParent.gameObject.SetActive(false);
    }
}
