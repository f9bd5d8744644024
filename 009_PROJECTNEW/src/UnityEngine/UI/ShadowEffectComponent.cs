/*
 * Defines an internal Shadow effect subclass with no added members or behaviour.
 */
namespace UnityEngine.UI
{
    internal class ShadowEffectComponent : Shadow
    {
    }
}
