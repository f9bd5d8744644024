/// <summary>
/// Exposes a SkillScoreBulkDataPojo.Root through a settable property to satisfy
/// ISkillScoreBulkDataPojo.
/// </summary>
public class SkillScoreBulkDataImplementation : ISkillScoreBulkDataPojo
{
    public SkillScoreBulkDataPojo.Root SkillScoreBulkDataPojo { get; set; }
}
