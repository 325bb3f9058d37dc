/*
 * Empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class WorldAudioManager : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
