/*
 * Fills one prize card. Start fetches the prize record by prizeID, which must be set before Start
 * runs, writes the title and description, then starts LoadImage to download the image URL and show
 * it as a sprite. Unlike the other requests, this one sends the game API key rather than the
 * session API key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Collections;
using UnityEngine.Networking;
using SimpleJSON;

public class SetupPrize : MonoBehaviour 
{
	private const string BASE_API_URL = "https://api.amazonpinata.com/v1/";
	private const string API_PRIZES = "prizes/";
	public Text prizeTitle;
	public Text prizeDescription;
	public Image prizeImage;
	public string prizeImageString;
	public string prizeID;
	public string vendorSku;
	AmazonTournament _amazonTournament;
	public string matchId;

	// Use this for initialization
	void Start () 
	{
		_amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
		StartCoroutine ("GetPrizeInfo", prizeID);
	}

	/// <summary>
	/// The parameter shadows the field of the same name. Start passes the field's value through
	/// StartCoroutine by method name.
	/// </summary>
	IEnumerator GetPrizeInfo (string prizeID) 
	{
        var requestPath = BASE_API_URL + API_PRIZES + prizeID;
        using (UnityWebRequest request = UnityWebRequest.Get (requestPath)) 
		{
			request.SetRequestHeader ("session-Id", _amazonTournament.sessionId);
			request.SetRequestHeader ("x-api-key", _amazonTournament.gameApiKey);
			yield return request.Send ();
			if (request.isNetworkError) 
			{
				//In case of error do nothing
			}
			else 
			{	
				var myResults = JSONNode.Parse ( request.downloadHandler.text );
				if (myResults != string.Empty && myResults != null) 
				{
					prizeTitle.text = myResults ["title"].Value;
					prizeDescription.text = myResults ["description"].Value;
					prizeImageString = myResults ["imageUrl"].Value;
					vendorSku = myResults ["vendorSku"].Value;
					StartCoroutine ("LoadImage");
				}
			}
		}
	}

	IEnumerator LoadImage () 
	{
		prizeImageString = prizeImageString.Trim ('"');

		WWW www = new WWW (prizeImageString);
		yield return www;
		// The sprite covers the whole downloaded texture, with its pivot at the bottom-left corner
		// (0, 0).
		prizeImage.sprite = Sprite.Create (www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
	}

	public void GetLeadeboard () 
	{

	}
}
