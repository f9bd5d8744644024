/*
 * Data shapes for bulk skill-score data: Root is a string-keyed dictionary whose values are
 * PlayerStats records with score, rank and winnings.
 */
using System.Collections.Generic;

public class SkillScoreBulkDataPojo
{
    public class PlayerStats
    {
        public string UserId { get; set; }
        public int SkillScore { get; set; }
        public int SkillScoreRank { get; set; }
        public long TotalWinnings { get; set; }
    }

    /// <summary>
    /// Inherits Dictionary directly, so it adds no members of its own.
    /// </summary>
    public class Root: Dictionary<string,PlayerStats>
    {
    }
}
