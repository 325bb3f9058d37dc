/*
 * Represents one leaderboard row. Whoever creates the row fills its texts and flags. Start then
 * highlights the row if it belongs to the current player, and if that player can claim, it fetches
 * the match, collects the awarded prizes still marked unclaimed and shows a claim button.
 * ClaimPrize posts all those ids in one request. On success the shared AmazonTournament clears its
 * prize panel, decrypts each returned prize and shows the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;
using System.Text;

public class SetupLeaderBoardElement : MonoBehaviour 
{
	private const string BASE_API_URL = "https://api.amazonpinata.com/v1/";
	private const string API_MATCHES = "matches/";

	public Text ranknumber;
	public Text score;
	public Text playername;
	public string rank;
	public string matchId;
	public GameObject ClaimPrizeButton;
	public Image playerBG;
	public Image scoreBG;
	public Sprite isMyPlayer;
	public Sprite claimPrize;
	public string claimingID;
	public bool isCurrentPlayer;
	public GameObject indicator;
	public bool canClaim;
	public string status;
	AmazonTournament _amazonTournament;
	public List<string> myprize = new List<string>();
	public string[] prizeIds;

	void Start () 
	{
		SetMyPlayer ();
	}

	public void SetMyPlayer () 
	{
		// Rows of other players keep their default sprites and make no request.
		if (isCurrentPlayer) 
		{
			playerBG.sprite = isMyPlayer;

			if (canClaim) 
			{
				scoreBG.sprite = claimPrize;
				// The AmazonTournament reference is only looked up here, so ClaimPrize and
				// WaitForRequest rely on this claim path having run first.
				_amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
				StartCoroutine ("GetPrizeToClaim");
			}
		}
	}

	public IEnumerator GetPrizeToClaim ()
	{
            var requestPath = BASE_API_URL + API_MATCHES + matchId;
		using (UnityWebRequest request = UnityWebRequest.Get (requestPath)) 
		{
			request.SetRequestHeader ("session-Id", _amazonTournament.sessionId);
			request.SetRequestHeader ("x-api-key", _amazonTournament.sessionApiKey);

			yield return request.Send ();
			if (request.isNetworkError) 
			{
				Debug.Log (request.error);
			}
			else 
			{	
				var myResults = JSONNode.Parse ( request.downloadHandler.text );

				if (request.downloadHandler.text != string.Empty && request.downloadHandler.text != null) 
				{
					SimpleJSON.JSONArray awardedPrizes = myResults["awardedPrizes"].AsArray;
					int numberOfPrizes = awardedPrizes.Count;

					for (int i = 0; i < numberOfPrizes; i++) 
					{
							// ToString keeps the JSON quotes, which is why the literal is quoted.
							// Value would give the bare text.
							if (myResults ["awardedPrizes"] [i] ["status"].ToString () == "\"UNCLAIMED\"")
							{
							// Ids are stored with their quotes so they can be joined straight into
							// a JSON array of strings.
							myprize.Add(myResults ["awardedPrizes"] [i] ["awardedPrizeId"].ToString ());
							ClaimPrizeButton.SetActive (true);
							}
					}
				}
			}
		}
	}

    public void ClaimPrize ()
    {
        ClaimPrizeButton.SetActive(false);
		string url = BASE_API_URL + "prizes/claim";

		for (int i = 0; i < myprize.Count; i++) 
		{
			// Appends each quoted id and a comma to claimingID, then trims the trailing comma. For
			// example, stored ids "a" and "b" produce the body {"awardedPrizeIds":["a","b"]}.
			claimingID += myprize [i];
			claimingID += ",";
		}

		claimingID = claimingID.Trim (',');

		WWW www;
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		postHeader.Add("x-api-key",_amazonTournament.sessionApiKey);
		postHeader.Add("session-Id",_amazonTournament.sessionId);

		string postData =  "{";
		postData += "\"awardedPrizeIds\"";
		postData += ":";
		postData += "[";
		postData += claimingID;
		postData += "]";
		postData += "}";

		Debug.Log("claim post data is " + postData);

		var data = System.Text.Encoding.UTF8.GetBytes(postData);

		www = new WWW(url, data, postHeader);
		StartCoroutine(WaitForRequest(www, "claim"));
    }

    /// <summary>
    /// Waits for the WWW request and does nothing on error. On success for "claim", each returned
    /// prize's encrypted info and info type are stripped of JSON quotes and passed to DecryptPrize,
    /// and the prize canvas is shown.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www, string action)
    {
		yield return www;

		if (www.error == null)
		{
			Debug.Log(action + " aztester:: WWW Ok!: " + www.text);
			var prizeJSON = JSON.Parse (www.text);

			if (action == "claim") 
			{
				_amazonTournament.DestroyPrizes ();
				Debug.Log("claim worked");
				var prizes = prizeJSON ["prizes"];
				for (int i = 0; i < prizes.Count; i++) 
				{
					var encryptedPrizeInfo = prizeJSON ["prizes"] [i] ["encryptedPrizeInfo"].ToString();
					var prizeInfoType = prizeJSON ["prizes"] [i] ["prizeInfoType"].ToString();
					encryptedPrizeInfo = encryptedPrizeInfo.Trim ('"');
					prizeInfoType = prizeInfoType.Trim ('"');
					_amazonTournament.DecryptPrize (encryptedPrizeInfo, prizeInfoType);
					_amazonTournament.prizesMainCanvas.GetComponent<Canvas> ().enabled = true;
				}
			}
		} 
    }
}
