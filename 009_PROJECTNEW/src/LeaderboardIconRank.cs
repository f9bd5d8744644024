/*
 * Decides when the local player's leaderboard rank change is worth animating, using a remembered
 * previous rank, a per-stake minimum rank jump and a cooldown coroutine. The first check after a
 * reset loads the stake rules from the table's big blind. Callers start the cooldown with
 * StartCoolDownTimer, and disabling the component clears it.
 */
using System;
using System.Collections;
using UnityEngine;

public class LeaderboardIconRank : MonoBehaviour
{
    /// <summary>
    /// -1 means no rank has been recorded yet. ResetCurrentRank restores it, so the next check
    /// re-reads the stake rules.
    /// </summary>
    private int    myCurrentRank = -1;
    private float  cooldownTimeInSeconds = 60.0f;
    private float  coolDownRankDelta = 3.0f;
    private bool   isCooldownActive;
    private WaitForSeconds waitForSecondDelay = new WaitForSeconds(1.0f);
    private bool            isRankMessageConfigSet;
    private Coroutine       coolDownTimerCoroutine;

    public void ResetCurrentRank()
    {
        myCurrentRank = -1;
    }
    
    /// <summary>
    /// Returns whether to animate, and always records the new rank. Example with a delta of 3: a
    /// move from 10 to 6 animates when no cooldown runs, 5 to 3 crosses the top-3 boundary and
    /// animates even during a cooldown, and 8 to 7 does not animate.
    /// </summary>
    public bool CheckForRankAnimationToShow(int rank)
    {
        if (myCurrentRank == -1)
        {
            myCurrentRank          = rank;
            isRankMessageConfigSet = false;
            SetRankMessageConfigs((int)TableDataManager.GameBigBlind);
            // The first rank seen animates only when it is in the top three.
            return rank <= 3;
        }

        if (!isCooldownActive && Math.Abs(myCurrentRank - rank) >= coolDownRankDelta)
        {
            myCurrentRank = rank;
            return true;
        }

        if ((myCurrentRank <= 3 && rank > 3) || (myCurrentRank > 3 && rank <= 3))
        {
            myCurrentRank = rank;
            return true;
        }

        myCurrentRank = rank;
        return false;
    }

    public void StartCoolDownTimer()
    {
        StopCoolDownTimer();
        // Unity cannot start a coroutine on an inactive object, so the request is dropped and no
        // cooldown runs.
        if (!isActiveAndEnabled)
        {
            return;
        }

        coolDownTimerCoroutine = StartCoroutine(StartCooldown());
    }

    private void OnDisable()
    {
        StopCoolDownTimer();
        // Disabling stops the coroutine before it can clear the flag, so it is cleared here;
        // otherwise later jumps would stay blocked.
        isCooldownActive = false;
    }

    private void StopCoolDownTimer()
    {
        if (coolDownTimerCoroutine != null)
        {
            StopCoroutine(coolDownTimerCoroutine);
            coolDownTimerCoroutine = null;
        }
    }

    private IEnumerator StartCooldown()
    {
        isCooldownActive = true;
        var timeRemaining = cooldownTimeInSeconds;
        // Counts whole seconds: 60 gives sixty one-second waits, and a fractional value such as
        // 30.5 runs 31.
        while (timeRemaining > 0)
        {
            timeRemaining -= 1;
            yield return waitForSecondDelay;
        }

        isCooldownActive = false;
        coolDownTimerCoroutine = null;
    }

    public void SetRankMessageConfigs(int bigBlind)
    {
        // Runs once per rank session. The flag is set even when no stake list matches.
        if (isRankMessageConfigSet)
        {
            return;
        }

        var bigBlindValueToSearch = string.Format(LeaderboardIconConfig.BigBlindValueToSearch, bigBlind);
        var rankConfigIndex       = 0;
        var doesContain           = false;
        for (var i = 0; i < LeaderboardIconConfig.StakeCheckList.Length; i++)
        {
            doesContain     = LeaderboardIconConfig.StakeCheckList[i].Contains(bigBlindValueToSearch);
            rankConfigIndex = i;
            if (doesContain)
            {
                break;
            }
        }

        isRankMessageConfigSet = true;

        // An unmatched stake keeps the current delta and cooldown, which start at 3 ranks and 60
        // seconds.
        if (!doesContain)
        {
            return;
        }
        
        var rankMessageConfig = LeaderboardIconConfig.RankMessageConfigList[rankConfigIndex];
        coolDownRankDelta       = rankMessageConfig.RankDelta;
        cooldownTimeInSeconds   = rankMessageConfig.RankAnimationCoolDownTimer;
    }
}
