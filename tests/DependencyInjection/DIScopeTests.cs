/*
 * Tests DIScope, a scene component that builds its container when its GameObject becomes active
 * and that sets AppDI.Root if it is a root. Each test makes scopes through the Scope helper, which
 * puts private serialized fields in place while the object is inactive, then checks resolution
 * across the parent chain, lifetimes, factories, hierarchy lookup and the teardown on Destroy. The
 * engine loop and AppDI.Root are static, so every test resets the loop before and after it runs.
 */
using System;
using System.Reflection;
using ElveFen.DependencyInjection;
using UnityEngine;
using Xunit;

namespace Tests.DependencyInjection
{
    public interface IGreeter { string Greet(); }

    public sealed class Greeter : IGreeter
    {
        public string Greet() => "hello";
    }

    /// <summary>
    /// The Disposed flag lets a test see that a scope released an object it owned when the scope
    /// was destroyed.
    /// </summary>
    public sealed class Counter : IDisposable
    {
        public bool Disposed;
        public void Dispose() => Disposed = true;
    }

    /// <summary>
    /// An empty component, used only as the target of a hierarchy lookup.
    /// </summary>
    public sealed class Marker : MonoBehaviour { }

    /// <summary>A scene scope whose registrations are given by the test.</summary>
    public sealed class TestScope : DIScope
    {
        /// <summary>
        /// This must be set before the GameObject is activated, because the registrations are read
        /// when the scope builds.
        /// </summary>
        internal Action<IDIRegistrar> configure;

