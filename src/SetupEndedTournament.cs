/*
 * Fills one entry in the ended-tournament list. Start looks up the shared AmazonTournament on the
 * StatsManager object, then runs two independent requests: one loads the title, subtitle and prize
 * ids, and the other finds this tournament's match id. ShowPrizes builds the prize panel from the
 * loaded ids, and LoadLeaderboard hands the match id and the "ended" status to AmazonTournament.
 * Both therefore only have full data once their request has finished. Each request sends the
 * session id and session API key held by AmazonTournament.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Collections;
using UnityEngine.Networking;
using SimpleJSON;

public class SetupEndedTournament : MonoBehaviour 
{
	private const string BASE_API_URL = "https://api.amazonpinata.com/v1/";
	private const string API_TOURNAMENTS = "tournaments/";
	private const string API_TOURNAMENTS_PLAYER = "player-tournaments/";
	private const string API_MATCHES = "matches/";
	/// <summary>
	/// Must be set by whoever creates this entry before Start runs, since both requests build their
	/// path or filter from it.
	/// </summary>
	public string tournamentID;
	public Text tournamentTitle;
	public Text tournamentSubtitle;
	public Image tournamentImage;
	public GameObject prizePrefab;
    GameObject prizesParent;

	string _tournamentTitle;
	string _tournamentSubtitle;
	string _tournamentImage;
	string _tournamentWinType;
	double _tournamentdateStart;
	double _tournamentdateEnd;
	int _tournamentTries;

	System.DateTime timeticker;
	int cur_time;
	int timeleft;

	int playersPerMatch;
	int playerAttemptsPerMatch;
	int matchesPerPlayer;
	int rankFrom;
	int rankTo;
	bool canEnter;
	bool hasAccessKey;
	string scoreType;
	AmazonTournament _amazonTournament;
	public string matchId;
	string accessKey;
	public string[] prizes = new string[0];
    public string leaderboardID;
    /// <summary>
    /// Passed to LeaderBoards so the shared controller knows the board belongs to an ended
    /// tournament.
    /// </summary>
    public string status = "ended";

	// Use this for initialization
	void Start () 
	{
		_amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
		StartCoroutine ("GetTournamentInfo");
		// The match id is what LoadLeaderboard asks for.
		StartCoroutine ("GetMatches");
	}

	IEnumerator GetTournamentInfo () 
	{
		// Looks up the tournament record by id under tournaments/, not the player's view of it.
		var requestPath = BASE_API_URL + API_TOURNAMENTS + tournamentID;
		using (UnityWebRequest request = UnityWebRequest.Get (requestPath)) 
		{
			request.SetRequestHeader ("session-Id", _amazonTournament.sessionId);
			request.SetRequestHeader ("x-api-key", _amazonTournament.sessionApiKey);
			yield return request.Send ();
			// On a network error the labels keep their previous text and prizes stays empty.
			if (request.isNetworkError) 
			{
				//Do nothing
			}
			else 
			{	
				var myResults = JSONNode.Parse ( request.downloadHandler.text );
				if (myResults != string.Empty && myResults != null) 
				{
					_tournamentTitle = myResults ["title"].Value;
					_tournamentSubtitle = myResults ["subtitle"].Value;

					tournamentTitle.text = _tournamentTitle;
					tournamentSubtitle.text = _tournamentSubtitle;

					// Only the first prize bundle is read. Its ids are kept with their JSON
					// quotes, because ToString returns JSON text, and ShowPrizes trims them later.
					var numberOfPrizeBundles = myResults ["prizeBundles"] [0] ["prizeIds"].Count;
					prizes = new string[numberOfPrizeBundles];
					for (int i = 0; i < numberOfPrizeBundles; i++) 
					{
						prizes [i] = myResults ["prizeBundles"] [0] ["prizeIds"] [i].ToString ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the shared prize panel, then adds one SetupPrize per id; before prizes load the panel
	/// opens empty.
	/// </summary>
	public void ShowPrizes () 
	{
			foreach (Transform child in StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().prizesParent.transform)
			{
				Destroy(child.gameObject);
			}

		var prizesCount = prizes.Length;
        prizesParent = StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().prizesParent;

        for (int i = 0; i < prizesCount; i++) 
		{
			var myprize = prizes [i];
			// ToString left the JSON quotes on each id, so a stored "\"x\"" becomes "x" before it
			// is used as the prize id.
			myprize = myprize.Trim ('"');
			GameObject el = Instantiate (prizePrefab, new Vector3 (0, 0, 0), Quaternion.identity);
			// prizeID is set before SetActive, so SetupPrize.Start, which fetches the prize,
			// already sees the id.
			el.GetComponent<SetupPrize> ().prizeID = myprize;
            el.transform.SetParent (prizesParent.transform, false);
            el.SetActive (true);
		}

        StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().prizesMainCanvas.GetComponent<Canvas>().enabled = true;
    }

	public IEnumerator GetMatches () 
	{
        // Fetches the whole match list and scans it for this tournament's id.
        using (UnityWebRequest request = UnityWebRequest.Get(BASE_API_URL + API_MATCHES)) 
		{
			request.SetRequestHeader ("session-Id", _amazonTournament.sessionId);
			request.SetRequestHeader ("x-api-key", _amazonTournament.sessionApiKey);
			yield return request.Send ();
			if (request.isNetworkError) 
			{
				//Do nothing
			}
			else 
			{	
				var myResults = JSONNode.Parse ( request.downloadHandler.text );

				if (request.downloadHandler.text != string.Empty && request.downloadHandler.text != null) 
				{
					var numberOfMatches = myResults ["matches"].Count;
					bool found = false;
					int index = 0;

					// Every match is checked without breaking out, so if several share the
					// tournament id, the last one's match id is kept.
					for (int i = 0; i < numberOfMatches; i++) 
					{
						if (tournamentID == myResults ["matches"] [i] ["tournamentId"].Value) 
						{
							found = true;
							index = i;
						}
					}

					// When no match has this tournament id, matchId keeps whatever value it had
					// before.
					if (found) 
					{
						matchId = myResults ["matches"] [index] ["matchId"].Value;
					}
				}
			}
		}
	}


    public void LoadLeaderboard () 
	{
		_amazonTournament.tournamentID = tournamentID;
		_amazonTournament.LeaderBoards (matchId, status);
	}
}
