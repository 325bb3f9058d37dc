/*
 * When an object tagged Player enters this trigger, it asks the CameraBackgrounds component on the
 * assigned backgrounds object to update, with either role value; Start must first cache that
 * component.
 */
using System;
using UnityEngine;

public class MoveBackGround : MonoBehaviour
{
 public string myRole;
 public GameObject backgrounds;
   private CameraBackgrounds camerabg;

    // Start is called before the first frame update
    void Start()
    {
camerabg = backgrounds.GetComponent<CameraBackgrounds>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            // myRole must be set, since calling Equals on a null string throws.
            if(myRole.Equals("Front"))
            {
                camerabg.UpdateBackgrounds();
            }
            else
               {
                camerabg.UpdateBackgrounds();
                }
        }
    }
}
