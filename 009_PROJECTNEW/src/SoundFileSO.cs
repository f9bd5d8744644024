/*
 * Holds every game sound clip as a serialized field on a ScriptableObject asset, created from the
 * "Sound-SO/New" asset menu. The soundDict property turns those fields into a lookup keyed by
 * SoundType, mapping each field to one key. Several keys differ from their field names, for
 * example tableOpenZoomSound under TableOpenSound and playerFoldDealerVoiceSound under
 * PlayerFoldDealerSound, so search the property rather than the field names when tracing a clip. A
 * clip slot left empty in the inspector is still added, with a null value, so callers must handle
 * a missing clip themselves.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Centralized storage of sound audio files.
/// </summary>
[CreateAssetMenu(fileName = "SoundFile-SO", menuName = "Sound-SO/New")]
public class SoundFileSO : ScriptableObject
{
    /// <summary>
    /// Each clip is assigned in the inspector on the asset. A new clip needs both a field here and
    /// an Add call in soundDict, or it cannot be looked up.
    /// </summary>
    [SerializeField] private AudioClip buttonTapSound;
    [SerializeField] private AudioClip tableOpenZoomSound;
    [SerializeField] private AudioClip cardDealSound;
    [SerializeField] private AudioClip cardDealFlipSound;

    [SerializeField] private AudioClip cardDealRiverSound;
    [SerializeField] private AudioClip cardDealTurnSound;
    [SerializeField] private AudioClip chipCollectionSound;
    [SerializeField] private AudioClip chipDistributionSound;
    [SerializeField] private AudioClip playerAllInSound;
    [SerializeField] private AudioClip playerBetSound;
    [SerializeField] private AudioClip playerCheckSound;
    [SerializeField] private AudioClip playerFoldSound;
    [SerializeField] private AudioClip playerFoldDealerVoiceSound;
    [SerializeField] private AudioClip playerTurnActSound;
    [SerializeField] private AudioClip playerTurnExtraTimeSound;
    [SerializeField] private AudioClip winnerSelfSound;
    [SerializeField] private AudioClip winnerOpponentSound;
    [SerializeField] private AudioClip winnerAOFSound;
    [SerializeField] private AudioClip betRaiseSliderSound;
    [SerializeField] private AudioClip equitySound;
    [SerializeField] private AudioClip playerExtraTimerThrowSound;
    [SerializeField] private AudioClip bombThePotSound;
    [SerializeField] private AudioClip bombThePotSoundLegacy;
    [SerializeField] private AudioClip normalSplashThePotSound;
    [SerializeField] private AudioClip megaSplashThePotSound;
    [SerializeField] private AudioClip ShuffleUpAndDealSound;
    [SerializeField] private AudioClip userRewardAchievementSound;
    [SerializeField] private AudioClip aicSelfPowerUpSound;
    [SerializeField] private AudioClip aicOpponentPowerUpSound;
    [SerializeField] private AudioClip cardOutsDeadSound;
    [SerializeField] private AudioClip blindsUpSound;
    [SerializeField] private AudioClip bubbleLottieSound;
    [SerializeField] private AudioClip itmLottieSound;
    [SerializeField] private AudioClip fTEliminationSound;
    [SerializeField] private AudioClip fTLottieSound;
    [SerializeField] private AudioClip tableShiftSound;
    [SerializeField] private AudioClip knockOutSound;
    [SerializeField] private AudioClip avatarBulletSound;
    [SerializeField] private AudioClip mbITMSound;
    [SerializeField] private AudioClip mbEliminationSound;
    [SerializeField] private AudioClip mbNormalRevealSound;
    [SerializeField] private AudioClip mbGoldenRevealSound;
    [SerializeField] private AudioClip mbPostITMSound;
    
    /// <summary>
    /// Every read of this property builds a new dictionary of about forty entries. Callers that
    /// look sounds up often can read it once and keep the result instead of allocating on each
    /// lookup. Changes made to a returned dictionary do not affect the asset or later reads.
    /// </summary>
    public Dictionary<SoundType, AudioClip> soundDict
    {
        get
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each SoundType may
            // appear only once below. Mapping two fields to one key makes every read of soundDict
            // throw, not just the lookups for that key.
            var result = new Dictionary<SoundType, AudioClip>();
            // Null values are allowed in a Dictionary of reference types, so an unassigned
            // AudioClip field lands here as a null entry rather than being skipped.
            result.Add(SoundType.ButtonTapSound, buttonTapSound);
            result.Add(SoundType.TableOpenSound, tableOpenZoomSound);

            result.Add(SoundType.CardDealSound, cardDealSound);
            result.Add(SoundType.CardDealFlipSound, cardDealFlipSound);
            result.Add(SoundType.CardDealRiverSound, cardDealRiverSound);
            result.Add(SoundType.CardDealTurnSound, cardDealTurnSound);
            
            result.Add(SoundType.ChipCollectionSound, chipCollectionSound);
            result.Add(SoundType.ChipDistributionSound, chipDistributionSound);
            
            result.Add(SoundType.PlayerAllInSound, playerAllInSound);
            result.Add(SoundType.PlayerBetSound, playerBetSound);
            result.Add(SoundType.PlayerCheckSound, playerCheckSound);
            result.Add(SoundType.PlayerFoldSound, playerFoldSound);
            result.Add(SoundType.PlayerFoldDealerSound, playerFoldDealerVoiceSound);
            result.Add(SoundType.PlayerTurnActSound, playerTurnActSound);
            result.Add(SoundType.PlayerTurnExtraTimeSound, playerTurnExtraTimeSound);
            result.Add(SoundType.WinnerSelfSound, winnerSelfSound);
            result.Add(SoundType.WinnerOpponentSound, winnerOpponentSound);
            result.Add(SoundType.WinnerAOFSound, winnerAOFSound);
            result.Add(SoundType.BetRaiseSlider, betRaiseSliderSound);
            result.Add(SoundType.Equity, equitySound);
            // The extra-timer throw clip is a separate entry from the extra-time turn clip above,
            // each under its own key.
            result.Add(SoundType.PlayerExtraTimerThrowSound,playerExtraTimerThrowSound);

            result.Add(SoundType.BombThePotSound, bombThePotSound);
            // The legacy bomb-the-pot clip has its own key, so both clips stay reachable and
            // callers choose between them by SoundType.
            result.Add(SoundType.BombThePotSoundLegacy, bombThePotSoundLegacy);
            result.Add(SoundType.NormalSplashThePotSound, normalSplashThePotSound);
            result.Add(SoundType.MegaSplashThePotSound, megaSplashThePotSound);
            result.Add(SoundType.ShuffleUpAndDeal, ShuffleUpAndDealSound);
            result.Add(SoundType.BlindsUp, blindsUpSound);
            result.Add(SoundType.BubbleLottieSound, bubbleLottieSound);
            result.Add(SoundType.ITMLottieSound, itmLottieSound);
            result.Add(SoundType.FTLottieSound, fTLottieSound);
            result.Add(SoundType.FTEliminationSound, fTEliminationSound);
            
            // The grouping by blank lines is only visual; lookup does not depend on insertion
            // order.
            result.Add(SoundType.UserRewardAchievementSound, userRewardAchievementSound);
            
            result.Add(SoundType.AICSelfPowerUpSound, aicSelfPowerUpSound);
            result.Add(SoundType.AICOpponentPowerUpSound, aicOpponentPowerUpSound);
            
            result.Add(SoundType.CardOutsDead, cardOutsDeadSound);
            result.Add(SoundType.TableShiftSound, tableShiftSound);
            result.Add(SoundType.KnockOutSound, knockOutSound);
            result.Add(SoundType.AvatarBulletSound, avatarBulletSound);
            result.Add(SoundType.MBITMSound, mbITMSound);
            result.Add(SoundType.MBEliminationSound, mbEliminationSound);
            result.Add(SoundType.MBNormalRevealSound, mbNormalRevealSound);
            result.Add(SoundType.MBGoldenRevealSound, mbGoldenRevealSound);
            // Any SoundType value without an Add line here is absent from the result, so indexing
            // it throws KeyNotFoundException, while TryGetValue returns false.
            result.Add(SoundType.MBPostITMSound, mbPostITMSound);
            return result;
        }
    }
}
