/// <summary>
/// Enum of "target" options for RPCs. These define which remote clients get your RPC call.
/// </summary>
public enum ReceiverGroup : byte
{
    /// <summary>
    /// Zero is the enum default, so an unset ReceiverGroup targets Others rather than All.
    /// </summary>
    Others = 0,

    All = 1,

    MasterClient = 2
}
