// Stand-in for VContainer's Lifetime enum.
namespace VContainer
{
    public enum Lifetime
    {
        Transient,
        Singleton,
        Scoped,
    }
}
