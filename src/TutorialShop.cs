using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialShop : MonoBehaviour
{
    private Animator anim;
    public GameObject timedRewards;

    // Start is called before the first frame update
    void Start()
    {
        // Timed rewards stay hidden while the shop walkthrough plays.
        timedRewards.SetActive(false);
        anim = gameObject.GetComponent<Animator>();
        // Needs an Animator here with a ShopTutorial trigger.
        anim.SetTrigger("ShopTutorial");
    }
}
