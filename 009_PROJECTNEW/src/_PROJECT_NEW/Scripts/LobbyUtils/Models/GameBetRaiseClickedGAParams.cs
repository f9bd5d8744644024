/*
 * Records a custom bet or raise amount as a float alongside the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    
    public class GameBetRaiseClickedGAParams : BaseExtendedGAParams
    {
        public float custom_bet { get; set; }

        public GameBetRaiseClickedGAParams(float betRaiseAmount)
        {
            custom_bet = betRaiseAmount;
        }
    }
}
