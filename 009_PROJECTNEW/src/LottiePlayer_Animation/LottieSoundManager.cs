/*
 * Loads emoji voice clips asynchronously and plays them in a repeat loop, releasing each clip
 * exactly once. PrepareEmojiSound creates a SoundRequest, records it in openRequests and starts
 * the load; the caller then calls Play or Cancel on the request, and these can arrive before or
 * after the load finishes. A request plays only once it is both loaded and play-requested, and
 * whichever of those happens second starts it. Only one loop runs at a time: starting a new one
 * hands the previous clip to a delayed release timed to the end of its current run. ReleaseSound
 * is the single release path, made idempotent by the Released flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using _PROJECT_NEW.Scripts.Constants;

namespace LottiePlayer_Animation
{
    /// <summary>
    /// Loads emoji voice sounds on request, plays them through the sound component and
    /// releases each loaded AudioClip once it has finished, was cancelled or was replaced.
    /// </summary>
    public class LottieSoundManager : MonoBehaviour
    {
        /// <summary>
        /// State of the one loop that is currently playing; _playStartedAt is reset at the start of
        /// every run and is used to work out how much of the current run is left.
        /// </summary>
        private Coroutine _soundLoopCoroutine;
        private SoundRequest _playingRequest;
        private AudioClip _playingSound;
        private float _playStartedAt;

        /// <summary>
        /// openRequests keeps every request not yet released, so StopSound and OnDestroy can reach
        /// them; heldSounds keeps every loaded clip not yet released.
        /// </summary>
        private readonly List<SoundRequest> openRequests = new List<SoundRequest>();
        private readonly List<AudioClip> heldSounds = new List<AudioClip>();

        /// <summary>
        /// Starts loading the sound of the given emoji. Returns null when emoji sounds are off or the emoji is unknown.
        /// </summary>
        public SoundRequest PrepareEmojiSound(int emojiId)
        {
            if (!TableSettingsComponent.CurrentTableSettings.sound.emoji)
                return null;

            if (!EmojiMapping.EmojiMap.TryGetValue(emojiId, out string emojiFileName))
                return null;

            // The clip path drops the emoji file's extension, e.g. a mapped name "a.json" becomes
            // soundsDir + "/a".
            string path = AppConstants.soundsDir + "/" + Path.GetFileNameWithoutExtension(emojiFileName);
            SoundRequest request = new SoundRequest(this, emojiId);
            openRequests.Add(request);
            ResourceLoader.LoadSound(path, request.OnLoaded, false);
            return request;
        }

        private void OnRequestPlay(SoundRequest request)
        {
            // Repeated Play calls are no-ops, as are calls on cancelled or released requests.
            if (request.PlayRequested || request.Cancelled || request.Released)
                return;

            // The emoji-sound setting is checked again at play time; if it was switched off after
            // preparing, the request is treated as cancelled.
            if (!TableSettingsComponent.CurrentTableSettings.sound.emoji)
            {
                OnRequestCancel(request);
                return;
            }

            request.PlayRequested = true;
            // If the clip is still loading, OnRequestLoaded starts playback when it arrives.
            if (request.Loaded)
                StartPlaying(request);
        }

        private void OnRequestCancel(SoundRequest request)
        {
            // Once a request is loaded and play-requested it belongs to the playing loop or to a
            // delayed release, so cancelling it here does nothing; StopSound is the way to end it.
            if (request.PlayRequested && request.Loaded)
                return;

            request.Cancelled = true;
            // For an unloaded request only the flag is set; OnRequestLoaded sees it and releases
            // the clip on arrival.
            if (request.Loaded)
                ReleaseSound(request);
        }

        private void OnRequestLoaded(SoundRequest request, AudioClip audioClip)
        {
            request.Loaded = true;
            request.Clip = audioClip;
            // A failed load leaves no clip to hold, so the request is simply released and dropped
            // from openRequests.
            if (audioClip == null)
            {
                ReleaseSound(request);
                return;
            }

            heldSounds.Add(audioClip);
            if (request.Cancelled)
            {
                ReleaseSound(request);
                return;
            }

            if (request.PlayRequested)
                StartPlaying(request);
        }

        private void StartPlaying(SoundRequest request)
        {
            // The replaced clip is not released at once but after the rest of its current run,
            // e.g. a 2 s clip started 0.5 s ago is released after 1.5 s; a non-positive remainder
            // releases it immediately.
            if (_soundLoopCoroutine != null)
            {
                StopCoroutine(_soundLoopCoroutine);
                StartCoroutine(ReleaseSoundAfter(_playingRequest, _playingSound.length - (Time.time - _playStartedAt)));
            }

            _playingRequest = request;
            _playingSound = request.Clip;
            // Runs once unless EmojiSoundRunCountMap gives another count.
            _soundLoopCoroutine = StartCoroutine(PlaySoundLoop(request,
                EmojiMapping.EmojiSoundRunCountMap.GetValueOrDefault(request.EmojiId, 1)));
        }

        private IEnumerator PlaySoundLoop(SoundRequest request, int runCount)
        {
            // One wait of a clip's length is reused for every run, so playback spans runCount
            // times the length, e.g. 3 runs of 1.2 s take 3.6 s.
            WaitForSeconds wait = new WaitForSeconds(request.Clip.length);

            for (int i = 0; i < runCount; i++)
            {
                _playStartedAt = Time.time;
                _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().PlaySound(request.Clip);
                yield return wait;
            }

            // Clears the playing state before releasing, so StopSound or a new StartPlaying no
            // longer sees this finished loop.
            _soundLoopCoroutine = null;
            _playingRequest = null;
            _playingSound = null;
            ReleaseSound(request);
        }

        private IEnumerator ReleaseSoundAfter(SoundRequest request, float seconds)
        {
            if (seconds > 0f)
                yield return new WaitForSeconds(seconds);

            ReleaseSound(request);
        }

        private void ReleaseSound(SoundRequest request)
        {
            // Accepts null, as StopSound may call it with nothing playing, and returns early on a
            // second call for the same request.
            if (request == null || request.Released)
                return;

            request.Released = true;
            openRequests.Remove(request);
            if (request.Clip == null)
                return;

            heldSounds.Remove(request.Clip);
            ResourceLoader.Release(request.Clip);
        }

        public void StopSound()
        {
            // Stops the loop, silences the sound component, releases the playing clip and then
            // cancels all other open requests.
            if (_soundLoopCoroutine != null)
            {
                StopCoroutine(_soundLoopCoroutine);
                _soundLoopCoroutine = null;
            }

            _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>().StopAudio();
            ReleaseSound(_playingRequest);
            _playingRequest = null;
            _playingSound = null;

            // Iterates backwards because a cancel on a loaded request releases it, which removes
            // it from openRequests.
            for (int i = openRequests.Count - 1; i >= 0; i--)
                OnRequestCancel(openRequests[i]);
        }

        private void OnDestroy()
        {
            // Loaded requests are released directly even if playing; unloaded ones are only marked
            // cancelled. Because owner is a Unity object, it compares equal to null after
            // destruction, so a late OnLoaded releases its clip itself.
            for (int i = openRequests.Count - 1; i >= 0; i--)
            {
                SoundRequest request = openRequests[i];
                if (request.Loaded)
                    ReleaseSound(request);
                else
                    OnRequestCancel(request);
            }
        }

        /// <summary>
        /// A pending emoji sound. Play starts it once loaded, Cancel drops it unless it is already playing.
        /// </summary>
        public sealed class SoundRequest
        {
            /// <summary>
            /// Compared with Unity's overloaded null check, so it reads as null once the manager
            /// has been destroyed.
            /// </summary>
            private readonly LottieSoundManager owner;

            internal SoundRequest(LottieSoundManager owner, int emojiId)
            {
                this.owner = owner;
                EmojiId = emojiId;
            }

            internal int EmojiId { get; }
            internal AudioClip Clip { get; set; }
            internal bool Loaded { get; set; }
            internal bool PlayRequested { get; set; }
            internal bool Cancelled { get; set; }
            internal bool Released { get; set; }

            public void Play()
            {
                if (owner != null)
                    owner.OnRequestPlay(this);
            }

            public void Cancel()
            {
                if (owner != null)
                    owner.OnRequestCancel(this);
            }

            /// <summary>
            /// Entry point for ResourceLoader's callback; without a live owner the clip is released
            /// here so it is not left loaded.
            /// </summary>
            internal void OnLoaded(AudioClip audioClip)
            {
                if (owner == null)
                {
                    if (audioClip != null)
                        ResourceLoader.Release(audioClip);
                    return;
                }

                owner.OnRequestLoaded(this, audioClip);
            }
        }
    }
}
