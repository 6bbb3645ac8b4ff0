/*
 * Describes a Photon lobby by its name and LobbyType, with a shared, empty-named Default instance;
 * TypedLobbyInfo adds player and room counts for lobby listings. Both types override ToString for
 * log output.
 */
#region using directives

using ExitGames.Client.Photon;

#endregion

/// <summary>
/// Defines a lobby which is used by operation JoinLobby, except for the default lobby.
/// </summary>
/// <remarks>
/// Used to reference the lobbies in which to list and join rooms.
/// </remarks>
public class TypedLobby
{
    /// <summary>
    /// The name of this lobby.
    /// </summary>
    public string Name;

    /// <summary>
    /// The type of the lobby influences if and how Photon distributes room lists and can make rooms join-able.
    /// </summary>
    public LobbyType Type;

    /// <summary>
    /// Constructor for a typed lobby.
    /// </summary>
    /// <remarks>
    /// Sets this instance members to empty string (for name) and <see cref="LobbyType.Default"/>.
    /// </remarks>
    public TypedLobby()
    {
        // An empty name counts as default in IsDefault, just as null does.
        this.Name = string.Empty;
        this.Type = LobbyType.Default;
    }

    /// <summary>
    /// Constructor for a typed lobby.
    /// </summary>
    /// <remarks>
    /// Sets this instance members to the values passed.
    /// </remarks>
    public TypedLobby(string name, LobbyType type)
    {
        // Neither value is checked; a null name is stored as given, and IsDefault treats it like
        // an empty one.
        this.Name = name;
        this.Type = type;
    }

    /// <summary>
    /// Returns true if this is the `default` lobby.
    /// </summary>
    public bool IsDefault
    {
        // Both conditions must hold, so a lobby with an empty name but a non-default type is not
        // the default.
        get { return this.Type == LobbyType.Default && string.IsNullOrEmpty(this.Name); }
    }

    /// <summary>Define a default lobby.</summary>
    /// <remarks>
    /// It is always the last resort for matchmaking, listing a limited number of rooms (of all lobbies).
    /// Use a named lobby (which can list unlimited rooms) for all other doubts.
    /// </remarks>
    public static readonly TypedLobby Default = new TypedLobby();

    public override string ToString()
    {
        // For example, a lobby named "arena" of type Default formats as lobby 'arena'[Default].
        return string.Format("lobby '{0}'[{1}]", this.Name, this.Type);
    }
}

/// <summary>
/// Tiny class to flag actual Lobbies as JoinLobby-result.
/// </summary>
public class TypedLobbyInfo : TypedLobby
{
    /// <summary>
    /// The count of players in this lobby.
    /// </summary>
    public int PlayerCount;

    /// <summary>
    /// The count of rooms in this lobby.
    /// </summary>
    public int RoomCount;

    /// <summary>
    /// The base constructor sets an empty name and the Default type; both counts start at 0.
    /// </summary>
    public TypedLobbyInfo()
    {
    }

    public override string ToString()
    {
        // For example: TypedLobbyInfo 'arena'[Default] rooms: 3 players: 12.
        return string.Format("TypedLobbyInfo '{0}'[{1}] rooms: {2} players: {3}", this.Name, this.Type, this.RoomCount, this.PlayerCount);
    }
}
