/*
 * Parameter object derived from BaseParams that carries one error code string, set by its
 * constructor.
 */
using _PROJECT_NEW.Scripts.State;
using NorneVel;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

public class ResponsibleGamingParams:BaseParams
{
    public string ErrorCode{ get; set; }
    public ResponsibleGamingParams(string errorCode)
    {
        ErrorCode = errorCode;
    }
}
