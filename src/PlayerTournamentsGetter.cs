/*
 * Button handlers that forward to the AmazonTournament on the StatsManager singleton, to open its
 * access key panel or its create tournament panel.
 */
using UnityEngine;

public class PlayerTournamentsGetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
			
	}
			
	public void DisplayEnterAccessKey () 
	{
		StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().ShowAccessKeyPanel ();
	}

    public void CreateTournament()
    {
        StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().ShowCreateTournamentPanel();
    }
}
