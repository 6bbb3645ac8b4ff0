/*
 * Holds one placed position, the base number baseN and a rotation angle, all set by the
 * constructor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InfoUwamonoPosition
{
    public Vector3 pos;
    public int baseN;
    public float rot;
    public InfoUwamonoPosition(Vector3 p, int n, float r)
    {
        pos = p;
        baseN = n;
        rot = r;
    }
}
