/*
 * These are bit flags that combine with bitwise OR, and each property type owns one bit.
 */
using System;


/// <summary>
/// Flags for property-types used with OpGetPropertyOfType.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>Property type flag for game-related properties.</summary>
    Game = 0x01,

    /// <summary>Property type flag for actor-releated properties.</summary>
    Actor = 0x02,

    None = 0x00,

    /// <summary>
    /// Both bits are set, giving the value 0x03.
    /// </summary>
    GameAndActor = Game | Actor,
}
