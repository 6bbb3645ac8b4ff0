/*
 * Gizmo shapes, the wire and solid sphere and cube, numbered 0 to 3.
 */
using UnityEngine;


namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere = 0,
        Sphere = 1,
        WireCube = 2,
        Cube = 3,
    }
}
