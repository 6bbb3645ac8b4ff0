/*
 * Holds a pair of Jib values: a starting one and a target one.
 */
using UnityEngine;

public class UnReAct
{
    public Jib fromStatus;
    public Jib toStatus;
}
