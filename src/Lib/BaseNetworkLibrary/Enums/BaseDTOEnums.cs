/*
 * Operation and event code values, assigned downward from 255 so each fits in a byte;
 * BaseEventCode keeps the default int type, with NoCodeSet as 0.
 */
namespace Obravel.Protocol.Photon.Enums
{
    public enum BaseOperationCode : byte
    {
        Join = 255,
        Leave = 254,
        RaiseEvent = 253,
        SetProperties = 252,
        GetProperties = 251,
        Ping = 249,
        ChangeGroups = 248,
        Authenticate = 230,
        JoinLobby = 229,
        LeaveLobby = 228,
        CreateGame = 227,
        JoinGame = 226,
        JoinRandomGame = 225,
        DebugGame = 223,
        FindFriends = 222,
        LobbyStats = 221,
        Rpc = 219
    }
    
    /// <summary>
    /// When used as an event CodeType, values must stay within 0 to 255, because BasePhotonEvent
    /// converts them with Convert.ToByte.
    /// </summary>
    public enum BaseEventCode
    {
        NoCodeSet,
        Join = 255,
        Leave = 254,
        PropertiesChanged = 253,
        GameList = 230,
        GameListUpdate = 229,
        QueueState = 228,
        AppStats = 227,
        GameServerOffline  = 226
    }
}
