using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("LoadScene");
    }

    public IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(1);
        // MainScreen must be in the build's scene list to load by name.
        SceneManager.LoadScene("MainScreen");
    }
}
