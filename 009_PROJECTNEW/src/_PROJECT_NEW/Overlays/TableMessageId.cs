/// <summary>
/// Server message ids of a top-up answer that mean the chips were added.
/// </summary>
public enum TableMessageId
{
    // No file in the tree gives these codes; each takes a code that no table message id in
    // GameEngineLocalizationSupport.GameTableMessage uses.
    WALLET_RESERVED_FOR_NEXT_HAND = 28,
    PLAYER_TO_SIT_IN = 29
}
