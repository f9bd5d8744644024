/*
 * Positions and shows a chat bubble near a seat. From the seat number and table size it picks a
 * left, right or center arrow bubble, moves the text into it, sets the holder pivot, and places
 * the holder from a position table indexed by player count and then seat. Showing sets the text,
 * widens the bubble for long messages, forces a layout rebuild and starts a coroutine that hides
 * the bubble after 3 s. Each new message restarts that timer. If no position was set,
 * ShowChatBubble tries the current player's seat and does nothing when there is none.
 */
using System.Collections;
using DG.Tweening;
using SyteNia;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Components.Player_Component;

public class ChatBubbleComponent : SerializedMonoBehaviour
{
    [SerializeField]
    private RectTransform chatBubbleHolder;
    [SerializeField]
    private TextMeshProUGUI chatBubbleText;
    [SerializeField]
    private RectTransform chatTextRect;
    [SerializeField]
    private ContentSizeFitter chatTextContentFitter;

    [SerializeField]
    private Transform leftArrowBubble, rightArrowBubble, centerArrowBubble;
    private RectTransform activeBubbleRect;
    [SerializeField]
    private LayoutElement activeBubbleLayout;

    /// <summary>
    /// Indexed as [playerCount][seatNumber], each entry is an {x, y} anchored position. Rows 0 and
    /// 1 hold one zero point, and row n holds n entries taken from the 6- or 8-seat tables. So
    /// playerCount must be 0 to 8 and seatNumber must be below the row length.
    /// </summary>
    private float[][][] chatBubblePositions;

    /// <summary>
    /// Scale tween time in seconds for the animated show and hide.
    /// </summary>
    private float duration = 0.1f;
    private int lineSize = 28;

    /// <summary>
    /// Holder pivots for the three bubble kinds. A y of 0 puts the holder's bottom edge at its
    /// anchored position.
    /// </summary>
    private Vector2 bottomCenterPivot = new Vector2(0.5f, 0f);
    private Vector2 leftBottomPivot = new Vector2(0.15f, 0f);
    private Vector2 rightBottomPivot = new Vector2(0.85f, 0f);

    private Vector2 chatTextMaxSize = new Vector2(135, 35);

    /// <summary>
    /// Preferred width applied once a message reaches maxCharLen characters.
    /// </summary>
    [SerializeField]
    private float preferredMaxWidth = 540;
    [SerializeField] 
    private float maxCharLen =28;

    private int startSiblingIndex;
    private WaitForSeconds _hideDelay;
    private Coroutine _hideBubbleRoutine;
    /// <summary>
    /// {x, y} for each of 6 seats. These arrays are shared by reference inside chatBubblePositions.
    /// </summary>
    private readonly float[][] chatBubblePositions6Players = new float[][]
    {
    new float[] { -29.1f, 186f },
    new float[] { 3f, 186f },
    new float[] { 90f, 171f },
    new float[] { 0f, -39f },
    new float[] { -168f, 129f },
    new float[] { 0f, 186f }
    };

    private readonly float[][] chatBubblePositions8Players = new float[][]
    {
    new float[] { -29.1f, 186f },
    new float[] { 3f, 186f },
    new float[] { 90f, 171f },
    new float[] { 90f, 120f },
    new float[] { 0f, -39f },
    new float[] { -168f, 120f },
    new float[] { -168f, 129f },
    new float[] { 0f, 186f }
    };

    private void Awake()
    {
        SetupChatBubblePosMap();
        startSiblingIndex = transform.GetSiblingIndex();
        // A cached WaitForSeconds reused by every hide coroutine.
        _hideDelay = new WaitForSeconds(3f);
    }

    private void OnDestroy()
    {
        // The hide coroutine runs through CoroutineUtil.CoroutineHandler rather than this
        // behaviour's StartCoroutine, so it is stopped explicitly here.
        if (_hideBubbleRoutine is not null)
        {
            CoroutineUtil.CoroutineHandler.StopCoroutine(_hideBubbleRoutine);
        }
    }

