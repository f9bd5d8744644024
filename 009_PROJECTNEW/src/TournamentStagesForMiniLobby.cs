/*
 * Internal enum of three tournament stages, usable only inside this assembly, numbered 0 to 2 in
 * order.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using TMPro;
using NorneVel.TourneyLobbyEvents.Model;
using UnityEngine.UI;
using Random = UnityEngine.Random;

internal enum TournamentStagesForMiniLobby
{
    LateRegistration,
    NonItm,
    Itm,
}
