/// <summary>
/// Each server type as an enum value. Used to specify which server or connection you want to use.
/// </summary>
public enum ServerConnection
{
    /// <summary>
    /// This server handles the lobby and the matchmaking into game-rooms.
    /// </summary>
    MasterServer = 0,

    /// <summary>
    /// This server executes and instance of a room and relays all events and actions within.
    /// </summary>
    GameServer = 1,

    /// <summary>
    /// This server provides the addresses of the other servers.
    /// </summary>
    NameServer = 2,
}
