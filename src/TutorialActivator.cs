/*
 * Shows a tutorial tip when the player touches this trigger and hides it again after four seconds.
 * The trigger handler finds the tip panel and its text holder by tag, fires the panel's animator
 * trigger named by string_triggerName, and turns on one child tip. Deactivate then reuses the text
 * holder stored by that handler, so it must start only after the handler has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialActivator : MonoBehaviour
{
    public GameObject tutorialTips;
    private Animator animator;
    public Text tipText;
    public GameObject tipTextGameObject;
    public String string_triggerName;
    public String strin_tipText;
    public int tipID;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            tutorialTips = GameObject.FindGameObjectWithTag("Tutorial_Tips");
            tipTextGameObject = GameObject.FindGameObjectWithTag("Tutorial_Tips_Text");
            animator = tutorialTips.GetComponent<Animator>();
            animator.SetTrigger(string_triggerName);
            GameObject maintip = tipTextGameObject.gameObject.transform.GetChild(0).gameObject;
            tipText = maintip.GetComponent<Text>();
            // tipID is a direct child index, so 2 picks the third child.
            GameObject childTip = tipTextGameObject.gameObject.transform.GetChild(tipID).gameObject;
            childTip.SetActive(true);
            StartCoroutine("Deactivate");
        }
    }
    public IEnumerator Deactivate()
    {
        yield return new WaitForSeconds(4);
        // Looks the child up again by tipID, so whichever child sits at that index now is the one
        // switched off.
        GameObject childTip = tipTextGameObject.gameObject.transform.GetChild(tipID).gameObject;
        childTip.SetActive(false);
    }
}
