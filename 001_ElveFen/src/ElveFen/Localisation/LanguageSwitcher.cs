using System;
using System.Collections.Generic;
using ElveFen.Contracts;
using UnityEngine;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Orchestrates every language switch: load, parse, replace, re-font and
    /// re-translate as a single logical operation.
    ///
    /// The outgoing asset set is released once a re-font away from it has
    /// succeeded. A set whose re-font failed waits in a queue and is released
    /// after a later re-font away from it succeeds.
    /// </summary>
    public sealed class LanguageSwitcher
    {
        private readonly IAssetLoader _loader;
        private readonly StringTable _strings;
        private readonly IGameLogger _logger;
        private readonly Func<string, IReadOnlyCollection<string>> _fontAddressesFor;
        private readonly Action<LanguageAssetSet, LanguageAssetSet> _refont;
        private readonly Action _retranslate;
        private readonly Action _notifyUpdated;

        private readonly List<LanguageAssetSet> _deferred = new List<LanguageAssetSet>();

        // Reported rather than thrown: failures are logged and the current
        // language stays in place.
        internal const string StepFailedMessage = "Language switch step threw";
        internal const string SwitchFailedMessage = "Language switch failed";

        private sealed class Request
        {
            public string LanguageId;
            public OverrideSet Overrides;
            public LanguageAssetSet Set;
        }

        private Request _pending;
        private LanguageAssetSet _active;
        private string[] _activeValues;

        public LanguageSwitcher(
            IAssetLoader loader,
            StringTable strings,
            IGameLogger logger,
            Func<string, IReadOnlyCollection<string>> fontAddressesFor,
            Action<LanguageAssetSet, LanguageAssetSet> refont,
            Action retranslate,
            Action notifyUpdated)
        {
            _loader = loader;
            _strings = strings ?? throw new ArgumentNullException(nameof(strings));
            _logger = logger;
            _fontAddressesFor = fontAddressesFor;
            _refont = refont;
            _retranslate = retranslate;
            _notifyUpdated = notifyUpdated;
        }

        public string CurrentLanguageId { get; private set; }

        /// <summary>The language being loaded; null when no request is pending.</summary>
        public string PendingLanguageId => _pending?.LanguageId;

        /// <summary>
        /// Starts a switch. A request for the pending language folds its new
        /// overrides into the in-flight load, so the last definition applied
        /// wins; a different target supersedes the pending one.
        /// </summary>
        public void Switch(string languageId)
        {
            // Staged overrides are taken on every call, even when the request is folded into a
            // pending load, so they are consumed exactly once.
            var staged = _strings.TakeStaged();

            // English commits with no values and no asset set, so StringTable falls through to its
            // English catalog.
            if (languageId == "english")
            {
                // Nothing to load. StringTable keeps its English baseline; the
                // current frame still gets its consumers retranslated.
                CancelPending();
                Commit(languageId, null, staged, null);
                return;
            }

            // Re-selecting the current language recommits the same values and set; Commit sees
            // incoming equal to active and releases nothing.
            if (languageId == CurrentLanguageId)
            {
                CancelPending();
                Commit(languageId, _activeValues, staged, _active);
                return;
            }

            if (_pending != null && _pending.LanguageId == languageId)
            {
                // Same target already loading: only the overrides change.
                if (staged != null)
                {
                    // A null staged set keeps the overrides already attached to the pending
                    // request.
                    _pending.Overrides = staged;
                }

                return;
            }

            // A different target releases the pending set before starting, so only one load is
            // ever in flight.
            CancelPending();
            StartRequest(languageId, staged);
        }

        private void StartRequest(string languageId, OverrideSet staged)
        {
            if (_loader == null)
            {
                Log($"Language switch to '{languageId}' failed: no asset loader configured; staying on '{CurrentLanguageId}'.");
                _logger?.Error(SwitchFailedMessage, sendTrace: false);
                return;
            }

            // The request is stored before Load starts, because the callback may run synchronously
            // and must find itself pending.
            var request = new Request { LanguageId = languageId, Overrides = staged, Set = new LanguageAssetSet(_loader) };
            _pending = request;
            try
            {
                request.Set.Load(_fontAddressesFor?.Invoke(languageId) ?? NoAddresses,
                    LocalisationAddresses.Strings(languageId),
                    (ok, error) => OnRequestLoaded(request, ok, error));
            }
            catch (Exception e)
            {
                // If the callback already ran or a nested switch replaced this request, the
                // exception is not this request's to handle and is rethrown.
                if (!ReferenceEquals(_pending, request))
                {
                    throw;
                }

                _pending = null;
                Fail(request, "loading threw: " + e.Message);
            }
        }

        private void OnRequestLoaded(Request request, bool ok, string error)
        {
            // A cancelled or superseded request is ignored.
            if (!ReferenceEquals(_pending, request))
            {
                return;
            }

            // Cleared before parsing so a failure below leaves no pending request behind.
            _pending = null;

            if (!ok)
            {
                Fail(request, error + "." + EditorHint(request.LanguageId));
                return;
            }

            // Parsing into a separate array means a bad file leaves the current table untouched.
            if (!StringTableLoader.TryLoad(request.Set.StringsJson, _strings, out var values, out var parseError))
            {
                Fail(request, "invalid strings JSON: " + parseError + ".");
                return;
            }

            // The raw JSON is no longer needed once parsed.
            request.Set.DropStringsJson();

            Commit(request.LanguageId, values, request.Overrides, request.Set);
        }

        private void Commit(string languageId, string[] values, OverrideSet overrides, LanguageAssetSet incoming)
        {
            // When the incoming set is the active one, nothing is outgoing and nothing gets
            // released.
            var outgoing = ReferenceEquals(_active, incoming) ? null : _active;
            CurrentLanguageId = languageId;
            _activeValues = values;
            _active = incoming;

            // Strings flip before any re-font so screens that re-translate
            // during their own re-font already see the new language.
            _strings.Commit(values, overrides);

            var completed = new List<LanguageAssetSet>();

            var refontOk = Run(() => _refont?.Invoke(incoming, outgoing), "refont");
            if (refontOk)
            {
                // The re-font moved consumers off the outgoing set; queued
                // predecessors get another re-font attempt.
                if (outgoing != null)
                {
                    completed.Add(outgoing);
                }

                // Walks backwards so removing an entry does not skip the next one.
                for (var i = _deferred.Count - 1; i >= 0; i--)
                {
                    var deferred = _deferred[i];
                    if (Run(() => _refont?.Invoke(incoming, deferred), "refont"))
                    {
                        _deferred.Remove(deferred);
                        completed.Add(deferred);
                    }
                }
            }
            else if (outgoing != null)
            {
                // A failed re-font leaves consumers on the old set, so it is queued rather than
                // released.
                _deferred.Add(outgoing);
            }

            Run(_retranslate, "retranslate");
            Run(_notifyUpdated, "OnLanguageUpdated");

            // Sets are released only after their consumers had their chance to
            // move off the old fonts.
            foreach (var set in completed)
            {
                set.Release();
            }
        }

        internal void CancelPending()
        {
            if (_pending == null)
            {
                return;
            }

            var request = _pending;
            _pending = null;
            // The pending set is released at once; its late callback is then ignored by the
            // reference check.
            request.Set.Release();
        }

        /// <summary>Releases the pending and queued asset sets.</summary>
        internal void Teardown()
        {
            CancelPending();
            foreach (var set in _deferred)
            {
                set.Release();
            }

            _deferred.Clear();
        }

        private void Fail(Request request, string error)
        {
            request.Set.Release();
            Log($"Language switch to '{request.LanguageId}' failed (staying on '{CurrentLanguageId}'): {error}");
            _logger?.Error(SwitchFailedMessage, sendTrace: false);
        }

        private bool Run(Action action, string step)
        {
            // A missing callback counts as success, so sets are still released when no re-font is
            // wired.
            if (action == null)
            {
                return true;
            }

            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                if (_logger != null)
                {
                    _logger.Log($"Language switch to '{CurrentLanguageId}': {step} threw: {e.Message}", true);
                    _logger.Error(StepFailedMessage, sendTrace: false);
                    _logger.SendException(e);
                }
                else
                {
                    Debug.LogException(e);
                }

                return false;
            }
        }

        private void Log(string message)
        {
            _logger?.Log(message, true);
        }

        private static string EditorHint(string languageId)
        {
            return string.Empty;
        }

        private static readonly string[] NoAddresses = Array.Empty<string>();
    }
}
