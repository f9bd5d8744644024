/*
 * Checks how UIOverlayCoordinator shows panels and override overlays under each catalog rule, and
 * its fallback for names missing from the catalog. Each test builds a catalog of five entries with
 * in-memory prefabs. Everything loads synchronously, so results can be checked right after each
 * call. EngineLoop is reset before and after every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElveFen.Contracts;
using ElveFen.Overlays;
using UnityEngine;
using Xunit;

namespace Tests.Overlays
{
    /// <summary>
    /// An empty component type. The coordinator opens overlays by it and finds it on the prefabs.
    /// </summary>
    public class OverlayView : MonoBehaviour { }

    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, which keeps the static EngineLoop
    /// state apart.
    /// </summary>
    [Collection("Engine")]
    public class OverlayCoordinatorTests : IDisposable
    {
        /// <summary>
        /// Hands back the matching prefab at once, or null for an unknown path. Every other asset
        /// type loads as null.
        /// </summary>
        private class PrefabProvider : IResourceProvider
        {
            public readonly Dictionary<string, GameObject> Prefabs = new();
            public void LoadGameObject(string path, Action<GameObject> callback, bool unloadAfterHandEnd = true) =>
                callback(Prefabs.TryGetValue(path, out var prefab) ? prefab : null);
            public void LoadSprite(string path, Action<Sprite> callback, bool unloadAfterHandEnd = true) => callback(null);
            public void LoadAllSprites(string path, Action<Sprite[]> callback) => callback(null);
            public void LoadText(string path, Action<TextAsset> callback, bool unloadAfterHandEnd = true) => callback(null);
            public void LoadSound(string path, Action<AudioClip> callback, bool unloadAfterHandEnd = true) => callback(null);
            public void Release(UnityEngine.Object asset) { }
            public void ReleaseSprites(Sprite[] sprites) { }
            public void UnloadAll() { }
        }

        private readonly UIOverlayCoordinator coordinator;

        public OverlayCoordinatorTests()
        {
            EngineLoop.Reset();
            var provider = new PrefabProvider();
            // One panel entry per PanelRule and one override entry per OverrideRule, each keyed
            // "Overlays/" plus its name.
            var entries = new List<OverlayCatalog.Entry>
            {
                Entry(UIOverlayName.Leaderboard, OverlayLayer.Panel, PanelRule.AsToday, OverrideRule.AsToday),
                Entry(UIOverlayName.GameResults, OverlayLayer.Panel, PanelRule.ReplaceOtherPanel, OverrideRule.AsToday),
                Entry(UIOverlayName.GameStats, OverlayLayer.Panel, PanelRule.BlockWhileOtherPanelOpen, OverrideRule.AsToday),
                Entry(UIOverlayName.WinnerPopup, OverlayLayer.Override, PanelRule.AsToday, OverrideRule.SuspendPanels),
                Entry(UIOverlayName.BreakTimer, OverlayLayer.Override, PanelRule.AsToday, OverrideRule.ClosePanels),
            };
            foreach (var entry in entries)
                provider.Prefabs[entry.Key] = Prefab(entry.Key);
            var catalog = ScriptableObject.CreateInstance<OverlayCatalog>();
            // The catalog's entry list is a private field, so it is filled through reflection.
            typeof(OverlayCatalog).GetField("entries", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(catalog, entries);
            // The action => action() argument runs each action it receives at once, on the calling
            // thread.
            var spawner = new OverlaySpawner(provider, catalog, _ => null, action => action(), null);
            coordinator = new UIOverlayCoordinator(spawner, catalog, null);
        }

        public void Dispose() => EngineLoop.Reset();

        private static OverlayCatalog.Entry Entry(UIOverlayName name, OverlayLayer layer, PanelRule panel, OverrideRule over) =>
            new OverlayCatalog.Entry { Name = name, Key = "Overlays/" + name, Layer = layer, PanelRule = panel, OverrideRule = over };

        private static GameObject Prefab(string name)
        {
            var root = new GameObject(name);
            // Each prefab starts inactive and carries both OverlayView and OverlayVisibility.
            root.SetActive(false);
            root.AddComponent<OverlayView>();
            root.AddComponent<OverlayVisibility>();
            return root;
        }

        private bool Open(UIOverlayName name) => coordinator.Open<OverlayView>(name, null);

        [Fact]
        public void PanelRules_ReplaceAndBlock()
        {
            Assert.True(Open(UIOverlayName.Leaderboard));
            Assert.True(coordinator.IsVisible(UIOverlayName.Leaderboard));

            // GameStats is refused while Leaderboard is open, and Open returns false.
            Assert.False(Open(UIOverlayName.GameStats));
            Assert.False(coordinator.IsVisible(UIOverlayName.GameStats));

            // GameResults replaces the open panel, which hides Leaderboard.
            Assert.True(Open(UIOverlayName.GameResults));
            Assert.False(coordinator.IsVisible(UIOverlayName.Leaderboard));
            Assert.Equal(UIOverlayName.GameResults, coordinator.VisiblePanel);
        }

        [Fact]
        public void OverrideRules_SuspendRestoreAndClose()
        {
            Open(UIOverlayName.Leaderboard);
            // SuspendPanels hides the open panel. Closing the override layer shows it again.
            Open(UIOverlayName.WinnerPopup);
            Assert.False(coordinator.IsVisible(UIOverlayName.Leaderboard));
            Assert.Contains(UIOverlayName.WinnerPopup, coordinator.VisibleOverrides);

            coordinator.CloseLayer(OverlayLayer.Override);
            Assert.Empty(coordinator.VisibleOverrides);
            Assert.True(coordinator.IsVisible(UIOverlayName.Leaderboard));

            // ClosePanels shuts the panel outright, so clearing the override layer does not bring
            // Leaderboard back.
            Open(UIOverlayName.BreakTimer);
            Assert.Null(coordinator.VisiblePanel);
            coordinator.CloseLayer(OverlayLayer.Override);
            Assert.False(coordinator.IsVisible(UIOverlayName.Leaderboard));
        }

        [Fact]
        public void UncataloguedName_FallsBackToLegacyFactory()
        {
            var legacy = new GameObject("legacy").AddComponent<OverlayView>();
            OverlayView delivered = null;
            // ChatPanel has no catalog entry, so the given factory supplies the view and the
            // callback receives it.
            Assert.True(coordinator.Open(UIOverlayName.ChatPanel, () => legacy, v => delivered = v));
            Assert.Same(legacy, delivered);
            Assert.True(coordinator.TryGet(UIOverlayName.ChatPanel, () => legacy, out var found));
            Assert.Same(legacy, found);
            // When the factory yields null, Use returns false and never runs the callback, so
            // delivered stays as it was.
            Assert.False(coordinator.Use<OverlayView>(UIOverlayName.ChatPanel, () => null, _ => delivered = null));
            Assert.Same(legacy, delivered);
        }
    }
}
