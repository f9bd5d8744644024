/*
 * Parameter object derived from BaseParams that carries one UserFireStoreSetting, given at
 * construction and replaceable through its public setter.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;

public class TableFirestoreSettingsParams : BaseParams
{
    public TableFirestoreSettingsParams(UserFireStoreSetting userFireStoreSetting)
    {
        this.userFireStoreSetting = userFireStoreSetting;
    }
    
    public UserFireStoreSetting userFireStoreSetting { get; set; }
}
