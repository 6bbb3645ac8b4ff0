/*
 * Detects landing. While the skater is in an airborne state, touching a ground- or jib-tagged
 * collider calls Randing.
 */
using UnityEngine;

public class UnderCol : MonoBehaviour
{
    [SerializeField] Skater skater;

    int frameSpan;

    private void OnTriggerEnter(Collider other)
    {
        checkRand(other);
    }

    private void OnTriggerStay(Collider other)
    {
        // One counter is shared by all touching colliders, so a recheck happens on every eleventh
        // stay call.
        frameSpan++;
        if (frameSpan > 10)
        {
            frameSpan = 0;
            checkRand(other);
        }
    }

    private void checkRand(Collider other)
    {
        if (skater.skst.state == SkaterState.State.OLLIE || skater.skst.state == SkaterState.State.AIR || skater.skst.state == SkaterState.State.RUNJUMP || skater.skst.state == SkaterState.State.COFFINJUMP)
        {
            if (other.gameObject.tag == "Ground" || other.gameObject.tag == "Jib" || other.gameObject.tag == "JibChild")
            {
                skater.Randing();
            }
        }
    }
}
