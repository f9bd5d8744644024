/*
 * Has no properties, so ToDictionary on it returns an empty dictionary.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class AddCashParams : BaseParams
    {
        public AddCashParams()
        {
        }
    }
}
