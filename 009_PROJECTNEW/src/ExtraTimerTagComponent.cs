/*
 * Shows a single reused extra-timer tag that flies from a given screen position to a seat-specific
 * spot and angle around the table, then fades out and hides it. Awake builds lookup tables indexed
 * by player count and seat, taking subsets of fixed six- and eight-seat layouts. SpwnExtraTimerTag
 * reads those tables and starts the move and rotate tweens. Removal runs through a coroutine that
 * fades the CanvasGroup, and ToggleTimerTagMainObject resets tweens, rotation and alpha on each
 * hide or show.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using VGExtension;
using _PROJECT_NEW.Scripts.Composition;

public class ExtraTimerTagComponent : MonoBehaviour
{
    /// <summary>
    /// Delay in milliseconds before an automatic removal; RemoveTimerTag divides by 1000, so this
    /// is 1.5 seconds.
    /// </summary>
    private const int removeTagDelay = 1500;

    [SerializeField]
    private GameObject extraTimerTagObject;

    [SerializeField]
    private CanvasGroup extraTimerTagCG;

    /// <summary>
    /// Indexed as [playersCount][seatNumber], each entry an (x, y) anchored-position pair.
    /// </summary>
    private float[][][] tagIconPositions;

    private float[][] tagIconRotations;

    private PlayersComponent playersComponent;

    private void Awake()
    {
        playersComponent = GetComponentInParent<PlayersComponent>();

        SetupPosMap();
    }

    /// <summary>
    /// Field initializers run before Awake, so the six- and eight-seat tables already exist here.
    /// Entries 0 and 1 hold one zero entry each. Entries 2 to 8 hold that many seats. For example,
    /// count 3 uses six-seat seats 0, 2 and 4, so seat 1 maps to (-555.6, 212.1) with rotation
    /// -11.54.
    /// </summary>
    private void SetupPosMap()
    {
        tagIconPositions = new[]
        {
            new[] { new float[2] },
            new[] { new float[2] },
            new[] { tagIconPositions6Players[0], tagIconPositions6Players[3] },
            new[] { tagIconPositions6Players[0], tagIconPositions6Players[2], tagIconPositions6Players[4] },
            new[]
            {
                tagIconPositions8Players[0], tagIconPositions8Players[2], tagIconPositions8Players[4],
                tagIconPositions8Players[6]
            },
            new[]
            {
                tagIconPositions6Players[0], tagIconPositions6Players[1], tagIconPositions6Players[2],
                tagIconPositions6Players[4], tagIconPositions6Players[5]
            },
            tagIconPositions6Players,
            new[]
            {
                tagIconPositions8Players[0], tagIconPositions8Players[1], tagIconPositions8Players[2],
                tagIconPositions8Players[3], tagIconPositions8Players[5], tagIconPositions8Players[6],
                tagIconPositions8Players[7]
            },
            tagIconPositions8Players
        };

        tagIconRotations = new[]
        {
            new[] { (float)0 },
            new[] { (float)0 },
            new[] { tagIconRotation6Players[0], tagIconRotation6Players[3] },
            new[] { tagIconRotation6Players[0], tagIconRotation6Players[2], tagIconRotation6Players[4] },
            new[]
            {
                tagIconRotation8Players[0], tagIconRotation8Players[2], tagIconRotation8Players[4],
                tagIconRotation8Players[6]
            },
            new[]
            {
                tagIconRotation6Players[0], tagIconRotation6Players[1], tagIconRotation6Players[2],
                tagIconRotation6Players[4], tagIconRotation6Players[5]
            },
            tagIconRotation6Players,
            new[]
            {
                tagIconRotation8Players[0], tagIconRotation8Players[1], tagIconRotation8Players[2],
                tagIconRotation8Players[3], tagIconRotation8Players[5], tagIconRotation8Players[6],
                tagIconRotation8Players[7]
            },
            tagIconRotation8Players
        };
    }

    /// <summary>
    /// seatNumber must be below playersCount, and playersCount must be at most 8, or the table
    /// lookup throws. The sound plays before the null check, so it sounds even when null is
    /// returned.
    /// </summary>
    public GameObject SpwnExtraTimerTag(int seatNumber, Vector2 fromPosition, bool autoRemove = false)
    {
        Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.PlayerExtraTimerThrowSound, true);

        var tagIconPos = tagIconPositions[playersComponent.playersCount][seatNumber];

        var tagIconRotation = tagIconRotations[playersComponent.playersCount][seatNumber];

        if (extraTimerTagObject == null)
            return null;

        // Sets the world-space position as the start point; the tween below then moves the
        // anchored position to the seat's coordinates.
        extraTimerTagObject.transform.AsRectTransform().position = fromPosition;

        ToggleTimerTagMainObject(true);

        extraTimerTagObject.transform.AsRectTransform().DOAnchorPos(
            new Vector2(tagIconPos[0], tagIconPos[1]),
            AnimConstants.easeInSpeed);

        extraTimerTagObject.transform
            .DOLocalRotate(new Vector3(0, 0, tagIconRotation), AnimConstants.easeInSpeed);

        if (autoRemove)
            StartCoroutine(RemoveTimerTag(extraTimerTagCG, removeTagDelay));

        // Returns the same shared object on every call rather than a new instance.
        return extraTimerTagObject;
    }

    public void RemoveMyTimerTag()
    {
        // StartCoroutine cannot run on an inactive GameObject, so removal is skipped while the
        // object is hidden in the hierarchy.
        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(RemoveTimerTag(extraTimerTagCG, 0));
    }

    /// <summary>
    /// The parameter shadows the constant. A delay of 0 still waits about one frame before fading.
    /// </summary>
    private IEnumerator RemoveTimerTag(CanvasGroup cg, int removeTagDelay)
    {
        yield return new WaitForSeconds(removeTagDelay / 1000f);

        // A destroyed object compares equal to null under Unity's overloaded equality, so that
        // case hides straight away without fading.
        if (cg.gameObject == null)
        {
            ToggleTimerTagMainObject(false);
        }
        else
        {
            // Kills any running fade first, so two removals do not both tween alpha.
            cg.DOKill();

            cg.DOFade(0, AnimConstants.easeInSpeed)
                .OnComplete(() => { ToggleTimerTagMainObject(false); });
        }
    }

    private void ToggleTimerTagMainObject(bool toggleValue)
    {
        if (!toggleValue)
        {
            // Stops the move and rotate tweens and resets rotation, so the next spawn starts from
            // an upright tag.
            extraTimerTagObject.transform.DOKill();
            extraTimerTagObject.transform.AsRectTransform().DOKill();

            extraTimerTagObject.transform.localRotation = Quaternion.identity;
        }
        else if (toggleValue)
        {
            // Restores full opacity, because the last removal faded alpha to 0.
            extraTimerTagCG.alpha = 1;
        }

        extraTimerTagObject.SetActive(toggleValue);
    }

    private readonly float[][] tagIconPositions6Players = {
        new float[] { -239.4f, -295.8f },
        new float[] { -633.0f, -93.0f },
        new float[] { -555.6f, 212.1f },
        new float[] { 274.5f, 404.7f },
        new float[] { 555.6f, 212.1f },
        new float[] { 633.0f, -93.0f }
    };

    /// <summary>
    /// Z rotations in degrees, one for each six-seat position, in the same order as the positions.
    /// </summary>
    private readonly float[] tagIconRotation6Players =
    {
        25.29f,
        15.01f,
        (float)-11.54,
        (float)-25.29,
        17.51f,
        (float)-15.01
    };

    private readonly float[][] tagIconPositions8Players =
    {
        new float[] { -239.4f, -295.8f },
        new float[] { -409.14f, -322.2f },
        new float[] { -627.9f, -69.9f },
        new float[] { -532.5f, 228.9f },
        new float[] { 233.4f, 354.6f },
        new float[] { 532.5f, 228.9f },
        new float[] { 627.9f, -69.9f },
        new float[] { 409.14f, -322.2f }
    };

    private readonly float[] tagIconRotation8Players =
    {
        25.29f,
        15.01f,
        (float)-11.54,
        (float)-11.54,
        (float)-25.29,
        (float)11.54,
        17.51f,
        (float)-15.01
    };
}
