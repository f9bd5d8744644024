/*
 * Tracks whether the machine has usable network access through one shared instance, combining a
 * check of local interfaces with ICMP pings. When the monitor is built it samples the interfaces,
 * subscribes to the OS NetworkChange events and starts a background loop that pings and re-checks
 * the interfaces every pingInterval. All three sources go through UpdateNetworkStatus, which
 * raises NetworkStatusChanged only when the value actually flips. Dispose cancels the loop and
 * waits for it, unsubscribes, and clears the shared instance, so the next Instance access builds a
 * fresh monitor.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NorneVel.Utils;

namespace PelleMex.Utils
{
    

    public class NetworkMonitor : IDisposable
    {
        private static readonly object lockObject = new object();
        /// <summary>
        /// Volatile so that the unlocked first check in Instance sees a fully published monitor
        /// written by another thread.
        /// </summary>
        private static volatile NetworkMonitor instance;
        
        private readonly CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Written by the ping loop and by NetworkChange callbacks on other threads, and read by
        /// IsConnected without a lock, hence volatile.
        /// </summary>
        private volatile bool isNetworkAvailable;
        private bool isDisposed;
        private Task pingMonitoringTask;

        public event EventHandler<NetworkStatusEventArgs> NetworkStatusChanged;
        
        public bool IsConnected => isNetworkAvailable;
        
        public static NetworkMonitor Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock on the common path, and
                // the ??= inside the lock ensures two racing threads still create only one
                // monitor.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        instance ??= new NetworkMonitor();
                    }
                }
                return instance;
            }
        }
        
        /// <summary>
        /// When the variable is set, its entries replace the three defaults entirely rather than
        /// adding to them.
        /// </summary>
        private readonly string[] pingEndpoints = Environment.GetEnvironmentVariable("PELLEMEX_PING_TARGETS")?.Split(',') // comma-separated override, e.g. 127.0.0.1
            ?? new[] { "8.8.8.8", "1.1.1.1", "208.67.222.222" }; // Google, Cloudflare, OpenDNS
        /// <summary>
        /// Applied per endpoint, so a round where none of the three defaults answer spends about 6
        /// s pinging before the 5 s delay, making that cycle roughly 11 s.
        /// </summary>
        private readonly int pingTimeout = 2000; // 2 seconds
        private readonly int pingInterval = 5000; // 5 seconds
        
        private NetworkMonitor()
        {
            SeldeFen.Instance.LogWithFunctionName("NetworkMonitor Init");
            isDisposed = false;
            cancellationTokenSource = new CancellationTokenSource();
            InitializeNetworkMonitoring();
        }

        private void InitializeNetworkMonitoring()
        {
            try
            {
                // Sampled before subscribing so the first change event or ping round compares
                // against a real value; no event is raised for this initial reading.
                isNetworkAvailable = CheckNetworkAvailability();
                
                // Subscribe to both network change events
                NetworkChange.NetworkAvailabilityChanged += HandleNetworkAvailabilityChanged;
                NetworkChange.NetworkAddressChanged += HandleNetworkAddressChanged;
                
                // Start continuous ping monitoring
                StartPingMonitoring();
            }
            catch (Exception ex)
            {
                // If this fails before StartPingMonitoring, no loop runs and pingMonitoringTask
                // stays null, which Dispose checks.
                Console.WriteLine($"Failed to initialize network monitoring: {ex.Message}");
            }
        }

        private void StartPingMonitoring()
        {
            var token = cancellationTokenSource.Token;
            pingMonitoringTask = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        var pingSuccess = await CheckPingAvailabilityAsync();
                        // Online requires both a ping success and an up Wi-Fi or Ethernet
                        // interface with an address; if either fails, the status is offline.
                        UpdateNetworkStatus(pingSuccess && CheckNetworkAvailability());
                        // Passing the token lets Dispose end the wait immediately through
                        // OperationCanceledException instead of waiting out the interval.
                        await Task.Delay(pingInterval, token);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    catch (ObjectDisposedException)
                    {
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any other error is logged and the loop keeps running, so one bad round
                        // doesn't stop monitoring.
                        SeldeFen.Instance.ErrorWithFunctionName(ex, false);
                    }
                }
            }, token);
        }

        private async Task<bool> CheckPingAvailabilityAsync()
        {
            // Endpoints are tried in order and the first Success returns, so a healthy network
            // normally costs one ping per round.
            foreach (var endpoint in pingEndpoints)
            {
                try
                {
                    using var ping = new System.Net.NetworkInformation.Ping();
                    var reply = await ping.SendPingAsync(endpoint, pingTimeout);
                    if (reply.Status == IPStatus.Success)
                    {
                        return true;
                    }
                }
                catch (PingException)
                {
                    // PingException moves on quietly; other exceptions are logged and also move on
                    // to the next endpoint.
                    continue;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Ping error for {endpoint}: {ex.Message}");
                }
            }
            return false;
        }

        private bool CheckNetworkAvailability()
        {
            try
            {
                // Only interfaces that are Up, of Wi-Fi or Ethernet type and holding at least one
                // unicast address count; loopback and every other interface type are ignored.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Any(ni => 
                        ni.OperationalStatus == OperationalStatus.Up &&
                        (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                         ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet) &&
                        ni.GetIPProperties()?.UnicastAddresses?.Any() == true);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Network interface check failed: {ex.Message}");
                return false;
            }
        }
        
        private void HandleNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // The OS flag alone is not trusted and is combined with the interface check; pings are
            // not consulted here, so the next ping round can flip the status back.
            UpdateNetworkStatus(e.IsAvailable && CheckNetworkAvailability());
        }
        
        private void HandleNetworkAddressChanged(object sender, EventArgs e)
        {
            UpdateNetworkStatus(CheckNetworkAvailability());
        }
        
        private void UpdateNetworkStatus(bool newStatus)
        {
            // Unchanged values raise nothing, so repeated checks with the same result stay silent;
            // handlers run synchronously on whichever thread detected the change.
            if (newStatus != isNetworkAvailable)
            {
                isNetworkAvailable = newStatus;
                try
                {
                    // Subscriber exceptions are caught so a throwing handler can't break the ping
                    // loop or the NetworkChange callback thread.
                    NetworkStatusChanged?.Invoke(this, new NetworkStatusEventArgs(isNetworkAvailable));
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error raising network status event: {ex.Message}");
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            // With disposing false, only the flag and the shared instance are cleared below;
            // managed cleanup is skipped.
            if (disposing)
            {
                try
                {
                    // First cancel the token
                    cancellationTokenSource.Cancel();
                    
                    // Then wait for the ping task to complete
                    if (pingMonitoringTask != null)
                    {
                        try
                        {
                            // Blocks until the loop notices the cancellation requested above; a
                            // faulted or cancelled task surfaces here as an exception and is only
                            // logged.
                            pingMonitoringTask?.Wait();
                        } 
                        catch (Exception e)
                        {
                            Console.WriteLine("Handled -> Error during disposal when waiting for pingMonitoringTask : " + e.Message);
                        }
                    }

                    // Finally dispose the cancellation token
                    cancellationTokenSource.Dispose();
                    pingMonitoringTask = null;
                    
                    // Remove event handlers
                    NetworkChange.NetworkAvailabilityChanged -= HandleNetworkAvailabilityChanged;
                    NetworkChange.NetworkAddressChanged -= HandleNetworkAddressChanged;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error during disposal: {ex.Message}");
                }
            }
            
            // Set even when cleanup threw, so a second Dispose does nothing.
            isDisposed = true;
            lock (lockObject)
            {
                if (instance == this)
                {
                    // Cleared only if this monitor is still the shared one, so disposing an old
                    // instance can't drop a newer one; the next Instance access then builds a
                    // monitor with a new token source.
                    instance = null;
                }
            }
        }
    }

    public class NetworkStatusEventArgs : EventArgs
    {
        public bool IsConnected { get; }

        public NetworkStatusEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }
    }
}