    private void SetupChatBubblePosMap()
    {
        // For example, at 4 players seats 0 to 3 map to 8-seat entries 0, 2, 4 and 6.
        chatBubblePositions = new float[][][]{
            new float[][]{ new float[2]
            },
            new float[][]
            {
                new float[2]
            },
            new float[][]
            {
                chatBubblePositions6Players[0],
                chatBubblePositions6Players[3],

            },
            new float[][]
            {
                chatBubblePositions6Players[0],
                chatBubblePositions6Players[2],
                chatBubblePositions6Players[4],

            },
            new float[][]
            {
                chatBubblePositions8Players[0],
                chatBubblePositions8Players[2],
                chatBubblePositions8Players[4],
                chatBubblePositions8Players[6],
            },
            new float[][]
            {
                chatBubblePositions6Players[0],
                chatBubblePositions6Players[1],
                chatBubblePositions6Players[2],
                chatBubblePositions6Players[4],
                chatBubblePositions6Players[5],
            },
            chatBubblePositions6Players,
            new float[][]
            {
                chatBubblePositions8Players[0],
                chatBubblePositions8Players[1],
                chatBubblePositions8Players[2],
                chatBubblePositions8Players[3],
                chatBubblePositions8Players[5],
                chatBubblePositions8Players[6],
                chatBubblePositions8Players[7],
            },
            chatBubblePositions8Players
        };
    }

    public void UpdateBubblePosition(int seatNumber, int playerCount)
    {
        ResetBubbles();

        Vector2 pivot = Vector2.zero;
        GameObject arrowBubbleObj = null;

        // Up to 6 players, seats 1 and 2 get the left arrow and 4 and 5 the right. Above 6, seats
        // 1 to 3 get left and 5 to 7 right. Any other seat, such as 0, 3 at six players or 4 at
        // eight, gets the center bubble.
        if (playerCount <= 6)
        {
            if (seatNumber == 1 || seatNumber == 2)
            {
                arrowBubbleObj = leftArrowBubble.gameObject;
                pivot = leftBottomPivot;
            }
            else if (seatNumber == 4 || seatNumber == 5)
            {
                arrowBubbleObj = rightArrowBubble.gameObject;
                pivot = rightBottomPivot;
            }
            else
            {
                arrowBubbleObj = centerArrowBubble.gameObject;
                pivot = bottomCenterPivot;
            }
        }
        else
        {
            if (seatNumber == 1 || seatNumber == 2 || seatNumber == 3)
            {
                arrowBubbleObj = leftArrowBubble.gameObject;
                pivot = leftBottomPivot;
            }

            else if (seatNumber == 5 || seatNumber == 6 || seatNumber == 7)
            {
                arrowBubbleObj = rightArrowBubble.gameObject;
                pivot = rightBottomPivot;
            }

            else
            {
                arrowBubbleObj = centerArrowBubble.gameObject;
                pivot = bottomCenterPivot;
            }
        }

        // The text is reparented into the chosen bubble and takes on its scale.
        chatBubbleText.transform.SetParent(arrowBubbleObj.transform);
        chatBubbleText.transform.localScale = arrowBubbleObj.transform.localScale;
        arrowBubbleObj?.SetActive(true);
        chatBubbleHolder.pivot = pivot;

        // The table is rebuilt lazily in case this runs before Awake.
        if (chatBubblePositions == null)
        {
            SetupChatBubblePosMap();
        }

        // For example, 6 players at seat 2 gives {90, 171} with the left pivot (0.15, 0). Indices
        // outside the table throw IndexOutOfRangeException.
        var pos = chatBubblePositions[playerCount][seatNumber];
        chatBubbleHolder.anchoredPosition = new Vector2(pos[0], pos[1]);

        activeBubbleRect = arrowBubbleObj.GetComponent<RectTransform>();
        // Replaces the serialized reference with the active bubble's LayoutElement, which
        // ShowChatBubble then resizes.
        activeBubbleLayout = activeBubbleRect.GetComponent<LayoutElement>();
    }

