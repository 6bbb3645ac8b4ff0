/// <summary>
/// Options for the amount of logging that should be done (might affect server log too).
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>Show only errors.</summary>
    ErrorsOnly = 0,
    /// <summary>
    /// Each level after ErrorsOnly has a higher number, so levels can be compared by value.
    /// </summary>
    Informational = 1,
    Full = 2,
}
