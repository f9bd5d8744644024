/*
 * Analytics parameter object whose single read-only value, event_source, comes from the
 * constructor's event_name argument.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

public class PTNudgeGAParams : BaseExtendedGAParams
{
    public PTNudgeGAParams(string event_name)
    {
        event_source = event_name;
    }
    
    public string event_source { get; private set; }
}
