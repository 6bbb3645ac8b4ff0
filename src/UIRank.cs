using UnityEngine;
using UnityEngine.UI;

public class UIRank : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
