/// <summary>
/// Used to influence the room matchmaking when you create rooms.
/// </summary>
/// <remarks>
/// The modes influence how the server distributes players on rooms.
/// 
/// <em>FillRoom</em> fills up the oldest rooms first.
/// 
/// <em>SerialMatching</em> puts players into the available rooms one after the other.
/// This mode does not guarantee a certain actor number, so your gameLogic should not rely on any Actor Number (like 2) except MasterClient.
/// 
/// <em>RandomMatching</em> will take a player to a random room.
/// This mode does not guarantee a certain actor number, so your gameLogic should not rely on any Actor Number (like 2) except MasterClient.
/// </remarks>
public enum MatchmakingMode : byte
{
    /// <summary>Fills up rooms (oldest first) to get players together as well as possible. Rooms will get players as long as slots are available.</summary>
    FillRoom = 0,

    /// <summary>Distributes players to the available rooms in sequence.</summary>
    SerialMatching = 1,

    /// <summary>Joins a random room among the available ones.</summary>
    RandomMatching = 2,
}
