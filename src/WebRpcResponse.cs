using System.Collections.Generic;
using System.Linq;

/// <summary>Helper class to access a WebRpc's result values more conveniently. Similar to OperationResponse.</summary>
/// \ingroup publicApi
public class WebRpcResponse
{
    /// <summary>Name of the WebRpc that was called.</summary>
    public string Name { get; private set; }

    /// <summary>
    /// ReturnCode of the WebRpc. 0 is success all else depends on the Web-Service that handled the WebRpc.
    /// </summary>
    public int ReturnCode { get; private set; }

    /// <summary>Reported debug message, if the server implementation sets one.</summary>
    /// <remarks>Per WebRpc, this is for debugging and qualitative evaluations during development and shouldn't be used to display error messages in a game.</remarks>
    public string DebugMessage { get; private set; }

    /// <summary>Other values that were returned by the WebRpc.</summary>
    public Dictionary<string, object> Parameters { get; private set; }

    public string ToStringFull()
    {
        string parameters = this.Parameters == null ? string.Empty : string.Join(", ", this.Parameters.Select(kv => kv.Key + "=" + kv.Value).ToArray());
        return string.Format("{0}={2}: {1} \"{3}\"", this.Name, this.ReturnCode, this.DebugMessage, parameters);
    }
}
