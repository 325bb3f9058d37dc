/*
 * Runs the game from a console with no engine window. Host.Start resets the engine, clears saved
 * snapshots, loads prefs from an optional file, points the tournament server's state at a file
 * beside it, registers the scene builders and loads the first scene. Main echoes each input line
 * and hands it to Host.Do until input ends or "quit" arrives, then saves prefs and server state.
 * Do splits off a command word; most commands then advance one engine frame, while wait, screen,
 * blank and unknown lines return without one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: does the engine's and the editor's part. It builds the first scene, then runs one
/// command a line.
/// </summary>
public static class Host
{
	/// <summary>
	/// The scene builders are registered before the first LoadScene so that "VideoScene" has a
	/// builder to run; one Engine.Frame then follows the load.
	/// </summary>
	public static void Start (string prefsFile = null)
	{
		Engine.Reset ();
		IronSource.Agent = new IronSource ();
		SavedGames.snapshots.Clear ();
		if (prefsFile != null) PlayerPrefs.Load (prefsFile);
		// The server file sits beside the prefs file: with "--prefs run.prefs" it is
		// "run.prefs.server.json", and with no prefs file it is null.
		TournamentServer.stateFile = prefsFile == null ? null : prefsFile + ".server.json";
		TournamentServer.Start ();
		Scenes.Register ();
		SceneManager.LoadScene ("VideoScene");
		Engine.Frame ();
	}

	public static void Do (string line)
	{
		// Splitting into at most two parts keeps the arguments whole, so "call X.Y a b" gives
		// "call" and "X.Y a b"; a blank line gives the word "", which the empty case ignores.
		string[] words = line.Trim ().Split (' ', 2);
		string rest = words.Length > 1 ? words [1].Trim () : string.Empty;
		switch (words [0])
		{
		case "load":
			SceneManager.LoadScene (rest);
			break;
		case "wait":
			// Seconds are parsed with the invariant culture, so "0.5" reads the same in any
			// locale; the return skips the trailing Engine.Frame.
			Engine.Run (float.Parse (rest, CultureInfo.InvariantCulture));
			return;
		case "tap":
			Input.Tap ();
			break;
		case "call":
			Call (rest);
			break;
		case "trigger":
			// The message treats a miss from Find as "no active object"; the trigger then goes to
			// that object with the Player-tagged object's Collider2D, or with null when no Player
			// exists.
			GameObject target = GameObject.Find (rest);
			if (target == null) Console.WriteLine ("no active object " + rest);
			else Engine.SendMessage (target, "OnTriggerEnter2D", GameObject.FindGameObjectWithTag ("Player")?.GetComponent<Collider2D> ());
			break;
		case "level":
			// The level number is stored under "currentLevel" before the levelloader scene is
			// built.
			PlayerPrefs.SetInt ("currentLevel", int.Parse (rest));
			SceneManager.LoadScene ("levelloader");
			break;
		case "end":
			TournamentServer.End (rest);
			break;
		case "screen":
			Screen ();
			return;
		case "":
			return;
		default:
			Console.WriteLine ("unknown command " + words [0]);
			return;
		}
		Engine.Frame ();
	}

	/// <summary>
	/// A button's OnClick: Type[#i].Method on the i-th active component of that type.
	/// </summary>
	static void Call (string text)
	{
		// The text is "Type[#i].Method args"; for "ScreensManager#1.Open" the last dot gives
		// method "Open" and the type part splits on '#' into "ScreensManager" and "1".
		string[] words = text.Split (' ', 2);
		int dot = words [0].LastIndexOf ('.');
		string[] typeAndIndex = words [0].Substring (0, dot).Split ('#');
		string method = words [0].Substring (dot + 1);
		if (method == "BuyCurency" || method == "BuyInGameCurrencySuccess")
		{
			Console.WriteLine ("refused: " + method + " is the store's callback after a paid purchase, and there is no store here");
			return;
		}
		// The type name is resolved in the assembly that holds ScreensManager; an unknown name
		// leaves the list empty, so the index check below reports it as not active.
		Type type = typeof (ScreensManager).Assembly.GetType (typeAndIndex [0]);
		// IsInstanceOfType also matches subclasses, and components come in Engine.Objects order,
		// which sets what "#i" means.
		Component[] found = type == null ? new Component[0] : Engine.Objects.SelectMany (o => o.Components).Where (c => type.IsInstanceOfType (c)).ToArray ();
		int index = typeAndIndex.Length > 1 ? int.Parse (typeAndIndex [1]) : 0;
		if (index >= found.Length)
		{
			Console.WriteLine ("no active " + typeAndIndex [0] + " #" + index);
			return;
		}
		string argText = words.Length > 1 ? words [1] : string.Empty;
		// A method with one parameter matches any non-empty argument text taken whole, so
		// "SubmitCreateTournament My Cup" passes "My Cup". Any other method needs exactly as many
		// space-separated words as parameters, and one with none needs empty text. The first match
		// in GetMethods order wins.
		MethodInfo m = type.GetMethods ().FirstOrDefault (x => x.Name == method && (x.GetParameters ().Length == 1 ? argText != string.Empty : x.GetParameters ().Length == argText.Split (' ', StringSplitOptions.RemoveEmptyEntries).Length));
		if (m == null)
		{
			Console.WriteLine ("no method " + method + " taking those arguments");
			return;
		}
		ParameterInfo[] parameters = m.GetParameters ();
		string[] args = parameters.Length == 1 ? new [] { argText } : argText.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Each word is converted to its parameter's type with the invariant culture; "3" for an
		// int parameter becomes 3.
		Engine.Call (found [index], method, parameters.Select ((p, i) => Convert.ChangeType (args [i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ());
	}

	static string Path (GameObject go)
	{
		// The path is built by recursing up the parents, as in "StatsManager/panel/yesButton".
		return go.transform.parent == null ? go.name : Path (go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>
	/// Every active object, with what it shows or plays.
	/// </summary>
	static void Screen ()
	{
		Console.WriteLine ("scene " + SceneManager.GetActiveScene ().name);
		foreach (GameObject go in Engine.Objects)
		{
			// Each known component type becomes a short phrase and any other maps to null, which
			// the Where drops; an Image shows its sprite name, "none" or "hidden".
			string shown = string.Join (", ", go.Components.Select (c =>
				c is Text t ? "text \"" + t.text + "\"" :
				c is Image i ? "image " + (i.enabled ? i.sprite?.name ?? "none" : "hidden") :
				c is SpriteRenderer s ? "sprite " + s.sprite?.name :
				c is Animator a ? "animator" + (a.enabled ? "" : " off") + (a.triggers.Count > 0 ? " triggers " + string.Join (" ", a.triggers) : "") :
				c is AudioSource au ? "sound " + (au.lastSound ?? "none") + (au.mute ? " muted" : "") :
				c is Canvas cv ? "canvas " + (cv.enabled ? "shown" : "hidden") :
				c is Camera cam ? "background " + cam.backgroundColor : null).Where (x => x != null));
			// An object with nothing to show prints only its path.
			Console.WriteLine (Path (go) + (shown == string.Empty ? "" : ": " + shown));
		}
	}
}

public static class Program
{
	public static void Main (string[] args)
	{
		// "--prefs" takes the argument right after it as the prefs file.
		int prefs = Array.IndexOf (args, "--prefs");
		Host.Start (prefs >= 0 ? args [prefs + 1] : null);
		string line;
		// "quit" is matched after trimming, and end of input also stops the loop.
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit")
		{
			Console.WriteLine ("> " + line);
			Host.Do (line);
		}
		// Prefs and server state are saved only once the loop ends.
		PlayerPrefs.Save ();
		TournamentServer.Save ();
	}
}
