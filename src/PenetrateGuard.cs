/*
 * Pushes the owning skater back whenever this trigger touches a collider tagged Jib or JibChild,
 * on entry and on every stay frame.
 */
using UnityEngine;

public class PenetrateGuard : MonoBehaviour
{
    [SerializeField]
    private Skater skater;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Jib" && other.tag != "JibChild")
        {
            return;
        }
        touchJib();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag != "Jib" && other.tag != "JibChild")
        {
            return;
        }
        touchJib();
    }

    private void touchJib()
    {
        // A running human skater is nudged 0.2 back along the rigidbody's forward. Otherwise,
        // unless the state is COFFIN, the skater moves a fifth of a unit back and its velocity is
        // zeroed.
        if (!skater.IsAi && skater.skrun.OnRun)
        {
            skater.Rigi.transform.position += skater.Rigi.transform.forward * -0.2f;
        }
        else if( skater.skst.state!=SkaterState.State.COFFIN)
        {
            skater.Tra.position -= skater.Tra.forward / 5f;
            skater.Rigi.velocity=Vector3.zero;
        }
    }
}
