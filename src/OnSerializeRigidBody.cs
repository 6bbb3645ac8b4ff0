/*
 * Chooses which Rigidbody velocities are serialized: linear, angular, or both.
 */
using UnityEngine;


public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2,
}
