/*
 * Talks to the tournament service from the StatsManager object. Start launches SignIn: on first
 * run it makes an RSA key pair, registers the public half with the game API key and stores the
 * returned player token and the private key in PlayerPrefs, then authenticates to get a session id
 * and session API key. Later requests rely on that session: GETs go through Get with the session
 * headers and POSTs through Post with a chosen key. The list loaders clone inactive prefabs under
 * their parents and give each clone its tournament or match id. tournamentID, matchId,
 * isPlayerTournament and accessKeyPass are read by the join and play coroutines, so they must be
 * set before those start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using SimpleJSON;

/// <summary>
/// The tournament service's client on the StatsManager object: the player's sign-up and session,
/// the tournament lists, joining and playing matches, leaderboards and prize claims.
/// </summary>
public class AmazonTournament : MonoBehaviour
{
	private const string BASE_API_URL = "https://api.amazonpinata.com/v1/";
	private const string API_TOURNAMENTS = "tournaments/";
	private const string API_TOURNAMENTS_PLAYER = "player-tournaments/";
	private const string API_MATCHES = "matches/";
	private const string API_PLAYERS = "players/";

	public string gameApiKey;
	/// <summary>
	/// sessionId and sessionApiKey stay unset until SignIn's auth response arrives.
	/// </summary>
	public string sessionId;
	public string sessionApiKey;
	public string tournamentID;
	public string matchId;
	public bool isPlayerTournament;
	public string accessKeyPass;

	public GameObject tournamentCanvas;
	public GameObject tournamentsParent;
	public GameObject upcomingTournamentsParent;
	public GameObject endedTournamentsParent;
	public GameObject tournamentPrefab;
	public GameObject endedTournamentPrefab;
	public GameObject entertournamentyesno;
	public GameObject leaderboardCanvas;
	public GameObject leaderboardParent;
	public GameObject leaderboardElementPrefab;
	public GameObject accessKeyPanel;
	public GameObject createTournamentPanel;
	public Text createdAccessKey;
	public GameObject prizesParent;
	public GameObject prizesMainCanvas;
	public GameObject claimedPrizePrefab;

	/// <summary>
	/// The private key is held as the XML form of the full RSA pair, read back from PlayerPrefs on
	/// each sign-in.
	/// </summary>
	string privateKey;

	void Start ()
	{
		StartCoroutine ("SignIn");
	}

	/// <summary>
	/// Registers the player once with a key pair made here, then opens a session.
	/// </summary>
	IEnumerator SignIn ()
	{
		// The stored key is read before the check so a returning player keeps it; only a new
		// player gets a fresh one.
		privateKey = PlayerPrefs.GetString ("privateKey");
		if (PlayerPrefs.GetString ("playerToken") == string.Empty)
		{
			// ToXmlString(true) includes the private parameters and ToXmlString(false) only the
			// public ones, so only the public half is sent.
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider (2048);
			privateKey = rsa.ToXmlString (true);
			WWW register = Post (API_PLAYERS + "register", new { publicKey = rsa.ToXmlString (false) }, gameApiKey);
			yield return register;
			PlayerPrefs.SetString ("privateKey", privateKey);
			PlayerPrefs.SetString ("playerToken", JSON.Parse (register.text) ["playerToken"].Value);
		}

		// Auth uses the game API key rather than a session key, since no session exists yet.
		WWW auth = Post (API_PLAYERS + "auth", new { playerToken = PlayerPrefs.GetString ("playerToken"), playerName = Social.localUser.userName }, gameApiKey);
		yield return auth;
		var session = JSON.Parse (auth.text);
		sessionId = session ["sessionId"].Value;
		sessionApiKey = session ["sessionApiKey"].Value;
	}

	/// <summary>
	/// The body goes through System.Text.Json, so an anonymous object's property names become the
	/// JSON keys: new { score = 120 } is sent as {"score":120}.
	/// </summary>
	WWW Post (string path, object body, string apiKey)
	{
		Dictionary<string, string> postHeader = new Dictionary<string, string> ();
		postHeader.Add ("Content-Type", "application/json");
		postHeader.Add ("x-api-key", apiKey);
		postHeader.Add ("session-Id", sessionId);
		return new WWW (BASE_API_URL + path, Encoding.UTF8.GetBytes (JsonSerializer.Serialize (body)), postHeader);
	}

	/// <summary>
	/// Reads use sessionApiKey, so they work only once SignIn has finished.
	/// </summary>
	UnityWebRequest Get (string path)
	{
		UnityWebRequest request = UnityWebRequest.Get (BASE_API_URL + path);
		request.SetRequestHeader ("session-Id", sessionId);
		request.SetRequestHeader ("x-api-key", sessionApiKey);
		return request;
	}

	/// <summary>
	/// The three list loads are started by name and run at the same time.
	/// </summary>
	public void UpdateTournaments ()
	{
		tournamentCanvas.GetComponent<Canvas> ().enabled = true;
		StartCoroutine ("GetTournaments");
		StartCoroutine ("GetUpcomingTournaments");
		StartCoroutine ("GetEndedTournaments");
	}

	IEnumerator GetTournaments ()
	{
		return LoadTournaments ("live", tournamentsParent, tournamentPrefab);
	}

	IEnumerator GetUpcomingTournaments ()
	{
		return LoadTournaments ("upcoming", upcomingTournamentsParent, tournamentPrefab);
	}

	IEnumerator GetEndedTournaments ()
	{
		return LoadTournaments ("ended", endedTournamentsParent, endedTournamentPrefab);
	}

	/// <summary>
	/// Empties the list, then adds one entry per tournament, or per tournament with that access
	/// key when filter is null.
	/// </summary>
	IEnumerator LoadTournaments (string filter, GameObject list, GameObject prefab, string accessKey = null)
	{
		// A null filter turns the call into an access-key lookup, "player-tournaments/?accessKey="
		// plus the key; "live" instead requests "tournaments/?filterBy=live".
		using (UnityWebRequest request = Get (filter == null ? API_TOURNAMENTS_PLAYER + "?accessKey=" + accessKey : API_TOURNAMENTS + "?filterBy=" + filter))
		{
			yield return request.Send ();
			if (!request.isNetworkError)
			{
				// Only filtered loads clear the list first; an access-key load appends to the live
				// list.
				if (filter != null)
				{
					foreach (Transform child in list.transform)
					{
						Destroy (child.gameObject);
					}
				}
				var tournaments = JSON.Parse (request.downloadHandler.text) ["tournaments"];
				for (int i = 0; i < tournaments.Count; i++)
				{
					GameObject el = Instantiate (prefab, list.transform);
					// The prefab passed in decides which setup component gets the id.
					if (prefab == endedTournamentPrefab)
					{
						el.GetComponent<SetupEndedTournament> ().tournamentID = tournaments [i] ["tournamentId"].Value;
					}
					else
					{
						el.GetComponent<SetupPlayerTournament> ().tournamentID = tournaments [i] ["tournamentId"].Value;
						el.GetComponent<SetupPlayerTournament> ().accesKeyForTournament = accessKey;
					}
					// Each clone is activated only after its ids are set, because the prefab it
					// copies is inactive.
					el.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// The join panel's yes button: enters tournamentID, then refreshes the live entries.
	/// </summary>
	public void JoinTournament ()
	{
		StartCoroutine ("EnterTournament");
	}

	IEnumerator EnterTournament ()
	{
		// The path depends on isPlayerTournament: with false and tournamentID "t1" it is
		// "tournaments/t1/enter"; the access key is sent either way.
		WWW www = Post ((isPlayerTournament ? API_TOURNAMENTS_PLAYER : API_TOURNAMENTS) + tournamentID + "/enter", new { accessKey = accessKeyPass }, sessionApiKey);
		yield return www;
		// The join panel closes whether or not the entry succeeded.
		entertournamentyesno.SetActive (false);
		if (www.error != null)
		{
			Debug.Log ("aztester:: join refused: " + www.error);
			yield break;
		}
		matchId = JSON.Parse (www.text) ["matchId"].Value;
		// Every live entry is refreshed after a successful join, not just the joined one.
		foreach (SetupPlayerTournament entry in tournamentsParent.GetComponentsInChildren<SetupPlayerTournament> ())
		{
			entry.UpdateInfo ();
		}
	}

	/// <summary>
	/// Plays the player's match in tournamentID, or offers to join when there is none.
	/// </summary>
	IEnumerator GetMatches ()
	{
		using (UnityWebRequest request = Get (API_MATCHES))
		{
			yield return request.Send ();
			if (request.isNetworkError)
			{
				yield break;
			}
			// The first match whose tournamentId equals tournamentID is played; if none matches,
			// the join panel opens.
			var matches = JSON.Parse (request.downloadHandler.text) ["playerMatches"];
			for (int i = 0; i < matches.Count; i++)
			{
				if (matches [i] ["tournamentId"].Value == tournamentID)
				{
					StartCoroutine ("EnterTheMatch", matches [i] ["matchId"].Value);
					yield break;
				}
			}
			entertournamentyesno.SetActive (true);
		}
	}

	/// <summary>
	/// Uses an attempt and starts the tournament level.
	/// </summary>
	IEnumerator EnterTheMatch (string id)
	{
		WWW www = Post (API_MATCHES + id + "/enter", new { }, sessionApiKey);
		yield return www;
		if (www.error == null)
		{
			matchId = id;
			// The match's level number, 99, goes into the same "currentLevel" pref the loader
			// scene is given.
			PlayerPrefs.SetInt ("currentLevel", 99);
			SceneManager.LoadSceneAsync ("levelloader");
		}
	}

	IEnumerator ReEnterTheMatch (string id)
	{
		yield return Post (API_MATCHES + id + "/enter", new { }, sessionApiKey);
	}

	public void SubmitMatchScore (int score)
	{
		// The request is not waited on, and it goes out under whatever matchId holds at the time
		// of the call.
		Post (API_MATCHES + matchId + "/score", new { score = score }, sessionApiKey);
	}

	public void ShowLeader (string id)
	{
		// Status "active" means no row of this board can claim.
		LeaderBoards (id, "active");
	}

	public void LeaderBoards (string id, string status)
	{
		StartCoroutine (LoadLeaderboard (id, status));
	}

	IEnumerator LoadLeaderboard (string id, string status)
	{
		using (UnityWebRequest request = Get (API_MATCHES + id + "/leaderboard"))
		{
			yield return request.Send ();
			if (request.isNetworkError)
			{
				yield break;
			}
			foreach (Transform child in leaderboardParent.transform)
			{
				Destroy (child.gameObject);
			}
			var rows = JSON.Parse (request.downloadHandler.text) ["leaderboard"];
			for (int i = 0; i < rows.Count; i++)
			{
				GameObject el = Instantiate (leaderboardElementPrefab, leaderboardParent.transform);
				SetupLeaderBoardElement row = el.GetComponent<SetupLeaderBoardElement> ();
				row.rank = rows [i] ["rank"].Value;
				row.ranknumber.text = row.rank;
				row.score.text = rows [i] ["score"].Value;
				row.playername.text = rows [i] ["playerName"].Value;
				row.matchId = id;
				row.status = status;
				row.isCurrentPlayer = rows [i] ["isCurrentPlayer"].AsBool;
				// A row can claim only for the current player on an ended board.
				row.canClaim = row.isCurrentPlayer && status == "ended";
				el.SetActive (true);
			}
			// The canvas is shown only after a successful load has rebuilt the rows.
			leaderboardCanvas.GetComponent<Canvas> ().enabled = true;
		}
	}

	public void ShowAccessKeyPanel ()
	{
		accessKeyPanel.SetActive (true);
	}

	public void ShowCreateTournamentPanel ()
	{
		createTournamentPanel.SetActive (true);
	}

	/// <summary>
	/// The access-key panel's submit: the player tournament with that key joins the live list.
	/// </summary>
	public void SubmitAccessKey (string key)
	{
		accessKeyPanel.SetActive (false);
		// A null filter makes LoadTournaments fetch by key and append to the live list without
		// clearing it.
		StartCoroutine (LoadTournaments (null, tournamentsParent, tournamentPrefab, key));
	}

	/// <summary>
	/// The create panel's submit: a new player tournament, whose access key is shown.
	/// </summary>
	public void SubmitCreateTournament (string title)
	{
		StartCoroutine ("CreateTournament", title);
	}

	IEnumerator CreateTournament (string title)
	{
		WWW www = Post (API_TOURNAMENTS_PLAYER, new { title = title }, sessionApiKey);
		yield return www;
		if (www.error == null)
		{
			// The new access key is shown before the lists are reloaded.
			createdAccessKey.text = JSON.Parse (www.text) ["accessKey"].Value;
			UpdateTournaments ();
		}
	}

	/// <summary>
	/// A level is starting: the tournament screens are hidden.
	/// </summary>
	public void EnterTournamentGame ()
	{
		tournamentCanvas.GetComponent<Canvas> ().enabled = false;
		leaderboardCanvas.GetComponent<Canvas> ().enabled = false;
		prizesMainCanvas.GetComponent<Canvas> ().enabled = false;
	}

	public void DestroyPrizes ()
	{
		foreach (Transform child in prizesParent.transform)
		{
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Shows a claimed prize, decrypted with the player's private key; an address opens from its
	/// entry.
	/// </summary>
	public void DecryptPrize (string info, string type)
	{
		// The prize text arrives as Base64, decrypted with OAEP padding using the private key
		// loaded by SignIn.
		RSACryptoServiceProvider rsa = new RSACryptoServiceProvider ();
		rsa.FromXmlString (privateKey);
		string prizeInfo = Encoding.UTF8.GetString (rsa.Decrypt (System.Convert.FromBase64String (info), true));

		GameObject el = Instantiate (claimedPrizePrefab, prizesParent.transform);
		el.GetComponentInChildren<Text> ().text = prizeInfo;
		// Only a "URL" prize passes its text to the claim component; any other type just shows it.
		if (type == "URL")
		{
			el.GetComponent<GoToAmazonClaim> ().url = prizeInfo;
		}
		el.SetActive (true);
	}
}
