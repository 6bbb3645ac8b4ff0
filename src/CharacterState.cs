/*
 * Lists a character's movement states, from Idle at 0 to Jumping at 4.
 */
using UnityEngine;


public enum CharacterState { 
    Idle  = 0,
    Walking  = 1,
    Trotting  = 2,
    Running  = 3,
    Jumping  = 4,
}
