/*
 * Synchronization modes for a view, from Off at 0 through UnreliableOnChange at 3.
 */
using UnityEngine;


public enum ViewSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2,
    UnreliableOnChange = 3,
}
