/// <summary>
/// Additional states used by the Loadbalancing Client.
/// </summary>
/// <remarks>
/// Internally, the LoadBalancingClient separates a server's address/type and a state.
/// The state reflects the operation being done or lost connections.
/// The server describes which Photon server is adressed or last was, if currently not connected.
/// </remarks>
public enum ConnectionState
{
    /// <summary>
    /// Zero is the C# default for an enum, so a field that is never assigned reads as Disconnected.
    /// </summary>
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    /// <summary>
    /// This is the highest value, and the states run from 0 to 4 with no gaps.
    /// </summary>
    InitializingApplication = 4,
}
