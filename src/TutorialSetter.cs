using UnityEngine;

/// <summary>
/// Holds four tutorial references; it has no behaviour of its own.
/// </summary>
public class TutorialSetter : MonoBehaviour
{
    public GameObject tutorial1;
    public GameObject tutorial2;
    public GameObject tutorial3;
    public GameObject tutorial4;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
