/*
 * Tests LanguageModule switching languages through LocalisationServices, which is given a fake
 * table loader and a logger that records errors. English commits at once from the built-in table;
 * another language loads its JSON table by address, keys it lacks fall back to English, and a bad
 * or missing table leaves the current language in place with one logged error. Remote overrides
 * are stored and applied at the next switch, bound labels are rewritten on each switch, and a load
 * that is still in flight is either completed with new overrides or dropped when another language
 * is chosen. LanguageModule and LocalisationServices keep static state, so both are reset before
 * and after every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElveFen.Contracts;
using ElveFen.Localisation;
using SyteNia;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Localisation
{
    [Collection("Engine")]
    public class LanguageSwitchTests : IDisposable
    {
        /// <summary>Serves string tables by address, at once or on the next frame, counting open handles.</summary>
        private class TableLoader : IAssetLoader
        {
            /// <summary>
            /// Maps an address to the JSON text served for it; tests add, replace or remove entries
            /// to shape what a load returns.
            /// </summary>
            public readonly Dictionary<string, string> Tables = new();
            /// <summary>
            /// When true, every delivery goes through EngineLoop.Post, so the result arrives on a
            /// later engine step as an asynchronous load would.
            /// </summary>
            public bool NextFrame;
            /// <summary>
            /// Handles handed out and not yet released; tests check it is empty to prove each
            /// loaded asset was released.
            /// </summary>
            private readonly HashSet<int> open = new();
            private int nextHandle;

            public int OpenHandleCount => open.Count;

            public void Load<T>(string address, Action<T, int> onLoaded) where T : UnityEngine.Object
            {
                void Deliver()
                {
                    // An unknown address answers null with handle 0, and that handle is not added
                    // to the open set.
                    if (!Tables.TryGetValue(address, out var json))
                    {
                        onLoaded(null, 0);
                        return;
                    }

                    // Handles count up from 1, so each successful load gets a fresh one, and it is
                    // counted as open until Release removes it.
                    open.Add(++nextHandle);
                    // The cast succeeds only when T is TextAsset or a type it derives from; any
                    // other T throws InvalidCastException.
                    onLoaded((T)(UnityEngine.Object)new TextAsset(json), nextHandle);
                }

                if (NextFrame)
                    EngineLoop.Post(Deliver);
                else
                    Deliver();
            }

            public void Release(int handle) => open.Remove(handle);
        }

        private class RecordingLogger : IGameLogger
        {
            /// <summary>
            /// Only errors are recorded, and Log and Warn drop their messages, so
            /// Assert.Empty(logger.Errors) checks errors alone.
            /// </summary>
            public readonly List<string> Errors = new();
            public void Log(string message, bool allowInProd = false) { }
            public void Warn(string message) { }
            public void Error(string message, bool sendTrace = false) => Errors.Add(message);
            public void Error(Exception exception, bool sendTrace = false) => Errors.Add(exception.Message);
            public void SendException(Exception exception) => Errors.Add(exception.Message);
        }

        private const string French = "Localisation/Strings/french";
        private readonly TableLoader loader = new();
        private readonly RecordingLogger logger = new();

        public LanguageSwitchTests()
        {
            EngineLoop.Reset();
            LocalisationServices.ResetForTests();
            LanguageModule.ResetForTests();
            // Only the holdem name is translated; every other key must fall back to English.
            loader.Tables[French] = "{\"tableName\":{\"holdem\":\"Hold'em FR\"}}";
            // Configure runs before any SetLanguage, so every switch in a test reaches this loader
            // and logger.
            LocalisationServices.Configure(loader, logger);
        }

        public void Dispose()
        {
            LocalisationServices.ResetForTests();
            LanguageModule.ResetForTests();
            EngineLoop.Reset();
        }

        [Fact]
        public void English_commits_the_built_in_table()
        {
            // Before any language is committed, a lookup returns the fallback given to it.
            Assert.Equal("fallback", AppStringKey.TableName_Holdem.GetTranslatedValue("fallback"));

            LanguageModule.SetLanguage(Language.ENGLISH);

            Assert.Equal(Language.ENGLISH, LanguageModule.GetCurrentLanguage);
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());
            Assert.Equal("PLO4", AppStringKey.TableName_Plo4.GetTranslatedValue());
            // The key order and the generated English table agree (a mismatch is logged).
            Assert.Empty(logger.Errors);
            // The English table has one entry per AppStringKey member; fewer or more would break
            // the key order that lookups rely on.
            Assert.Equal(LocalisationData.KeyCount, Enum.GetNames(typeof(AppStringKey)).Length);
        }

        [Fact]
        public void Another_language_loads_its_table_and_missing_keys_fall_back_to_English()
        {
            var updates = 0;
            LanguageModule.SetLanguage(Language.ENGLISH);
            // The handler is added after English is set, so only the French switch is counted.
            LanguageModule.OnLanguageUpdated += () => updates++;

            LanguageModule.SetLanguage(Language.FRENCH);

            Assert.Equal(Language.FRENCH, LanguageModule.GetCurrentLanguage);
            Assert.Equal("Hold'em FR", AppStringKey.TableName_Holdem.GetTranslatedValue());
            Assert.Equal("PLO4", AppStringKey.TableName_Plo4.GetTranslatedValue());
            // This key is not in the French table, so the English value is returned.
            Assert.Equal("{0} {1}", AppStringKey.Common_Texas6PlusTableNameWithBlinds.GetTranslatedValue());
            Assert.Equal(1, updates);
            // The strings asset is released as soon as its text is read.
            Assert.Equal(0, loader.OpenHandleCount);

            LanguageModule.SetLanguage(Language.ENGLISH);
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());
            Assert.Empty(logger.Errors);
        }

        [Fact]
        public void Remote_overrides_apply_at_the_next_switch_and_stay_until_replaced()
        {
            LanguageModule.SetLanguage(Language.ENGLISH);

            LanguageModule.InitRemoteDict("{\"tableName\":{\"holdem\":\"Remote Hold'em\",\"no.such\":\"x\"}}");
            // Overrides are only stored at this point; the committed table still gives the
            // built-in value.
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());

            LanguageModule.SetLanguage(Language.FRENCH);
            // At the switch the override wins over the French table's own "Hold'em FR".
            Assert.Equal("Remote Hold'em", AppStringKey.TableName_Holdem.GetTranslatedValue());

            // Overrides outlive later switches until a new set is committed.
            LanguageModule.SetLanguage(Language.ENGLISH);
            Assert.Equal("Remote Hold'em", AppStringKey.TableName_Holdem.GetTranslatedValue());

            // A null set replaces the overrides, and like any set it takes effect at the next
            // switch.
            LanguageModule.InitRemoteDict(null);
            LanguageModule.SetLanguage(Language.ENGLISH);
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());
        }

        [Fact]
        public void A_bound_label_is_retranslated_on_switch()
        {
            LanguageModule.SetLanguage(Language.ENGLISH);
            var go = new GameObject("Label");
            // Inactive while it is set up, so the binder gets its maps before it is enabled.
            go.SetActive(false);
            var label = go.AddComponent<TextMeshProUGUI>();
            var binder = go.AddComponent<LocalizedTextBinder>();
            // What the scene holds: one map from a key name to the label.
            var maps = new List<LocalizedTextBinder.TextKeyMap>
            {
                new() { key = new AppStringKeyReference { key = nameof(AppStringKey.TableName_Holdem) }, textComp = label }
            };
            // textKeyMaps is private, so it is set by reflection as the scene would have filled
            // it.
            typeof(LocalizedTextBinder).GetField("textKeyMaps", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(binder, maps);
            go.SetActive(true);
            // The label is checked only after one engine step, so the first text may be written
            // during that step.
            EngineLoop.Step();
            Assert.Equal("NLH", label.text);

            LanguageModule.SetLanguage(Language.FRENCH);
            // NextFrame is false, so the French table loads and the label is rewritten before
            // SetLanguage returns.
            Assert.Equal("Hold'em FR", label.text);

            // A destroyed label is dropped, not written to.
            UnityEngine.Object.Destroy(go);
            // The step lets the deferred Destroy take place before the next switch.
            EngineLoop.Step();
            LanguageModule.SetLanguage(Language.ENGLISH);
            // The label still shows the French text, so the destroyed binder was not run on the
            // switch back to English.
            Assert.Equal("Hold'em FR", label.text);
            Assert.Empty(logger.Errors);
        }

        /// <summary>
        /// The three cases are a JSON array rather than an object, truncated JSON, and no table at
        /// the address, which makes the loader answer null.
        /// </summary>
        [Theory]
        [InlineData("[\"not\", \"an object\"]")]
        [InlineData("{\"tableName\": ")]
        [InlineData(null)]
        public void A_bad_or_missing_table_is_rejected_and_the_current_language_stays(string table)
        {
            if (table == null)
                loader.Tables.Remove(French);
            else
                loader.Tables[French] = table;
            var updates = 0;
            LanguageModule.SetLanguage(Language.ENGLISH);
            LanguageModule.OnLanguageUpdated += () => updates++;

            LanguageModule.SetLanguage(Language.FRENCH);

            Assert.Equal(Language.ENGLISH, LanguageModule.GetCurrentLanguage);
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());
            // Exactly one error, the switcher's fixed failure message, is logged for each case.
            Assert.Equal(new[] { LanguageSwitcher.SwitchFailedMessage }, logger.Errors);
            Assert.Equal(0, updates);
            // Even a table that fails to parse leaves no handle open.
            Assert.Equal(0, loader.OpenHandleCount);
        }

        [Fact]
        public void A_load_in_flight_takes_new_overrides_for_its_language_and_is_dropped_for_another()
        {
            // From here every load completes only on a later engine step.
            loader.NextFrame = true;
            loader.Tables["Localisation/Strings/german"] = "{\"tableName\":{\"holdem\":\"Hold'em DE\"}}";
            LanguageModule.SetLanguage(Language.ENGLISH);

            LanguageModule.SetLanguage(Language.FRENCH);
            // While the French load is in flight, its id is shown as pending.
            Assert.Equal("french", LocalisationServices.Switcher.PendingLanguageId);
            LanguageModule.InitRemoteDict("{\"tableName\":{\"plo4\":\"Remote PLO4\"}}");
            // French is requested again while its own load is pending, and the overrides committed
            // just before are expected on the result.
            LanguageModule.SetLanguage(Language.FRENCH);
            // RunUntil steps the loop until the pending id clears or 10 frames pass, and returns
            // whether the condition was met.
            Assert.True(EngineLoop.RunUntil(() => LocalisationServices.Switcher.PendingLanguageId == null, 10));
            Assert.Equal(Language.FRENCH, LanguageModule.GetCurrentLanguage);
            Assert.Equal("Remote PLO4", AppStringKey.TableName_Plo4.GetTranslatedValue());

            // English needs no load: it commits at once and the German load's late result is ignored.
            LanguageModule.SetLanguage(Language.GERMAN);
            LanguageModule.SetLanguage(Language.ENGLISH);
            // Three frames let the German load deliver; its result comes after English was chosen
            // and must not change the language.
            EngineLoop.RunFrames(3);

            Assert.Equal(Language.ENGLISH, LanguageModule.GetCurrentLanguage);
            Assert.Equal("NLH", AppStringKey.TableName_Holdem.GetTranslatedValue());
            // The dropped German asset is still released.
            Assert.Equal(0, loader.OpenHandleCount);
            Assert.Empty(logger.Errors);
        }
    }
}
