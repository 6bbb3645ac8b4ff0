using System;


/// <summary>Options to define how Rejoining should work.</summary>
/// <remarks>The options (Enum JoinMode) can't be used together. Use only one value!</remarks>
/// <see href="https://doc.photonengine.com/en-us/realtime/current/reconnection-and-rejoin/rejoining-after-being-removed"/>
public enum JoinMode : byte
{
    /// <summary>
    /// Regular join.
    /// </summary>
    Default = 0,

    /// <summary>Creates the room if it does not exist yet.</summary>
    CreateIfNotExists = 1,

    /// <summary>Join rejoins the room as an enabled player or joins as a new player if the client was inactive.</summary>
    JoinOrRejoin = 2,

    /// <summary>Join in this mode will only succeed if the client was already in the room with the same identity.</summary>
    RejoinOnly = 3,
}
