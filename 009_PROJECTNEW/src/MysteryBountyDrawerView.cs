/*
 * Declares two contracts for a mystery bounty drawer. One fills it with pool figures, level
 * distributions, level updates and special-level winners. The other shows it, hides it and reports
 * whether it is visible.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using NorneVel.TourneyLobbyEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public interface IMysteryBountyDrawerView
{
    void ShowPreItm(double bountyPool, double approxTopBounty);
    void ShowDistribution(List<MysteryBountyLevelData> levels);
    void UpdateDistribution(List<MysteryBountyLevelData> levels, int changedLevelId);
    void SetSpecialBountyWinners(int specialLevelIndex, List<TopBountyWinner> winners, long? topBountyGameId);
}

public interface IMysteryBountyDrawerAnimator
{
    void Show();
    void Hide();
    bool IsVisible { get; }
}
