/*
 * Keeps a rolling window of lag samples from the server and averages them. The average is mapped
 * to a quality label from configured ranges and pushed to the NetworkLatencyComponent. Setup reads
 * TableLagMonitorConfig once the app static config has loaded, or lazily on the first sample if
 * that has not happened yet. The quality ranges sit in static fields, so every instance shares
 * them. The display changes only when the label changes, and a loader is shown while no range
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Components.NetworkLatency;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    /// <summary>
    /// Monitor and display the table latency via the Network Latenecy Component.
    /// </summary>
    public class NetworkLatencyMonitor : MonoBehaviour
    {
        private readonly List<int> _latencies = new List<int>();
        private const int LatencyRollingCount = 13;
        /// <summary>
        /// This is the window size used until Initialize copies LatencyRollingCount from config. It
        /// stays 13 if the quality config is missing.
        /// </summary>
        private int _latencyRollingCount = LatencyRollingCount;

        public static AppStaticConfig.NetworkQualityVsConfig networkQualityVsConfig;
        [SerializeField] private NetworkLatencyComponent networkLatencyComponent;
        /// <summary>
        /// Holds the last label sent to the display. It is empty until an average first matches a
        /// range.
        /// </summary>
        private string _networkQuality = "";

        private static List<AppStaticConfig.QualityConfig> configs;
        private bool isInitialized = false;
        private bool _initializationFailed = false;
        private void Start()
        {
            // Execute initialization when AppStaticConfig is loaded
            // This ensures Initialize() accesses the static network quality config only after it has been set.
            GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(InitializeNetworkConfigs);
        }

        private void OnDestroy()
        {
        }

        private void InitializeNetworkConfigs()
        {
            // This method is called when AppStaticConfig is loaded
            Initialize();
        }
        public string GetNetworkQuality()
        {
            return _networkQuality;
        }
         
        /// <summary>
        /// Returns true only when both configs are present. A missing TableLagMonitorConfig sets
        /// _initializationFailed, so UpdateLatency never retries. A missing NetworkQualityVsConfig
        /// leaves the flag clear, so setup is retried on every sample.
        /// </summary>
        private bool Initialize()
        {
            var monitorConfig = TableDataManager.AppStaticConfig?.TableLagMonitorConfig;
            if (monitorConfig is null)
            {
                UnityLogger.Instance.LogWithFunctionName(
                    "TableLagMonitorConfig is not available in AppStaticConfig.",
                    nameof(Initialize));
                _initializationFailed = true;
                return false;
            }

            networkQualityVsConfig = monitorConfig. NetworkQualityVsConfig;
            if (networkQualityVsConfig is null)
            {
                UnityLogger.Instance.LogWithFunctionName(
                    "NetworkQualityVsConfig is not available in TableLagMonitorConfig.",
                    nameof(Initialize));
                return false;
            }

            //Assign the rolling count from the config.
            _latencyRollingCount = monitorConfig.LatencyRollingCount;
            
            networkLatencyComponent.Initialize(networkQualityVsConfig);
            // Order matters here, because GetNetworkQuality returns the first range that matches.
            // Where ranges overlap, the earlier label wins.
            configs = new List<AppStaticConfig.QualityConfig>
            {
                networkQualityVsConfig.Excellent,
                networkQualityVsConfig.Good,
                networkQualityVsConfig.Average,
                networkQualityVsConfig.Bad
            };
            isInitialized = true;
            return true;
        }
        private static string GetNetworkQuality(double lagValue)
        {
            if (configs != null)
            {
                foreach (var cfg in configs)
                {
                    // Min and Max are both inclusive, and a null Max leaves the range open-ended.
                    // With Excellent 0–100 and Good 100–200, an average of 100 reports Excellent.
                    if (cfg != null && lagValue >= cfg.Min && (!cfg.Max.HasValue || lagValue <= cfg.Max))
                    {
                        return cfg.Label;
                    }
                }
            }
            // Null means nothing matched or configs is not set yet, and it makes UpdateLatency
            // show the loader.
            return null;
        }

        /// <summary>
        /// Averaging the lags based on rolling numbers
        /// </summary>
        private double GetRollingAverageLatencyByRollingCount()
        {
            int sum = _latencies.Sum();
            int count = _latencies.Count;

            if (count == 0)
            {
                return 0;
            }

            // The list is trimmed to the window before this is called, so this normally equals
            // count. With samples 100, 150 and 200, the average is 450 / 3 = 150.
            int rolledCount = Math.Min(count, _latencyRollingCount);
            if (rolledCount == 0)
            {
                return 0;
            }

            return Math.Round((float)sum / rolledCount);
        }

        #region events

        /// <summary>
        /// Updates the rolling latency and the displayed network quality.
        /// </summary>
        public void UpdateLatency(LagValueBean latency)
        {
            if (latency == null || networkLatencyComponent == null)
            {
                return;
            }

            if (!isInitialized)
            {
                if (_initializationFailed || !Initialize())
                {
                    return;
                }
            }

            _latencies.Add(latency.lagValue);

            //Maintain a rolling Latency list
            while (_latencies.Count > 0 && _latencies.Count > _latencyRollingCount)
            {
                _latencies.RemoveAt(0);
            }

            double averageLatency = GetRollingAverageLatencyByRollingCount();
            string networkQuality = GetNetworkQuality(averageLatency);

            NetworkLinkStatus linkStatusComponent = networkLatencyComponent.LinkStatus;

            // The previous label is kept, and later results are compared against it once a range
            // matches again.
            if (networkQuality == null)
            {
                if (linkStatusComponent != null)
                {
                    linkStatusComponent.ShowLatencyLoader();
                }
                return;

            }

            if (linkStatusComponent != null)
            {
                linkStatusComponent.HideLatencyLoader();
            }

            // Only a change of label reaches the component, so the average it displays is the one
            // from the last label change.
            if (_networkQuality != networkQuality)
            {
                _networkQuality = networkQuality;
                networkLatencyComponent.SetNetworkLatency(_networkQuality, averageLatency);
            }
        }

        #endregion
    }
}
