/*
 * Carries a single game type for an action multiplier request.
 */
using JetBrains.Annotations;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class ActionMultiplierParams : BaseParams
    {
        /// <summary>
        /// CanBeNull is only an analysis hint, so a null value is still stored and emitted by
        /// ToDictionary.
        /// </summary>
        [CanBeNull] public string game_type { get; set; }

        public ActionMultiplierParams(string gameType)
        {
            game_type = gameType;
        }
    }

}
