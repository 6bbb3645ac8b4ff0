/// <summary>Internal type to define the rooms a client can join / enter.</summary>
/// <remarks>This is internally used in the client state machine to know what OpJoin to call: Matchmaking uses OpJoinRandomRoom and the others have a specific plan.</remarks>
internal enum JoinType
{
    /// <summary>
    /// Zero is the enum default, so an unset JoinType means CreateRoom.
    /// </summary>
    CreateRoom = 0,
    JoinRoom = 1,
    JoinRandomRoom = 2,
    /// <summary>
    /// The values run in sequence from 0 to 3.
    /// </summary>
    JoinOrCreateRoom = 3,
}
