/// <summary>
/// Options for the chat backend connection setup: Authentication query mode.
/// </summary>
/// <remarks>
/// Authentication can be either done once or each time the client connects to the Chat server.
/// </remarks>
/// <platforms>Photon Chat</platforms>
public enum AuthModeOption
{
    /// <summary>A client authenticates each time it connects to a Chat server.</summary>
    Auth = 0,

    /// <summary>A client needs to auth only once and can then connect to different Chat servers using the same credentials.</summary>
    AuthOnce = 1,

    /// <summary>A client needs to auth only once and can then connect to different Chat servers using the same credentials. Uses WSS.</summary>
    AuthOnceWss = 2,
}
