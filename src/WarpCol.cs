/*
 * Teleports a skater who enters the trigger, using a timer stored on the skater to block immediate
 * re-warping.
 */
using UnityEngine;

public class WarpCol : MonoBehaviour
{
    public Transform ToWarp;
    GameObject currentSkaterGo;
    Skater currentSkater;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Skater")
        {
            return;
        }
        setTargetSkater(other.gameObject);
        if (currentSkater.TimeBufWarp > 0)
        {
            return;
        }

        // Entry is ignored while this timer is above zero. Leaving the trigger takes 2 off, which
        // leaves 2 of the 4.
        currentSkater.TimeBufWarp = 4f;

        // Without a target, the skater is sent through SeekAndWarp using this trigger's own
        // position.
        if (ToWarp == null)
        {
            currentSkater.SeekAndWarp(this.transform.position);
        }
        else
        {
            currentSkater.Warp(ToWarp.position);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag != "Skater")
        {
            return;
        }
        setTargetSkater(other.gameObject);
        currentSkater.TimeBufWarp -= 2;
    }

    void setTargetSkater(GameObject go)
    {
        // Looks the skater up only when a different object arrives. If the lookup returns null,
        // the previous skater stays cached.
        if(go != currentSkaterGo)
        {
            currentSkaterGo = go;
            Skater sk = DB.instance.GetSkater(currentSkaterGo);
            if(sk != null)
            {
                currentSkater = sk;
            }
        }
    }
}
