/// <summary>Defines the type of a lobby, handled by the Master Server. The server's behavior differes by type.</summary>
/// <remarks>
/// Lobbies can be created explicitly or automatically.
/// Clients will be joined to a lobby when they call PhotonNetwork.JoinLobby().
/// 
/// If the client is already in a lobby, the client automatically leaves it to join this one.
/// On the Master Server this happens silently. When joining a game,
/// the client always leaves the lobby without any notice (special case).
/// 
/// Some operations (e.g. PhotonNetwork.GetRoomList() or PhotonNetwork.JoinRandomRoom()) will use the lobby
/// of this client implicitely. In those cases, it will automatically enter the
/// default lobby (if the client wasn't explicitly joined at that point).
/// </remarks>
/// <see href="https://doc.photonengine.com/en-us/realtime/current/lobby-and-matchmaking/lobby"/>
public enum LobbyType : byte
{
    /// <summary>Default lobby type.</summary>
    Default = 0,


    /// <summary>Lobby type that allows SQL-like filters in matchmaking.</summary>
    SqlLobby = 2,


    /// <summary>Lobby type for asynchronous random matchmaking.</summary>
    AsyncRandomLobby = 3,
}
