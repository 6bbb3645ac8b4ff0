/*
 * Each callback receives the number of the turn it concerns, and an implementer must provide all
 * three.
 */
using UnityEngine;


/// <summary>
/// Callbacks for the events of a turn-based game: a turn begins, a turn is completed, or the time of a turn ends.
/// </summary>
public interface IPunTurnManagerCallbacks
{
    void OnTurnBegins(int turn);

    void OnTurnCompleted(int turn);

    void OnTurnTimeEnds(int turn);
}
