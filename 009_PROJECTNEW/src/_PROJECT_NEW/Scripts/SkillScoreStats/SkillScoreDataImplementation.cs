/*
 * Holds the parsed skill-score dictionary behind the ISkillScoreDataPojo interface.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    public class SkillScoreDataImplementation : ISkillScoreDataPojo
    {
        public SkillScoreDataPojo.Root SkillScoreDataPojo { get; set; }
    }
}
