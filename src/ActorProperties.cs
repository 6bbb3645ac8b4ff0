/*
 * Byte constants naming player property keys: name, inactive flag and user ID.
 */
using UnityEngine;

public class ActorProperties
{
    public const byte PlayerName = 0xFF;
    public const byte IsInactive = 0xFE;
    public const byte UserId = 0xFD;
}
