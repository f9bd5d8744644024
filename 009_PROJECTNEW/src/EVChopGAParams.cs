/*
 * Carries one analytics value, ev_cashout_action_clicked, which is set in the constructor and
 * read-only afterwards.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

public class EVChopGAParams : BaseExtendedGAParams
{
    public EVChopGAParams(string evchopAction)
    {
        ev_cashout_action_clicked = evchopAction;
    }
    
    public string ev_cashout_action_clicked { get; private set; }
}
