/*
 * Forwards this object's ongoing and ended physics collisions to the GlobalSnow singleton, if one
 * exists, passing the other object and, while contact lasts, the collision with a zero vector.
 */
using UnityEngine;

namespace GlobalSnowEffect
{
    public class GlobalSnowCollisionDetector : MonoBehaviour
    {
        void OnCollisionStay(Collision collision)
        {
            GlobalSnow snow = GlobalSnow.instance;
            if (snow != null)
            {
                snow.CollisionStay(collision.gameObject, collision, Vector3.zero);
            }
        }

        void OnCollisionExit(Collision collision)
        {
            GlobalSnow snow = GlobalSnow.instance;
            if (snow != null)
                snow.CollisionStop(collision.gameObject);
        }
    }
}
