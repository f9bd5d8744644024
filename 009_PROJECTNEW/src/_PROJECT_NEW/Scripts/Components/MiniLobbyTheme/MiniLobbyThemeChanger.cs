/*
 * Swaps the background sprites of two mini-lobby Images to match the tournament's live stage.
 * Sprites are loaded once per stage into two static buckets, one for each target. Each stage's
 * sprite comes from a cache file when a path is given, otherwise from a remote URL, and a failed
 * cache-file load falls back to the URL. A bucket raises Changed when the live stage's sprite is
 * ready and LoadFailed when its download fails, and each enabled instance binds its own Image to
 * those events. Preload needs the theme config to be present, SetTargets must supply the Images
 * before anything is drawn, and a stage change from TableDataManager redraws from the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using DG.Tweening;
using NorneVel.TableEvents.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace _PROJECT_NEW.Scripts.Components.MiniLobbyTheme
{
    public class MiniLobbyThemeChanger : MonoBehaviour
    {
        /// <summary>
        /// Static, so all instances share one cache and one set of pending downloads; instances
        /// differ only in which Image they paint.
        /// </summary>
        private static readonly ThemeBucket TournamentInfoBucket = new ThemeBucket();
        private static readonly ThemeBucket DetailedInfoBucket = new ThemeBucket();

        private readonly TargetBinding tournamentInfo = new TargetBinding(TournamentInfoBucket);
        private readonly TargetBinding detailedInfo = new TargetBinding(DetailedInfoBucket);

        [Header("Neutral (shown if a download/cache-file load for the live stage genuinely fails)")]
        [SerializeField] private Sprite tournamentInfoNeutralSprite;
        [SerializeField] private Sprite detailedInfoNeutralSprite;

        /// <summary>
        /// Signature of the URL set loaded last; a different signature empties both buckets so
        /// sprites from an old config are not reused.
        /// </summary>
        private static string lastConfigSignature;

        /// <summary>
        /// Theme switching is off while the current stage holds the enum's default value.
        /// </summary>
        private static bool IsThemeChangingActive =>
            TableDataManager.CurrentTournamentStage != default;

        private static bool IsLiveStage(TournamentStages stage) =>
            IsThemeChangingActive && TableDataManager.TournamentLiveStage == stage;

        /// <summary>
        /// Subscribed in the static constructor, so stage changes reach the buckets even while no
        /// instance is enabled.
        /// </summary>
        static MiniLobbyThemeChanger()
        {
            TableDataManager.OnTournamentStageChanged += ApplyStage;
        }

        /// <summary>
        /// Runs before OnEnable subscribes the bindings, so a load failure raised after
        /// subscription already has a neutral sprite to show.
        /// </summary>
        private void Awake()
        {
            tournamentInfo.NeutralSprite = tournamentInfoNeutralSprite;
            detailedInfo.NeutralSprite = detailedInfoNeutralSprite;
        }

        private void OnEnable()
        {
            tournamentInfo.Subscribe();
            detailedInfo.Subscribe();
        }

        private void OnDisable()
        {
            tournamentInfo.Unsubscribe();
            detailedInfo.Unsubscribe();
        }

        /// <summary>
        /// Stops running fades so their OnComplete callbacks do not touch the Images after this
        /// object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (tournamentInfo.Image != null)
                tournamentInfo.Image.DOKill();

            if (detailedInfo.Image != null)
                detailedInfo.Image.DOKill();
        }

        /// <summary>
        /// Images set after OnEnable stay unpainted until the next Changed event or a
        /// RefreshCurrentStage call, because Apply ignores a null Image.
        /// </summary>
        public void SetTargets(Image tournamentInfoBg, Image detailedInfoBg)
        {
            tournamentInfo.Image = tournamentInfoBg;
            detailedInfo.Image = detailedInfoBg;
        }

        // Redraws both target Images from the current live stage without a crossfade.
        public void RefreshCurrentStage()
        {
            tournamentInfo.RefreshCurrent();
            detailedInfo.RefreshCurrent();
        }

        public static void Preload()
        {
            var themeUrls = TableDataManager.ThemeData?.miniLobbyThemeUrls;

            // Leaves the buckets untouched when the feature flag is anything but true, including
            // when any part of the config chain is null.
            if (TableDataManager.AppStaticConfig?.MiniLobbyThemeConfig?.IsFeatureEnabled != true || themeUrls == null)
            {
                UnityLogger.Instance.Log("MiniLobbyThemeChanger: no mini-lobby theme config, target Images keep their prefab-baked sprites");
                return;
            }

            // Example: if one stage's HeaderUrl changes, the signature differs, both buckets are
            // cleared and every stage loads again; an identical config keeps the cached sprites.
            var signature = BuildConfigSignature(themeUrls);
            if (signature != lastConfigSignature)
            {
                TournamentInfoBucket.Reset();
                DetailedInfoBucket.Reset();
                lastConfigSignature = signature;
            }

            foreach (var (stageName, themeImg) in themeUrls.Stages)
            {
                // Null entries and stage names that do not parse as TournamentStages are skipped.
                if (themeImg == null || !Enum.TryParse<TournamentStages>(stageName, out var stage))
                    continue;

                LoadForStage(TournamentInfoBucket, stage, themeImg.CacheHeaderPath, themeImg.HeaderUrl);
                LoadForStage(DetailedInfoBucket, stage, themeImg.CacheDetailedBgPath, themeImg.DetailedBgUrl);
            }
        }

        private static void LoadForStage(ThemeBucket bucket, TournamentStages stage, string cachePath, string remoteUrl)
        {
            // A stage that is already cached is not reloaded; it is only re-announced when it is
            // the live stage.
            if (bucket.Cache.TryGetValue(stage, out var cached))
            {
                if (IsLiveStage(stage))
                    bucket.RaiseChanged(cached);
                return;
            }

            // With no cache path, the stage goes straight to the remote download.
            if (string.IsNullOrEmpty(cachePath))
            {
                DownloadForStage(bucket, stage, remoteUrl);
                return;
            }

            ResourceDownloader.LoadImageFromFile(cachePath, (sprite, reason) =>
            {
                if (sprite != null)
                {
                    CacheAndApply(bucket, stage, sprite);
                    return;
                }

                UnityLogger.Instance.Log($"MiniLobbyThemeChanger: cache file {reason}: {cachePath}, falling back to {remoteUrl}");
                DownloadForStage(bucket, stage, remoteUrl);
            });
        }

        private static void DownloadForStage(ThemeBucket bucket, TournamentStages stage, string remoteUrl)
        {
            // A blank URL ends the chain quietly: the stage gets no sprite and no LoadFailed is
            // raised.
            if (string.IsNullOrWhiteSpace(remoteUrl))
                return;

            // A download for this URL is already running, so the stage joins its waiters instead
            // of starting a second request.
            if (bucket.InFlight.TryGetValue(remoteUrl, out var waitingStages))
            {
                waitingStages.Add(stage);
                return;
            }

            // Keyed on remoteUrl alone, so stages sharing the same image wait on a single download.
            bucket.InFlight[remoteUrl] = new HashSet<TournamentStages> { stage };

            ResourceDownloader.DownloadImage(remoteUrl, sprite =>
            {
                // If Reset cleared InFlight while this download was running, the result is
                // dropped.
                if (!bucket.InFlight.TryGetValue(remoteUrl, out var waiters))
                    return;
                bucket.InFlight.Remove(remoteUrl);

                foreach (var waitingStage in waiters)
                {
                    // A failed download raises LoadFailed only for the live stage; the other
                    // stages stay uncached and can be tried again by a later Preload.
                    if (!IsGenuineDownload(sprite))
                    {
                        if (IsLiveStage(waitingStage))
                            bucket.RaiseLoadFailed();
                        continue;
                    }

                    CacheAndApply(bucket, waitingStage, sprite);
                }
            });
        }

        /// <summary>
        /// Example: stages A and B give "A=h1,d1;B=h2,d2;", and a null theme image adds empty URLs.
        /// </summary>
        private static string BuildConfigSignature(MiniLobbyThemeUrls themeUrls)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var (stageName, themeImg) in themeUrls.Stages)
                sb.Append(stageName).Append('=').Append(themeImg?.HeaderUrl).Append(',').Append(themeImg?.DetailedBgUrl).Append(';');
            return sb.ToString();
        }

        private static void CacheAndApply(ThemeBucket bucket, TournamentStages stage, Sprite sprite)
        {
            bucket.Cache[stage] = sprite;
            if (IsLiveStage(stage))
                bucket.RaiseChanged(sprite);
        }

        /// <summary>
        /// A sprite named AppConstants.DefaultTableName does not count as a download, so it is
        /// neither cached nor applied.
        /// </summary>
        private static bool IsGenuineDownload(Sprite sprite)
        {
            return sprite != null && !string.Equals(sprite.name, AppConstants.DefaultTableName);
        }

        /// <summary>
        /// For a stage with nothing cached, GetCurrent yields null and Apply ignores it, so the
        /// Images keep their current sprite.
        /// </summary>
        private static void ApplyStage(TournamentStages stage)
        {
            if (!IsThemeChangingActive)
                return;

            TournamentInfoBucket.RaiseChanged(TournamentInfoBucket.GetCurrent(stage));
            DetailedInfoBucket.RaiseChanged(DetailedInfoBucket.GetCurrent(stage));
        }

        // Caches the decoded Sprite per stage and tracks in-flight downloads per URL.
        private sealed class ThemeBucket
        {
            public readonly Dictionary<TournamentStages, Sprite> Cache = new();
            /// <summary>
            /// Maps each URL being downloaded to the stages waiting on it.
            /// </summary>
            public readonly Dictionary<string, HashSet<TournamentStages>> InFlight = new();

            public event Action<Sprite> Changed;
            public event Action LoadFailed;

            public Sprite GetCurrent(TournamentStages stage) => Cache.TryGetValue(stage, out var cached) ? cached : null;

            public void RaiseChanged(Sprite sprite) => Changed?.Invoke(sprite);
            public void RaiseLoadFailed() => LoadFailed?.Invoke();

            /// <summary>
            /// After a reset, a download that is still running finds no waiters and its sprite is
            /// discarded.
            /// </summary>
            public void Reset()
            {
                Cache.Clear();
                InFlight.Clear();
            }
        }

        // Image references differ per instance, and stage updates are global, so which
        // Image to swap lives on the instance while the event subscription lives on the bucket.
        private sealed class TargetBinding
        {
            private readonly ThemeBucket bucket;
            private readonly Action<Sprite> onChanged;
            private readonly Action onLoadFailed;
            /// <summary>
            /// Stored so that re-raising the same sprite does not restart the fade.
            /// </summary>
            private Sprite lastApplied;

            public Image Image;
            public Sprite NeutralSprite;

            public TargetBinding(ThemeBucket bucket)
            {
                this.bucket = bucket;
                // The delegates are created once and kept, so Unsubscribe removes the exact
                // instances that Subscribe added.
                onChanged = sprite => Apply(sprite, crossfade: true);
                onLoadFailed = () => Apply(NeutralSprite, crossfade: true);
            }

            public void Subscribe()
            {
                // Seed from the current live stage so a re-enabled object paints the right theme.
                RefreshCurrent();
                bucket.Changed += onChanged;
                bucket.LoadFailed += onLoadFailed;
            }

            public void Unsubscribe()
            {
                bucket.Changed -= onChanged;
                bucket.LoadFailed -= onLoadFailed;
            }

            public void RefreshCurrent()
            {
                if (!IsThemeChangingActive)
                    return;
                Apply(bucket.GetCurrent(TableDataManager.TournamentLiveStage), crossfade: false);
            }

            private void Apply(Sprite sprite, bool crossfade)
            {
                if (Image == null || sprite == null || sprite == lastApplied)
                    return;

                // Recorded before the fade finishes, so the same sprite arriving mid-fade is
                // ignored.
                lastApplied = sprite;
                // Kills any running fade first so an older OnComplete cannot swap in a stale
                // sprite.
                Image.DOKill();

                if (!crossfade)
                {
                    Image.sprite = sprite;
                    return;
                }

                // The crossfade dims to half alpha, swaps the sprite, then fades back to full, and
                // each leg lasts AnimConstants.easeInSpeed.
                Image.DOFade(0.5f, AnimConstants.easeInSpeed)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        Image.sprite = sprite;
                        Image.DOFade(1f, AnimConstants.easeInSpeed).SetEase(Ease.Linear);
                    });
            }
        }
    }
}
