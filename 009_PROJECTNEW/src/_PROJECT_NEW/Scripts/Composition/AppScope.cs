using _PROJECT_NEW.Scripts.UnityUtils;
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using LottiePlayer_Animation;
using PBNamedPipe;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// The services the application holds for its whole life — logging, telemetry,
    /// pipes, asset and image loading.
    /// </summary>
    public class AppScope : DIScope
    {
        /// <summary>
        /// Registers the services the app holds for its whole life; nothing here is tied to a
        /// single table.
        /// </summary>
        protected override void Configure(IDIRegistrar registrar)
        {
            // Existing singletons are registered as they are, so every resolve returns that same
            // object.
            registrar.RegisterInstance<IGameLogger>(UnityLogger.Instance);
            registrar.RegisterInstance<IPipeMessageHandler>(UnityPipeMessageHandler.Instance);

            // Transient, so each resolve builds a new SentryConfiguration.
            registrar.Register<ISentryConfiguration, SentryConfiguration>(DILifetime.Transient);

            registrar.RegisterInstance<IResourceProvider>(ResourceLoader.DefaultProvider);

            registrar.RegisterInstance<IAssetLoader>(AddressablesAssetLoader.Shared);

            // Transient: the downloader carries no state of its own.
            registrar.Register<IImageDownloader, StaticImageDownloader>(DILifetime.Transient);

            // Factories, so the instance is only fetched when first resolved.
            registrar.RegisterFactory<ILottieSource>(_ => LottieDownloader.Instance, DILifetime.Singleton);

            // Like the Lottie source, the factory runs only on first resolve, so
            // WindowController.Instance need not exist while the scope is being configured.
            registrar.RegisterFactory<IWindowFocus>(_ => WindowController.Instance, DILifetime.Singleton);


            // Runs last, after the plain services are registered.
            RegisterAppSingletons(registrar);
        }

        /// <summary>
        /// Components that already exist somewhere in a scene.
        /// </summary>
        private static void RegisterAppSingletons(IDIRegistrar registrar)
        {
            // Each of these needs a matching component already present in the loaded hierarchy
            // when the scope resolves it.
            registrar.RegisterComponentInHierarchy<SoundComponent>();
            registrar.RegisterComponentInHierarchy<LottieAnimationController>();
            registrar.RegisterComponentInHierarchy<GenericNotificationComponent>();
            registrar.RegisterComponentInHierarchy<global::Assets._PROJECT_NEW.Prefabs.Overlays.Prompts.Prefabs.ToolTip.GenericToolTip>();
            registrar.RegisterComponentInHierarchy<global::_PROJECT_NEW.Scripts.MemoryOptimization.MemoryCleanupManager>();
        }
    }
}
