using UnityEngine;

/// <summary>
/// Opens the url field in the platform browser when GoToWebsite is wired to a button.
/// </summary>
public class GoToAmazonClaim : MonoBehaviour 
{
	public string url;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void GoToWebsite () 
	{
		Application.OpenURL(url);
	}
}
