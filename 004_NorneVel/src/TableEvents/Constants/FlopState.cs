/*
 * Two labels exposed as get-only static properties, so they cannot serve as switch case labels.
 */
namespace NorneVel.TableEvents.Constants
{
    public static class FlopState
    {
        public static string PreFlop { get; } = "PreFlop";
        public static string PostFlop { get; } = "PostFlop";
    }
}
