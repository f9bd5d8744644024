/*
 * Singleton that plays sound effects through one AudioSource, mapping each SoundType to a clip
 * held in a ScriptableObject. Each request is filtered against the table sound settings, the
 * player's seat and hand state, the global mute and a per-type mute set. Shared state lives in the
 * static SoundConfigClass, so volume, mute flag and type sets outlive any instance. Awake applies
 * the stored mute and volume to the AudioSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorneVel.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class SoundComponent : GenericMonoSingleton<SoundComponent>
{
    private const int maxVolumeLevel = 100;
    /// <summary>
    /// 25 on the 0–100 scale, which becomes a volume scale of 0.25 when divided back in
    /// PlayButtonTapSound.
    /// </summary>
    private const float genericButtonVolume = 0.25f * maxVolumeLevel;

    [SerializeField]
    private SoundFileSO soundFileSO;

    private AudioSource audioSource;

    public bool IsMute => audioSource == null ? false : audioSource.mute;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.mute = SoundConfigClass.globalMute;
        SetAudioVolumeLevel(SoundConfigClass.volumeLevel);
    }

    public void PlayButtonTapSound() => PlayAudioClip(SoundType.ButtonTapSound, false, genericButtonVolume / maxVolumeLevel);

    /// <summary>
    /// Takes a level on the 0–100 scale; for example, 40 becomes an AudioSource volume of 0.4. The
    /// level is also stored statically.
    /// </summary>
    public void SetAudioVolumeLevel(int volumeLevel)
    {
        SoundConfigClass.volumeLevel = volumeLevel;
        audioSource.volume = volumeLevel / (float) maxVolumeLevel;
    }

    /// <summary>
    /// Keeps the two static sets opposite for the given type: muting adds it to muteSounds and
    /// removes it from activeSounds, and unmuting does the reverse.
    /// </summary>
    public void ToggleMuteSoundType(SoundType soundType, bool muteValue = true)
    {
        if (muteValue)
        {
            if (!SoundConfigClass.muteSounds.Contains(soundType))
                SoundConfigClass.muteSounds.Add(soundType);
        }
        else
        {
            SoundConfigClass.muteSounds.Remove(soundType);
        }

        if (!muteValue)
        {
            if (SoundConfigClass.activeSounds.Contains(soundType))
                SoundConfigClass.activeSounds.Remove(soundType);
            SoundConfigClass.activeSounds.Add(soundType);
        }
        else
        {
            SoundConfigClass.activeSounds.Remove(soundType);
        }
    }

    /// <summary>
    /// A request is dropped when the seat check applies and the player is unseated without
    /// allSounds, or when onlyInHand is on for a non-table event and the local player is out of the
    /// hand. It is also dropped when the source is muted, the type is muted, or no clip exists. A
    /// negative overrideVolume means a scale of 1, applied relative to the source volume.
    /// </summary>
    public void PlayAudioClip(SoundType soundType, bool validateSeatedPlayer = true, float overrideVolume = -1,
        bool isTableEvent = false)
    {
        if (TableSettingsComponent.CurrentTableSettings == null || soundFileSO == null)
            return;
        if (validateSeatedPlayer &&
            _PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated == false &&
            TableSettingsComponent.CurrentTableSettings.sound.allSounds == false)
            return;
        if (isTableEvent == false && TableSettingsComponent.CurrentTableSettings.sound.onlyInHand == true &&
            _PROJECT_NEW.Scripts.Composition.Scoped.Get<_PROJECT_NEW.Prefabs.Components.TableEventHandler.UI.SeatInfo>()
                .IsLocalPlayerActiveInHand == false)
            return;
        if (IsMute) return;
        if (SoundConfigClass.muteSounds.Contains(soundType))
            return;
        if (!soundFileSO.soundDict.ContainsKey(soundType))
            return;
        // Re-fetches the AudioSource if the field is null before it is used.
        CheckAndSetRef();
        audioSource.PlayOneShot(soundFileSO.soundDict[soundType],
            overrideVolume >= 0 ? overrideVolume : 1f);
    }

    /// <summary>
    /// The delayed call uses the default arguments, so the seat check applies.
    /// </summary>
    public void PlayAudioClipWithDelay(SoundType soundType, float delay)
    {
        StartCoroutine(WaitForAudioClipToPlay(soundType, delay));
    }

    private IEnumerator WaitForAudioClipToPlay(SoundType soundType, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayAudioClip(soundType);
    }

    /// <summary>
    /// Bypasses table settings and per-type mutes; only the source's own mute is honoured.
    /// </summary>
    public void PlaySound(AudioClip audioClip)
    {
        if (IsMute) return;
        audioSource.PlayOneShot(audioClip);
    }

    public void PlayAudioIfNotPlaying(SoundType soundType)
    {
        if (audioSource.isPlaying)
            return;
        PlayAudioClip(soundType);
    }

    public void ToggleGlobalMute(bool muteValue)
    {
        // A mute request takes effect only while no sound type is active. For example, with one
        // type in activeSounds, ToggleGlobalMute(true) turns global mute off instead.
        if (muteValue == false || SoundConfigClass.activeSounds.Count == 0)
        {
            SoundConfigClass.globalMute = muteValue;
            audioSource.mute = muteValue;
            return;
        }

        SoundConfigClass.globalMute = false;
        audioSource.mute = false;
    }
    
    public void StopAudio()
    {
        audioSource.Stop();
    }

    private void CheckAndSetRef()
    {
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
    }
}

/// <summary>
/// Static so the settings are shared by every caller and survive the component being replaced.
/// </summary>
public static class SoundConfigClass
{
    public static bool globalMute = false;
    public static int volumeLevel = 0;

    public static HashSet<SoundType> activeSounds = new HashSet<SoundType>();
    public static HashSet<SoundType> muteSounds = new HashSet<SoundType>();
}
