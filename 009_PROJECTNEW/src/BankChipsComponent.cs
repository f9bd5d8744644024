/*
 * Displays the table pot: a total pot label with an optional icon, the chip stacks for each pot,
 * an optional splash amount, and the chip animations that gather pots and pay them out. New
 * amounts arrive through UpdateTotalPotAmount, UpdatePotsAmounts and UpdateSplashPotAmount.
 * chipAcumulateAnim shrinks the visible stacks toward the animated-chip parent and swaps them for
 * static accumulated chip images. WinChips then spends those images by flying pooled
 * AnimatedGameChip instances to each winner's seat. Application-level events drive the icon swap,
 * the splash wobble and the reformatting of stored amounts, and Reset puts the object back where
 * the scene placed it and clears everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Components.ChipsStack;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Localisation;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VGExtension;
using static Utils.Conversions;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;

public class BankChipsComponent : MonoBehaviour
{
    public double TotalPotAmount { get; private set; }
    
    public double TotalSplashPotAmount { get; private set; }

    /// <summary>
    /// Passed as bbDisplayScale to every Taxonomy call here, so the total and splash amounts are
    /// formatted the same way.
    /// </summary>
    private const string bbDisplaySizeFactor = "20%";
    private const string totalPotTextColor = "#3FA6FD";
    private const string splashThePotTextColor = "#FFD988";
    /// <summary>
    /// Left padding of the total pot layout group; ToggleTotalPotIcon switches to the wider value
    /// to leave room for the icon.
    /// </summary>
    private const int totalPotLayoutGroupNormalLeftPadding = 30;
    private const int totalPotLayoutGroupIconLeftPadding = 51;
    /// <summary>
    /// Anchored Y positions for the three board cases chosen in UpdateBoardPotUI: case 0 picks the
    /// Default set, 1 the Double set and any other value the Tripple set.
    /// </summary>
    private const float potHolderDefaultCaseYPos = 259f;
    private const float potHolderDoubleCaseYPos = 310f;
    private const float potHolderTrippleCaseYPos = 405f;
    private const float winChipsParentDefaultCaseYPos = -6f;
    private const float winChipsParentDoubleCaseYPos = -44.3f;
    private const float winChipsParentTrippleCaseYPos = -62.5f;
    private const float potInstanceHolderDefaultCaseYPos = -125f;
    private const float potInstanceHolderDoubleCaseYPos = -260f;
    private const float potInstanceHolderTrippleCaseYPos = -300f;

    [Header("Animated Chip")]
    [SerializeField] private AnimatedGameChip animatedChip;
    [SerializeField] private RectTransform parentAnimatedChip;
    public PlayersComponent playersComponent;

    [Header("References")] public RectTransform totalPotHolderRect;
    public ChipsStackComponent[] potsChipsStacks;

    [SerializeField] private Transform totalPotAmountParent;
    public TextMeshProUGUI totalPotAmount;
    [SerializeField] private Image totalPotIconImage;
    [SerializeField] private GameObject potInstancesParent;
    [SerializeField] private GameObject plusSignObject;

    #region Splash The Pot

    [Header("Splash The Pot")]
    [SerializeField] private TextMeshProUGUI splashThePotAmount;
    [SerializeField] GameObject splastThePotAmountHolder;
    /// <summary>
    /// While true, SetParent still reparents the object but keeps it inactive.
    /// </summary>
    private bool _forceHidden = false;
        
    [SerializeField] private Transform splashThePotWinCaseHolder;
    [SerializeField] private RectTransform[] splashThePotWinCaseRectTrasnforms;

    #endregion

    private int winnerPlayersCoroutineCount;
    /// <summary>
    /// Local position that ResetChips restores on each stacking area after the gather animation has
    /// moved it.
    /// </summary>
    private readonly Vector3 chipsStackPos = new Vector3(0, 45);
    private readonly float acumulateAnimDuration = 0.4f;
    private readonly float acumulateChipsScale = 0.3f;

    /// <summary>
    /// Static chip images shown after the gather animation. PlayersWinChipsCoroutine hides one per
    /// flying chip, so this array needs at least AnimConstants.AnimateChipsCount entries.
    /// </summary>
    public Transform[] acumulatedChips;
    private WaitForSeconds delayForWinChips;
    /// <summary>
    /// Captured in Awake so Reset can return the object to its scene parent and position after
    /// SetParent moved it.
    /// </summary>
    private Transform startParentTransform;
    private int startSibilingIndex;
    private HorizontalLayoutGroup totalPotLG;
    private Tween potHolderTween;
    private Tween potInstancesTween;
    private Tween winChipsParentTween;

    private void Awake()
    {
        startParentTransform = transform.parent;
        startSibilingIndex = transform.GetSiblingIndex();

        // These two handlers are removed in OnDestroy, not OnDisable, so they keep firing while
        // the object is disabled; only the stack-change handler follows OnEnable and OnDisable.
        AppLevelEvents.OnChangeTotalPotIcon += OnChangeTotalPotIcon;
        AppLevelEvents.OnSplashPotAmountUIAnimAction += OnSplashPotAmountUIAnimAction;

        // The total pot text's parent must carry a HorizontalLayoutGroup, because
        // ToggleTotalPotIcon edits its left padding.
        totalPotLG = totalPotAmount.transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    private void OnDestroy()
    {
        AppLevelEvents.OnChangeTotalPotIcon -= OnChangeTotalPotIcon;
        AppLevelEvents.OnSplashPotAmountUIAnimAction -= OnSplashPotAmountUIAnimAction;
    }

    private void Start()
    {
        // Registers the prefab the shared pool clones; this must happen before any WinChips call
        // pulls chips from the pool.
        GameChipsPool.Instance.SetPrefabToSpawn(animatedChip);
        winnerPlayersCoroutineCount = 0;
        delayForWinChips = new WaitForSeconds(.15f);

        Reset();
    }

    private void OnEnable()
    {
        AppLevelEvents.OnStackChange += ConvertStacks;
    }

    private void OnDisable()
    {
        AppLevelEvents.OnStackChange -= ConvertStacks;
        GameChipsPool.Instance.ResetPool();
    }

    private void OnChangeTotalPotIcon(Sprite iconSprite)
    {
        // A null sprite means no icon: hide the image and restore the normal padding.
        if (iconSprite == null)
        {
            ToggleTotalPotIcon(false);
            return;
        }

        totalPotIconImage.sprite = iconSprite;
        ToggleTotalPotIcon(true);
    }
    
    private void OnSplashPotAmountUIAnimAction()
    {
        // Wobbles the splash holder between +2 and -2 degrees, playing the pair forward and back
        // over 4 yoyo loops, then eases it back to zero rotation when the sequence completes.
        Sequence seq = DOTween.Sequence();
        seq.Append(splastThePotAmountHolder.transform.DORotate(new Vector3(0, 0, 2), AnimConstants.easeInSpeed, RotateMode.FastBeyond360))
            .Append(splastThePotAmountHolder.transform.DORotate(new Vector3(0, 0, -2), AnimConstants.easeInSpeed, RotateMode.FastBeyond360))
            .SetLoops(4, LoopType.Yoyo)
            .SetEase(Ease.Linear)
            .OnComplete(() => {
                splastThePotAmountHolder.transform.DORotate(Vector3.zero, AnimConstants.easeInSpeed, RotateMode.Fast);
            });
    }

    private void ToggleTotalPotIcon(bool toggleValue = true)
    {
        if (toggleValue)
        {
            totalPotLG.padding.left = totalPotLayoutGroupIconLeftPadding;
            totalPotIconImage.gameObject.SetActive(true);
        }
        else
        {
            totalPotLG.padding.left = totalPotLayoutGroupNormalLeftPadding;
            totalPotIconImage.gameObject.SetActive(false);
        }
    }

    private void UpdatePotInstances(PotInfoBean potInfoBean, bool isFromTableInit = false)
    {
        // Each pot amount fills the stack with the same index, so potsChipsStacks needs at least
        // as many entries as the list has pots.
        var potChipsAmounts = potInfoBean.potAmountList.ToArray();
        // Counts as an ante round only when the round has ended, at least one pot exists and the
        // round name is exactly "ANTE".
        var isAnteRound = potInfoBean.isRoundEnd && potChipsAmounts.Length > 0 && potInfoBean.roundName == "ANTE";
        var shouldAnimateAnte = !isFromTableInit && Data.Instance.enableAnimations && isAnteRound;
        
        for (int i = 0; i < potChipsAmounts.Length; i++)
        {
            potsChipsStacks[i].transform.parent.gameObject.SetActive(true);
            potsChipsStacks[i].gameObject.SetActive(true);
            potsChipsStacks[i].UpdateStacks((double)potChipsAmounts[i]);
        }

        // The first stack stays invisible while the players' ante chips fly in, and the callback
        // shows it again once that animation finishes.
        if (shouldAnimateAnte)
        {
            potsChipsStacks[0].stackingArea.StackCanvasGroup.alpha = 0f;
            var anteSprite = potsChipsStacks[0].stackingArea.GetChipSprite(TableDataManager.Ante);
            playersComponent.PlayersAnteAccumulateAnimation(anteSprite, () =>
            {
                potsChipsStacks[0].stackingArea.StackCanvasGroup.alpha = 1f;
            });
        }
        
        // On table init no ante animation runs to consume the players' chips, so every player's
        // chips are reset directly.
        if (isFromTableInit && isAnteRound)
        {
            foreach (var playerComponent in playersComponent.playerComponents)
            {
                playerComponent.userChipsComponent.Reset();
            }
        }
        RefreshPotsHolder();
    }

    public void SetParent(Transform newParent, int siblingIndex = -1)
    {
        // Activation is set before reparenting so a force-hidden object stays hidden. Index -1
        // leaves the object as the last child, where SetParent places it.
        gameObject.SetActive(!_forceHidden);
        transform.SetParent(newParent);
        
        if(siblingIndex != -1)
            transform.SetSiblingIndex(siblingIndex);
    }

    public void SetForceHidden(bool hidden)
    {
        _forceHidden = hidden;
        gameObject.SetActive(!hidden);
    }

    private void ConvertStacks()
    {
        // Reformats the stored totals instead of receiving new values, so TotalPotAmount and
        // TotalSplashPotAmount must already hold the latest amounts; the splash label is refreshed
        // only while it is visible.
        SetTotalPotText(TotalPotAmount.Taxonomy(CURRENCY.INTERNATIONAL, true, bbDisplayScale: bbDisplaySizeFactor));
        
        if (splastThePotAmountHolder.activeInHierarchy)
        {
            UpdateSplashPotAmount(TotalSplashPotAmount);
        }
        RefreshPotsHolder();
    }

    public void RefreshPotsHolder()
    {
        (potInstancesParent.transform as RectTransform).Rebuild();
    }

    public void chipAcumulateAnim()
    {
        // Hides the labels, then shrinks each active stack to 0.3 scale, slides it horizontally to
        // the animated-chip parent and fades it out, all over 0.4 seconds with InCubic easing.
        totalPotAmountParent.gameObject.SetActive(false);

        if (splastThePotAmountHolder.activeInHierarchy)
        {
            plusSignObject.SetActive(false);
            splastThePotAmountHolder.SetActive(false);
        }

        foreach (var instance in potsChipsStacks)
        {
            if (instance.isActiveAndEnabled)
            {
                var trans = instance.stackingArea.transform;
                trans.DOScale(acumulateChipsScale, acumulateAnimDuration)
                    .SetEase(Ease.InCubic);
                trans.DOMoveX(parentAnimatedChip.transform.position.x, acumulateAnimDuration)
                    .SetEase(Ease.InCubic);
                instance.GetComponentInChildren<CanvasGroup>().DOFade(0, acumulateAnimDuration)
                    .SetEase(Ease.InCubic)
                    .OnComplete(EnableAcumulatedStack);
            }
        }
    }

    public void EnableAcumulatedStack()
    {
        if (potInstancesParent.activeInHierarchy)
        {
            ToggleVisibilityPotInstancesHolder(false);
            ToggleAcumulatedChips(true);
            // Kills the gather tweens and restores scale, position and alpha, so the hidden stacks
            // are ready for the next hand.
            ResetChips();
        }
    }

    public void ToggleAcumulatedChips(bool isActive)
    {
        // Every accumulated chip shows the first stack's red chip sprite; with no stacks the
        // sprite stays null.
        Sprite sprite = null;
        
        if (potsChipsStacks != null && potsChipsStacks.Length > 0)
        {
            sprite = potsChipsStacks[0].stackingArea.GetRedChipSprite();
        }
        
        foreach (var chip in acumulatedChips)
        {
            var c = chip.GetComponent<Image>();
            c.sprite = sprite;
            chip.gameObject.SetActive(isActive);
        }
    }

    public int CurrentBoardCase { get; private set; }
    
    public void UpdateBoardPotUI(int boardCase = 0)
    {
        // Returns silently if any of the three moved rects is unassigned.
        if (totalPotHolderRect == null || potInstancesParent == null || parentAnimatedChip == null)
        {
            return;
        }

        // With animations off the duration is 0, so each tween lands on its target at once.
        var speed = Data.Instance != null && Data.Instance.enableAnimations ? AnimConstants.easeInSpeed : 0f;
        var isDefaultCase = boardCase == 0;
        var isDoubleCase = boardCase == 1;

        // Example: boardCase 2 gives pot holder Y 405, pot instances Y -300 and win chips parent Y
        // -62.5.
        var totalPotHolderYPos = isDefaultCase ? potHolderDefaultCaseYPos : isDoubleCase ? potHolderDoubleCaseYPos : potHolderTrippleCaseYPos;
        var potInstancesHolderYPos = isDefaultCase ? potInstanceHolderDefaultCaseYPos : isDoubleCase ? potInstanceHolderDoubleCaseYPos : potInstanceHolderTrippleCaseYPos;
        var winChipsParentYPos = isDefaultCase ? winChipsParentDefaultCaseYPos : isDoubleCase ? winChipsParentDoubleCaseYPos : winChipsParentTrippleCaseYPos;

        CurrentBoardCase = boardCase;

        // Earlier tweens are killed so that a quick change of case cannot leave two tweens pulling
        // the same anchor.
        potHolderTween?.Kill();
        potInstancesTween?.Kill();
        winChipsParentTween?.Kill();

        potHolderTween = totalPotHolderRect.DOAnchorPosY(totalPotHolderYPos, speed).SetEase(Ease.Linear);
        potInstancesTween = (potInstancesParent.transform as RectTransform).DOAnchorPosY(potInstancesHolderYPos, speed).SetEase(Ease.Linear);
        winChipsParentTween = parentAnimatedChip.DOAnchorPosY(winChipsParentYPos, speed).SetEase(Ease.Linear);
    }

    private void ResetChips()
    {
        foreach (var chipsStacksComp in potsChipsStacks)
        {
            var stackingArea = chipsStacksComp.stackingArea.transform;
            stackingArea.DOKill();
            chipsStacksComp.GetComponentInChildren<CanvasGroup>().DOKill();
            stackingArea.localScale = Vector3.one;
            stackingArea.localPosition = chipsStackPos;
            chipsStacksComp.GetComponentInChildren<CanvasGroup>().alpha = 1;
            chipsStacksComp.stackingArea.StackCanvasGroup.alpha = 1;
        }
    }

    public void WinChips(List<WinnerInfoBean.WinnersData> winnersData, bool isSelfPlayerWinner)
    {
        // WinnerAOFSound plays when the self player wins and IsAllInFold is true, WinnerSelfSound
        // for any other self win, and WinnerOpponentSound otherwise.
        var audioClip = TableDataManager.IsAllInFold() && isSelfPlayerWinner ? SoundType.WinnerAOFSound :
            isSelfPlayerWinner ? SoundType.WinnerSelfSound : SoundType.WinnerOpponentSound;
        
        Scoped.Get<SoundComponent>().PlayAudioClip(audioClip);
        
        // Clears the pot labels and stacks first, so during the payout only the accumulated chips
        // represent the pot.
        ResetPots();
        var containsSplashWinner = false;
        var containsSelfWinner = false;
        for (var i = 0; i < winnersData.Count; i++)
        {
            if (winnersData[i].isSplashPotWinner)
            {
                containsSplashWinner = true;
                // seatId is 1-based; subtracting 1 gives the index into playerComponents. Splash
                // winners get their own animation and use none of the accumulated chips.
                ScriptReferenceManager.Instance.SplashWinnerAnimation.WinnerPlayerAnimation(winnersData[i].seatId-1);
            }
            else
            {
                if (Data.Instance.enableAnimations)
                {
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                    StartCoroutine(PlayersWinChipsCoroutine(winnersData[i].seatId - 1));
                }
                else
                {
                    PlayersWinChips();
                }
                // Set for every non-splash winner, not only for the self player.
                containsSelfWinner = true;
            }
        }
        
        // When every winner is a splash winner, no coroutine hides the accumulated chips, so they
        // are hidden here.
        if(containsSplashWinner && !containsSelfWinner)
            ToggleAcumulatedChips(false);
    }

    private IEnumerator PlayersWinChipsCoroutine(int id)
    {
        // Seat indices outside the seat list skip the payout, and the accumulated chips are hidden
        // so they do not stay on the table.
        var playersCount = this.playersComponent?.playerComponents?.Count ?? 0;
        if (id < 0 || id >= playersCount)
        {
            UnityLogger.Instance.LogWithFunctionName($"Winner seat out of range, skipping win chips seatId: {id + 1}, seats: {playersCount}, tableSize: {TableDataManager.NumberOfPlayers} tableInitialised: {GameState.TableInitialised}", nameof(PlayersWinChipsCoroutine));
            ToggleAcumulatedChips(false);
            yield break;
        }
        
        Sprite chipSprite = null;
        
        if (potsChipsStacks != null && potsChipsStacks.Length > 0)
        {
            chipSprite = potsChipsStacks[0].stackingArea.GetRedChipSprite();
        }
        
        // Each pass takes a pooled chip, hides one accumulated chip counting down from the last,
        // and flies the chip to the winner, with 0.15 seconds between chips. With a count of N,
        // j=0 hides index N-1 and j=N-1 hides index 0.
        for (int j = 0; j < AnimConstants.AnimateChipsCount; j++)
        {
            var animWinChip = GameChipsPool.Instance.GetChipFromPool();
            animWinChip.transform.SetParent(parentAnimatedChip);
            // SetParent keeps the world transform by default, so the local scale is set back to
            // the template chip's.
            animWinChip.transform.localScale = animatedChip.transform.localScale;
            acumulatedChips[AnimConstants.AnimateChipsCount - (j+1)].gameObject.SetActive(false);
            animWinChip.AnimateWinningChip(chipSprite, parentAnimatedChip.position, playersComponent.playerComponents[id].gameObject.transform.position);
            yield return delayForWinChips;
        }

        winnerPlayersCoroutineCount += 1;
    }

    private void PlayersWinChips()
    {
        ToggleAcumulatedChips(false);
    }

    public void CollectChips(int[] playerIds,bool isFromTableInit)
    {
        ResetPlayerChips(playerIds,isFromTableInit);
    }

    private void ResetPlayerChips(int[] playerIds, bool isFromTableInit)
    {
        // playerIds are used directly as 0-based indices into playerComponents; out-of-range ids
        // are skipped.
        for (var i = 0; i < playerIds.Length; i++)
        {
            if (playerIds[i] >= 0 && playerIds[i] < playersComponent.playerComponents.Count)
            {
                playersComponent.playerComponents[playerIds[i]].userChipsComponent.Reset();
            }
        }

        // Also clears any player who is folded or disconnected, and on table init any blacked-out
        // player.
        for (var i = 0; i < playersComponent.playerComponents.Count; i++)
        {
            var playerComponent = playersComponent.playerComponents[i];
            var reset = isFromTableInit && playerComponent.blackOutManager.isBlackedOut;
            if (playerComponent.infoStatusLabel is StatusLabel.Fold or StatusLabel.Disconnected || reset)
            {
                playersComponent.playerComponents[i].userChipsComponent.Reset();
            }
        }
    }

    public void UpdateSplashPotAmount(double amount)
    {
        TotalSplashPotAmount = amount;

        // Zero or negative amounts hide the splash label and its plus sign instead of showing a
        // zero.
        if (amount <= 0)
        {
            plusSignObject.SetActive(false);
            splastThePotAmountHolder.SetActive(false);
            return;
        }
        
        // The word Splash gets the splash color constant as rich text, followed by the formatted
        // amount.
        splashThePotAmount.text = $"<color={splashThePotTextColor}>Splash</color> {amount.Taxonomy(CURRENCY.INTERNATIONAL, true, bbDisplayScale: bbDisplaySizeFactor)}";
        plusSignObject.SetActive(true);
        splastThePotAmountHolder.SetActive(true);
    }

    public void UpdatePotsAmounts(PotInfoBean potInfoBean, bool isFromTableInit = false)
    {
        UpdatePotInstances(potInfoBean, isFromTableInit);
    }

    public void UpdateTotalPotAmount(double potTotalAmount)
    {
        TotalPotAmount = potTotalAmount;
        SetTotalPotText(TotalPotAmount.Taxonomy(CURRENCY.INTERNATIONAL, true, bbDisplayScale: bbDisplaySizeFactor));
        totalPotAmountParent.gameObject.SetActive(true);
        (totalPotAmount.transform as RectTransform).Rebuild();
    }

    public void ToggleVisibilityPotInstancesHolder(bool value)
    {
        potInstancesParent.SetActive(value);
    }

    public void Reset()
    {
        OnChangeTotalPotIcon(null);
        SetParent(startParentTransform, startSibilingIndex);
        ResetPots();
        ResetChips();
    }

    public void OnTotalPotPointerDown(BaseEventData baseEventData)
    {
        if ((baseEventData as PointerEventData).button != PointerEventData.InputButton.Left)
        {
            return;
        }
        
        TableSettingsComponent.ToggleStackConversion();
    }

    private void ResetPots()
    {
        foreach (var chipsStacksComp in potsChipsStacks)
        {
            // Every stack is zeroed and its parent container hidden; UpdatePotInstances shows
            // again only as many stacks as there are pots.
            chipsStacksComp.SetAmount("0");
            chipsStacksComp.transform.parent.gameObject.SetActive(false);
        }
        SetTotalPotText("0");
        totalPotAmountParent.gameObject.SetActive(false);
        ToggleVisibilityPotInstancesHolder(true);

        if (splastThePotAmountHolder.activeInHierarchy)
        {
            plusSignObject.SetActive(false);
            splastThePotAmountHolder.SetActive(false);
        }
    }

    private void SetTotalPotText(string value)
    {
        // Zero is written raw, without the localised pot label or color.
        if (value == "0")
        {
            totalPotAmount.text = value;
            return;
        }

        // Other values go through the localised pot label with the title font and the total pot
        // color. The layout is then rebuilt next frame so its width follows the new text.
        totalPotAmount.Translate(AppStringKey.Common_PotLabel, FontStyleKey.TITLE, false, totalPotTextColor, value);
        
        (totalPotAmount.transform as RectTransform).RebuildInNextFrame();
    }

    /// <summary>
    /// Turning the layout group off for one frame and back on makes it recalculate the positions of
    /// its children.
    /// </summary>
    private IEnumerator FixHorizontalLayoutGroup(HorizontalLayoutGroup g)
    {
        if (g == null)
        {
            yield break;
        }

        g.enabled = false;
        yield return null;
        
        g.enabled = true;
    }
}
