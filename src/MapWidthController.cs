using UnityEngine;

using UnityEngine.UI;

public class MapWidthController : MonoBehaviour
{
    public Transform mapUI;
    public CanvasScaler rewardScaler;
    public CanvasScaler mapScaler;

    // Start is called before the first frame update
    void Start()
    {
        // Logs the pixel width once, when the map screen starts.
        Debug.Log("width is" + Screen.width);
        if (Screen.height > 1080)
        {
        }
    }
}
