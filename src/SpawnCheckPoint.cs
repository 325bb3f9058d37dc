using UnityEngine;

public class SpawnCheckPoint : MonoBehaviour
{
    public GameObject particleSystem;

    // Start is called before the first frame update
    void Start()
    {
        // Kept hidden from the start so the effect appears only once enabled.
        particleSystem.SetActive(false);
    }

    public void EnableParticleSystem()
    {
        particleSystem.SetActive(true); ;
    }
}