        protected override void Configure(IDIRegistrar registrar) => configure?.Invoke(registrar);
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, so no other test that uses the
    /// shared engine loop or AppDI.Root runs at the same time.
    /// </summary>
    [Collection("Engine")]
    public sealed class DIScopeTests : IDisposable
    {
        public DIScopeTests() => EngineLoop.Reset();

        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// Builds a scope the way a scene holds one: the object starts inactive, the serialized
        /// fields are set, then activation sends Awake.
        /// </summary>
        private static TestScope Scope(string name, Action<IDIRegistrar> configure, bool isRoot = false, DIScope parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var scope = go.AddComponent<TestScope>();
            // isRoot and parentScope are non-public, so they are set by reflection, and this must
            // happen before go.SetActive(true) triggers the build.
            typeof(DIScope).GetField("isRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scope, isRoot);
            typeof(DIScope).GetField("parentScope", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scope, parent);
            scope.configure = configure;
            go.SetActive(true);
            return scope;
        }

        [Fact]
        public void RootScope_BuildsInAwakeAndServesAppDI()
        {
            var root = Scope("AppScope", r => r.Register<IGreeter, Greeter>(DILifetime.Singleton), isRoot: true);
            EngineLoop.RunFrames(1);

            Assert.True(root.IsBuilt);
            Assert.Same(root, AppDI.Root);
            Assert.Equal("hello", AppDI.Resolve<IGreeter>().Greet());
            // AppDI resolves through the root scope, so a singleton from either path is the same
            // object.
            Assert.Same(AppDI.Resolve<IGreeter>(), root.Resolve<IGreeter>());
        }

        [Fact]
        public void Resolve_ThrowsForUnregisteredType_TryResolveReturnsFalse()
        {
            var root = Scope("AppScope", r => { }, isRoot: true);

            // ThrowsAny accepts any exception type, so the exact type the container throws does
            // not matter here.
            Assert.ThrowsAny<Exception>(() => root.Resolve<IGreeter>());
            Assert.False(root.TryResolve<IGreeter>(out var greeter));
            // On failure the out value is the default, null for an interface.
            Assert.Null(greeter);
        }

        [Fact]
        public void RegisterComponentInHierarchy_FindsInactiveComponentCreatedAfterBuild()
        {
            var root = Scope("AppScope", r => r.RegisterComponentInHierarchy<Marker>(), isRoot: true);

            // The lookup runs on first resolve, so an object made after the build is found, also
            // when it sits inactive under an inactive parent.
            var parent = new GameObject("Panel");
            parent.SetActive(false);
            var child = new GameObject("Marker");
            child.transform.SetParent(parent.transform);
            var marker = child.AddComponent<Marker>();

            Assert.Same(marker, root.Resolve<Marker>());
        }

        [Fact]
        public void ChildScope_ResolvesFromParentButParentNotFromChild()
        {
            var root = Scope("AppScope", r => r.Register<IGreeter, Greeter>(DILifetime.Singleton), isRoot: true);
            var table = Scope("TableScope", r => r.RegisterInstance("table"), parent: root);

            Assert.Same(root.Resolve<IGreeter>(), table.Resolve<IGreeter>());
            Assert.Equal("table", table.Resolve<string>());
            // A lookup walks only upward, so the root cannot see the child's string.
            Assert.False(root.TryResolve<string>(out _));
        }

        [Fact]
        public void ScopeWithoutParent_FallsBackToRoot_AndParentBuildsFirst()
        {
            // A child whose parent is not built yet builds the parent first.
            var go = new GameObject("AppScope");
            // The root stays inactive, so nothing builds it on its own; the only trigger left is
            // the child below.
            go.SetActive(false);
            var root = go.AddComponent<TestScope>();
            typeof(DIScope).GetField("isRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(root, true);
            root.configure = r => r.RegisterInstance<IGreeter>(new Greeter());
            var early = Scope("Early", r => { }, parent: root);
            // The root's object is still inactive here, so this build can only have come from the
            // child's activation.
            Assert.True(root.IsBuilt);
            Assert.NotNull(early.Resolve<IGreeter>());

            // With no parent set, a non-root scope hangs under AppDI.Root.
            var orphan = Scope("Orphan", r => { });
            Assert.Same(root.Resolve<IGreeter>(), orphan.Resolve<IGreeter>());
        }

        [Fact]
        public void Lifetimes_SingletonSharedScopedPerScopeTransientNew()
        {
            var root = Scope("AppScope", r =>
            {
                // Greeter as a concrete type and IGreeter through a factory are separate
                // registrations, so each lifetime is checked on its own contract.
                r.Register<Greeter>(DILifetime.Singleton);
                r.Register<Counter>(DILifetime.Scoped);
                r.RegisterFactory<IGreeter>(_ => new Greeter(), DILifetime.Transient);
            }, isRoot: true);
            var a = Scope("A", r => { }, parent: root);
            var b = Scope("B", r => { }, parent: root);

            // Neither child registers anything, so both reach the root's singleton, which is kept
            // once in the root.
            Assert.Same(a.Resolve<Greeter>(), b.Resolve<Greeter>());
            Assert.Same(a.Resolve<Counter>(), a.Resolve<Counter>());
            // A scoped object is kept per resolving scope, so A and B each get their own Counter.
            Assert.NotSame(a.Resolve<Counter>(), b.Resolve<Counter>());
            Assert.NotSame(a.Resolve<IGreeter>(), a.Resolve<IGreeter>());
        }

        [Fact]
        public void UndefinedLifetime_MapsToTransient()
        {
            // 42 is not a defined DILifetime member; two resolves giving different objects show
            // that it is treated as transient.
            var root = Scope("AppScope", r => r.Register<Greeter>((DILifetime)42), isRoot: true);

            Assert.NotSame(root.Resolve<Greeter>(), root.Resolve<Greeter>());
        }

        [Fact]
        public void RegisterFactory_SeesTheScopeItIsResolvedFrom()
        {
            // The string is registered only in the child, so the factory can succeed only if s is
            // the scope the int is resolved from: "four".Length gives 4.
            var root = Scope("AppScope", r => r.RegisterFactory(s => s.Resolve<string>().Length, DILifetime.Transient), isRoot: true);
            var child = Scope("Child", r => r.RegisterInstance("four"), parent: root);

            Assert.Equal(4, child.Resolve<int>());
        }

        [Fact]
        public void Destroy_DisposesOwnedObjects_AndOldRootDoesNotClearNewerRoot()
        {
            var first = Scope("Old", r => r.Register<Counter>(DILifetime.Singleton), isRoot: true);
            var counter = first.Resolve<Counter>();
            // A newer root replaces the first as AppDI.Root.
            var second = Scope("New", r => { }, isRoot: true);
            Assert.Same(second, AppDI.Root);

            // Destroy takes effect at the end of a frame, so a frame is run before the checks.
            UnityEngine.Object.Destroy(first.gameObject);
            EngineLoop.RunFrames(1);

            Assert.True(counter.Disposed);
            Assert.False(first.IsBuilt);
            // Destroying a root that is no longer current leaves AppDI.Root alone.
            Assert.Same(second, AppDI.Root);

            UnityEngine.Object.Destroy(second.gameObject);
            EngineLoop.RunFrames(1);
            // Destroying the current root clears AppDI.Root.
            Assert.Null(AppDI.Root);
        }

        [Fact]
        public void SetParent_AfterBuild_Throws()
        {
            var root = Scope("AppScope", r => { }, isRoot: true);

            // The root was built while Scope ran, so any later change of parent is rejected, even
            // to null.
            Assert.Throws<InvalidOperationException>(() => root.SetParent(null));
        }
    }
}
