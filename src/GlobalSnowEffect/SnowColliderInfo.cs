/*
 * A plain value struct bundling a position, a forward direction and a mark size.
 */
namespace GlobalSnowEffect
{
    using UnityEngine;

    internal struct SnowColliderInfo
    {
        public Vector3 position;

        public Vector3 forward;

        public float markSize;
    }
}
