using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.AssetLoad;
using _PROJECT_NEW.Scripts.UnityUtils.Enums;
using _PROJECT_NEW.Scripts.UnityUtils.PrefabUtils;
using DG.Tweening;
using PBMain;
using TMPro;
using _PROJECT_NEW.Scripts.LobbyUtils.CentrifugeResponseUtils.GameNotificationResponse;
using NorneVel.TourneyLobbyEvents.Model;
using PokerPlayer.Scripts.UnityUtils.THUD.Announcements.TournamentLateRegistration;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Internal, so it can be used only inside this assembly. Lists the mini lobby states that follow a
/// tournament's progress, in order.
/// </summary>
internal enum TournamentStagesForMiniLobby
{
    LateRegistration,
    NonItm,
    Itm,
}
