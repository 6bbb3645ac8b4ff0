/*
 * Selects which Transform components are serialized, from a single part up to all three.
 */
using UnityEngine;


public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4,
}
