using UnityEngine;

public class BlinkCursor : MonoBehaviour
{
    Material myMat;
    float alp;
    bool isup;

    // Start is called before the first frame update
    void Start()
    {
        myMat = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        if (alp < 0.01f)
        {
            isup = true;
        }
        else if(alp > 0.8f)
        {
            isup=false;
        }

        if (isup)
        {
            alp += 0.01f;
        }
        else
        {
            alp -= 0.01f;
        }

        myMat.color = new Color(1, 1, 1, alp);
    }
}
