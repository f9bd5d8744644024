/*
 * Carries a user id, user name, note text and colour for updating a player note.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class UpdatePlayerNotesParams : BaseParams
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Note { get; set; }
        public string Color { get; set; }

        /// <summary>
        /// Takes four positional strings, so swapping any two still compiles.
        /// </summary>
        public UpdatePlayerNotesParams(string userId, string userName, string note, string color)
        {
            UserId = userId;
            UserName = userName;
            Note = note;
            Color = color;
        }
    }
}