    private void ResetBubbles()
    {
        leftArrowBubble.gameObject.SetActive(false);
        rightArrowBubble.gameObject.SetActive(false);
        centerArrowBubble.gameObject.SetActive(false);
    }

    public void ShowChatBubble(string chatText, bool isAnimate = false)
    {
        if (activeBubbleRect == null)
        {
            TryAutoInitializePosition();
            if (activeBubbleRect == null) return;
        }

        chatBubbleText.SetTMP_FontAssetForLanguage();

        float len = chatText.Length;
        // Messages shorter than maxCharLen (28 by default) use -1, which LayoutElement treats as
        // no preferred width. Messages of 28 or more characters get the fixed 540.
        if (maxCharLen > len)
        {
            activeBubbleLayout.preferredWidth = -1;
        }
        else
        {
            activeBubbleLayout.preferredWidth = preferredMaxWidth;
        }

        chatBubbleText.text =chatText;
        
        if (isAnimate)
        {
            // Killing the running tween stops an animated hide in progress from shrinking and
            // deactivating the new bubble.
            chatBubbleHolder.DOKill();
            chatBubbleHolder.gameObject.SetActive(true);
            chatBubbleHolder.DOScale(Vector3.one, duration);
        }
        else
        {
            chatBubbleHolder.localScale = Vector3.one;
            chatBubbleHolder.gameObject.SetActive(true);
        }

        // Rebuilds now so the bubble's size matches the new text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(activeBubbleRect);
        // Stopping the pending hide means the 3 s always count from the latest message.
        if (_hideBubbleRoutine is not null)
        {
            CoroutineUtil.CoroutineHandler.StopCoroutine(_hideBubbleRoutine);
        }

        _hideBubbleRoutine = CoroutineUtil.CoroutineHandler.RunCoroutine(HideBubbleInstant()); //Auto hide with 3 Sec
    }

    /// <summary>
    /// With delay on, this waits the cached 3 s. The null check covers a holder destroyed during
    /// the wait.
    /// </summary>
    private IEnumerator HideBubbleInstant(bool delay = true)
    {
        if ( delay )
        {
            yield return _hideDelay;
        }

        if ( chatBubbleHolder == null )
        {
            yield break;
        }
        chatBubbleHolder.transform.localScale = Vector3.zero;
        chatBubbleHolder.gameObject.SetActive(false);
    }

    public void HideChatBubble(bool isAnimate = false)
    {
        // The animated hide shrinks to 0 over 0.1 s and then deactivates, while the non-animated
        // one runs the hide coroutine with no delay.
        if (isAnimate)
        {
            chatBubbleHolder.DOKill();
            chatBubbleHolder.DOScale(0, duration).OnComplete(() => { chatBubbleHolder.gameObject.SetActive(false); });
        }
        else
        {
            CoroutineUtil.CoroutineHandler.RunCoroutine(HideBubbleInstant(false));
        }
    }

    private void TryAutoInitializePosition()
    {
        // Uses the local player's seat and the table's player count, and gives up if there is no
        // current player.
        PlayersComponent pc = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;
        PlayerComponent mainPC = pc?.GetCurrentPlayerComponent();
        if (mainPC == null) return;

        int seat = mainPC.SeatNumber;
        int count = pc.playersCount;
        UpdateBubblePosition(seat, count);
    }

    /// <summary>
    /// Cuts the string to maxLength - 3 characters plus "...", so the result is exactly maxLength
    /// long. For example, 10 characters with a max of 8 give 5 characters and "...".
    /// </summary>
    string TruncateString(string inputString, int maxLength)
    {
        if (inputString.Length > maxLength)
        {
            return inputString.Substring(0, maxLength - 3) + "...";
        }
        else
        {
            return inputString;
        }
    }
}
