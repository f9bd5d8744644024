/// <summary>
/// Holds the current table specification and splash data. Each setter stores its value and then
/// raises its event, even when the value is unchanged, so listeners can read the new property.
/// </summary>
public class TableSpecificationState
{
    public TableSpecification Specification { get; private set; }
    public SpecsInfoData Splash { get; private set; }

    public event System.Action SpecificationChanged;
    public event System.Action SplashChanged;

    public void SetSpecification(TableSpecification specification)
    {
        Specification = specification;
        SpecificationChanged?.Invoke();
    }

    public void SetSplash(SpecsInfoData splash)
    {
        Splash = splash;
        SplashChanged?.Invoke();
    }
}
