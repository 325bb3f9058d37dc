/*
 * Fills one entry in the player's tournament list and drives its buttons. GetTournamentInfo loads
 * the player's view of the tournament, sets the countdown from its start and end times, gathers
 * every prize id, and then starts GetMatches. If the player already has a match for this
 * tournament, GetMatches shows the play and leaderboard buttons and starts GetMatchInfo, which
 * loads the attempts left; otherwise it shows the join button. The click handlers copy this
 * entry's tournament id, and where needed its match id, access key or status, into the shared
 * AmazonTournament before calling it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Collections;
using UnityEngine.Networking;
using SimpleJSON;

public class SetupPlayerTournament : MonoBehaviour 
{
	private const string BASE_API_URL = "https://api.amazonpinata.com/v1/";
	private const string API_TOURNAMENTS_PLAYER = "player-tournaments/";
	private const string API_MATCHES = "matches/";
	public string tournamentID;
	public Text tournamentTitle;
	public Text tournamentSubtitle;
	public Text tournamentWinType;
    public Text tournamentTime;
    public Text tournamentTries;
    public GameObject startsIn;
    public GameObject endsIn;
    public GameObject tournamentEnded;
    public GameObject tournamentTimer;
    CountDownTimer timerCountDown;
    public Image tournamentImage;
	public GameObject prizePrefab;
	public GameObject prizesParent;
	public GameObject leaderBoardButton;
	public GameObject playTournamentButton;
	public GameObject joinTournamentButton;
	public Text playtext;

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
	/// Handed to AmazonTournament as accessKeyPass when the join screen opens.
	/// </summary>
	public string accesKeyForTournament;
    /// <summary>
    /// Passed with the match id to LeaderBoards to mark the board as belonging to an active
    /// tournament.
    /// </summary>
    public string status = "active";

	// Use this for initialization
	void Start () 
	{
		_amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
		StartCoroutine ("GetTournamentInfo");
	}
	
	/// <summary>
	/// Does the same as Start but can be called from outside to reload the entry, and it looks up
	/// the AmazonTournament again first.
	/// </summary>
	public void UpdateInfo()
    {
		_amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
		StartCoroutine ("GetTournamentInfo");
	}
	
	IEnumerator GetTournamentInfo () 
	{
        var requestPath = BASE_API_URL + API_TOURNAMENTS_PLAYER + tournamentID;
        using (UnityWebRequest request = UnityWebRequest.Get (requestPath))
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
				Debug.Log("tournament id requested I EVO INFO ZA OVAJ TURNIR " + tournamentID + " " + request.downloadHandler.text);
				var myResults = JSONNode.Parse ( request.downloadHandler.text );
				if (myResults != string.Empty && myResults != null) 
				{
					_tournamentTitle = myResults ["title"].Value;
					_tournamentSubtitle = myResults ["subtitle"].Value;

                    // dateStart and dateEnd arrive in milliseconds since the Unix epoch. Dividing
                    // by 1000 gives seconds, the unit SetupTimers compares against the current
                    // time.
                    _tournamentdateStart = myResults["dateStart"].AsDouble;
                    _tournamentdateEnd = myResults["dateEnd"].AsDouble;

                    _tournamentdateStart = _tournamentdateStart / 1000;
                    _tournamentdateEnd = _tournamentdateEnd / 1000;

                   
                    // Runs on every load, so each refresh recomputes the remaining time from the
                    // current clock.
                    SetupTimers();

                    tournamentTitle.text = _tournamentTitle;

					var numberOfPrizeBundles = myResults ["prizeBundles"].Count;
					List<string> prizeIds = new List<string> ();
					for (int i = 0; i < numberOfPrizeBundles; i++) 
					{
						// Every id of every bundle is one prize; ToString keeps the JSON quotes,
						// which ShowPrizes trims.
						for (int j = 0; j < myResults ["prizeBundles"] [i] ["prizeIds"].Count; j++) 
						{
							prizeIds.Add (myResults ["prizeBundles"] [i] ["prizeIds"] [j].ToString ());
						}
					}
					prizes = prizeIds.ToArray ();

					// Started only after a parsed response, so the match lookup and the play and
					// join buttons wait for the tournament info to load.
					StartCoroutine ("GetMatches");
				}
			}
		}
	}

	/// <summary>
	/// Hands the tournament id to AmazonTournament and runs that object's own GetMatches coroutine,
	/// not the one in this class.
	/// </summary>
	public void SetupTournamentOrEnterMatch()
    {
		_amazonTournament.tournamentID = tournamentID;
		_amazonTournament.StartCoroutine("GetMatches");
	}

    public void SetupTimers()
    {
        // Current time in whole seconds since the Unix epoch. The int cast drops the fraction.
        DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan timeSinceRef = DateTime.UtcNow - unixEpoch;
        int secondsSinceReferenceDate = (int)timeSinceRef.TotalSeconds;

        // The CountDownTimer on a child object is disabled first and re-enabled only in the
        // upcoming and running branches.
        timerCountDown = GetComponentInChildren<CountDownTimer>();
        timerCountDown.enabled = false;

        // Not started yet, so the timer counts to the start. For example, a start 3600.4 s away is
        // rounded by Convert.ToInt32 to 3600 and shown as "01:00:00".
        if (secondsSinceReferenceDate < _tournamentdateStart)
        {
            startsIn.SetActive(true);
            endsIn.SetActive(false);
            // Overwrites the stored start with the remaining time, so SetupTimers has to follow a
            // fresh load, as it does in GetTournamentInfo.
            _tournamentdateStart = (_tournamentdateStart - secondsSinceReferenceDate);
            timerCountDown.enabled = true;
            timerCountDown.seconds = System.Convert.ToInt32(_tournamentdateStart);
            timerCountDown.RestartTimer();
        }
        else if (secondsSinceReferenceDate > _tournamentdateEnd)
        {
            startsIn.SetActive(false);
            endsIn.SetActive(false);
            tournamentTime.text = string.Empty;
            tournamentTimer.SetActive(false);
            tournamentEnded.SetActive(true);
            timerCountDown.enabled = false;
        }
        else if(secondsSinceReferenceDate > _tournamentdateStart && secondsSinceReferenceDate < _tournamentdateEnd)
        {
            startsIn.SetActive(false);
            endsIn.SetActive(false);
            timerCountDown.enabled = true;
            _tournamentdateEnd = (_tournamentdateEnd - secondsSinceReferenceDate);
            timerCountDown.seconds = System.Convert.ToInt32(_tournamentdateEnd);
            timerCountDown.RestartTimer();
        }
    }

    public void CheckTournamentStatus()
    {
        StartCoroutine("GetTournamentInfo");
    }

	/// <summary>
	/// Clears the shared prize panel, adds one SetupPrize per collected id with its quotes trimmed,
	/// and then shows the panel. Before the info loads, prizes is empty and the panel opens empty.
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
			myprize = myprize.Trim ('"');
			GameObject el = Instantiate (prizePrefab, new Vector3 (0, 0, 0), Quaternion.identity);
			el.GetComponent<SetupPrize> ().prizeID = myprize;
			el.transform.SetParent (prizesParent.transform, false);
            el.SetActive (true);
		}

        StatsManager.THE_INSTANCE.GetComponent<AmazonTournament>().prizesMainCanvas.GetComponent<Canvas>().enabled = true;
    }

	public IEnumerator GetMatches () 
	{
        var requestPath = BASE_API_URL + API_MATCHES;
        using (UnityWebRequest request = UnityWebRequest.Get (requestPath)) 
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
					var numberOfMatches = myResults ["playerMatches"].Count;
					bool found = false;
					int index = 0;

					// Every entry is scanned. The leaderboard button turns on at any match, and
					// the last matching entry's match id is kept.
					for (int i = 0; i < numberOfMatches; i++) 
					{
						if (tournamentID == myResults ["playerMatches"] [i] ["tournamentId"].Value) 
						{
							found = true;
							index = i;
							leaderBoardButton.SetActive(true);
						}
					}

					if (found) 
					{
						matchId = myResults ["playerMatches"] [index] ["matchId"].Value;
						playTournamentButton.SetActive (true);
						joinTournamentButton.SetActive (false);
						StartCoroutine ("GetMatchInfo");
					} 
					else 
					{
						// The player has no match in this tournament, so the join button replaces
						// the play button.
						playTournamentButton.SetActive (false);
						joinTournamentButton.SetActive (true);

                    }
				}
			}
		}
	}

    /// <summary>
    /// Stores the tournament id, a player-tournament flag and this entry's access key on
    /// AmazonTournament, then shows its enter-tournament confirmation object.
    /// </summary>
    public void ShowJoinScreen()
    {
		_amazonTournament.tournamentID = tournamentID;
		_amazonTournament.isPlayerTournament = true;
		_amazonTournament.accessKeyPass = accesKeyForTournament;
		_amazonTournament.entertournamentyesno.SetActive(true);
	}

    public void LoadLeaderboard()
    {
        _amazonTournament.tournamentID = tournamentID;
        _amazonTournament.LeaderBoards(matchId, status);
    }

	/// <summary>
	/// Enters only once GetMatchInfo has loaded at least one remaining attempt. _tournamentTries
	/// starts at 0, so clicks before that load do nothing.
	/// </summary>
	public void PlayTournament ()
    {
		if(_tournamentTries >= 1)
        {
			_amazonTournament.tournamentID = tournamentID;
			_amazonTournament.StartCoroutine("EnterTheMatch", matchId);
		}
    }

	IEnumerator GetMatchInfo () 
	{
        var requestPath = BASE_API_URL + API_MATCHES + matchId;
        using (UnityWebRequest request = UnityWebRequest.Get (requestPath)) 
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
				if (myResults != string.Empty && myResults != null) 
				{
					// attemptsRemaining sets both the label and the count that PlayTournament
					// checks. Below one, the play text changes.
					_tournamentTries = myResults ["attemptsRemaining"].AsInt;
					tournamentTries.text = _tournamentTries.ToString ();

					if(_tournamentTries < 1)
                    {
						playtext.text = "No attepmts";
					}
				}
			}
		}
	}
}
