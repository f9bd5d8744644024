/*
 * Container-neutral lookup API; TryResolve reports success through its return value.
 */
namespace ElveFen.DependencyInjection
{
    public interface IDIResolver
    {
        T Resolve<T>();

        bool TryResolve<T>(out T instance);
    }
}
