/// <summary>
/// default(AvatarType) is internalAvatar (0), not the DEFAULT member (2).
/// </summary>
public enum AvatarType
{
    internalAvatar=0,
    externalAvatar=1,
    DEFAULT=2
}
