/*
 * Editable asset of player, room and server settings; AppInitializer reads serverIP and roomName
 * from it as connection fallbacks.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Credentials", menuName = "App/Credentials")]
public class CredentialsSO: ScriptableObject
{
    public string playerName;
    public string roomName;
    public bool isSuspectedFraud;
    public string accessToken;

    public string serverIP;
    public string mainServerIp;

    public string[] tourneyServerIps;

    public string sessionId;
}
