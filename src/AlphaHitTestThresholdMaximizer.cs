using UnityEngine;
using UnityEngine.UI;

public class AlphaHitTestThresholdMaximizer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        try
        {
            GetComponent<Image>().alphaHitTestMinimumThreshold = 1f;
        }
        catch (System.Exception e)
        {
            Debug.LogError("Enable Read/Write for " + name); 
        }
        
    }
}
