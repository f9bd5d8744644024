/*
 * Numbered 0 to 4; WinnerHandStrengthInfoBean.runId uses this type.
 */
namespace NorneVel.TableEvents.Enums
{
    public enum InteractiveRITOption
    {
        RunOnce = 0,
        RunItTwice = 1,
        RunItTwicePlusOne = 2,
        Accept = 3,
        Reject = 4,
    }
}
