/// <summary>
/// Value type with a cell's special flag, total count and amount per bounty.
/// </summary>
public struct GridCellData {
    public bool IsSpecial;
    public int TotalCount;
    public double AmountPerBounty;
}
