/*
 * Plain Newtonsoft.Json data shapes for a skill score leaderboard reply. The root wraps a
 * response, which wraps data holding the caller's own entry and a list of leaderboard entries,
 * both of the same user type. The JsonProperty attributes map the wire keys, so C# names can
 * differ from them, as when skill_score_rank becomes Rank.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.ElveFen.Utility.SkillScoreBoard
{
    public class SkillScoreRootVO
    {
        [JsonProperty("response")]
        public SkillScoreResponseVO Response { get; set; }
    }

    public class SkillScoreResponseVO
    {
        [JsonProperty("data")]
        public SkillScoreDataVO Data { get; set; }
    }

    public class SkillScoreDataVO
    {
        [JsonProperty("skill_score")]
        public SkillScoreUserVO SelfSkillScore { get; set; }

        /// <summary>
        /// Same element type as SelfSkillScore. If the key is absent from the JSON, Newtonsoft
        /// leaves this list null rather than empty.
        /// </summary>
        [JsonProperty("skill_score_leaderboard")]
        public List<SkillScoreUserVO> SkillScoreLeaderboard { get; set; }
    }

    public class SkillScoreUserVO
    {
        [JsonProperty("user_id")]
        public int UserId { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("avatar_img")]
        public string AvatarImg { get; set; }

        [JsonProperty("skill_score")]
        public int Score { get; set; }

        [JsonProperty("skill_score_rank")]
        public int Rank { get; set; }

        /// <summary>
        /// The rank_diff and score_diff keys are exposed under the Jump names.
        /// </summary>
        [JsonProperty("rank_diff")]
        public int RankJump { get; set; }

        [JsonProperty("score_diff")]
        public int ScoreJump { get; set; }

        [JsonProperty("updated_at")]
        public string UpdatedAt { get; set; }

        [JsonProperty("diff_date")]
        public string DiffDate { get; set; }
    }
}
