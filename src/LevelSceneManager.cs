/*
 * Shows one of six tip objects at random on a loading screen, labels the screen from the level
 * saved in PlayerPrefs, then loads the "level" scene asynchronously after a three-second wait.
 * Start hides every tip and picks one, then calls LoadAsyncScene. LoadAsyncScene reads
 * currentLevel and clears the tournament flag before starting the StartLoading coroutine, which
 * sets the flag to "true" only when the saved level is 99.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class LevelSceneManager : MonoBehaviour
{
    private int currentLevel;
    public Text levelText;
    public GameObject justATip;
    public GameObject tipText1;
    public GameObject tipText2;
    public GameObject tipText3;
    public GameObject tipText4;
    public GameObject tipText5;
    public GameObject tipText6;
    public Text levelLoadingText;
    List<String> tips = new List<string>();
    private System.Random rnd = new System.Random();

    void Start()
    {
        tipText1.SetActive(false);
        tipText2.SetActive(false);
        tipText3.SetActive(false);
        tipText4.SetActive(false);
        tipText5.SetActive(false);
        tipText6.SetActive(false);

        // The integer overload of Random.Range excludes its maximum, so randNum is 1 to 6, one
        // value per tip object.
        int randNum = UnityEngine.Random.Range(1, 7);

        if(randNum == 1)
        {
            tipText1.SetActive(true);
        }else if(randNum == 2)
        {
            tipText2.SetActive(true);
        }
        else if (randNum == 3)
        {
            tipText3.SetActive(true);
        }
        else if (randNum == 4)
        {
            tipText4.SetActive(true);
        }
        else if (randNum == 5)
        {
            tipText5.SetActive(true);
        }
        else if (randNum == 6)
        {
            tipText6.SetActive(true);
        }
        LoadAsyncScene();
    }


    public void LoadAsyncScene()
    {
        Resources.UnloadUnusedAssets();
        // GetInt returns 0 when the key was never saved.
        currentLevel = PlayerPrefs.GetInt("currentLevel");
        PlayerPrefs.SetString("tournament", "false");
       if(currentLevel == 99)
        {
            levelText.text = string.Empty;
            levelLoadingText.text = "Loading Tournament";
        }
        else
        {
            // Appends the number to the label's existing text, so a label reading "Level " with
            // level 3 becomes "Level 3".
            levelText.text += currentLevel;
        }
        StartCoroutine("StartLoading");
    }

    private IEnumerator StartLoading()
    {
        // Holds the loading screen for three seconds of scaled game time before the scene load
        // begins.
        yield return new WaitForSeconds(3);
        if (currentLevel == 99)
        {
            PlayerPrefs.SetInt("currentLevel", 99);
            // Level 99 marks a tournament, and both branches load the same scene with only this
            // flag differing.
            PlayerPrefs.SetString("tournament", "true");
            SceneManager.LoadSceneAsync("level");
        }
        else
        {
            PlayerPrefs.SetString("tournament", "false");
            SceneManager.LoadSceneAsync("level");
        }
    }
}
