/// <summary>
/// Shared display constants, including enabled and disabled alpha values, plus a sink interface for
/// sent actions and a guard interface for fold confirmation.
/// </summary>
public static class KPokerConstant
{
    public const string BbDisplayScale = "25%";
    public const string PercentSuffix = "%";
    public const float EnabledAlpha = 1f;
    public const float DisabledAlpha = 0.4f;
}

public interface IKPokerActionSink
{
    void OnActionSent();
}

public interface IKPokerFoldGuard
{
    bool IsCheckAvailable { get; }
    void ConfirmFold(System.Action onConfirmed);
}
