/*
 * Wraps the test host in short helpers: reaching the menu or a started level, running command
 * lines, capturing what they print, and reading active objects, labels and sounds. Every test
 * shares one host, its scenes and PlayerPrefs, so the assembly attribute runs the tests one at a
 * time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Runs the host's commands and reads what the scenes show.
/// </summary>
static class Play
{
	public static void Menu ()
	{
		Host.Start ();
		// The 1.1-second wait lets the one-second splash pass, so callers start on the main
		// screen.
		Do ("wait 1.1");
	}

	/// <summary>
	/// From the menu to a level whose run has started.
	/// </summary>
	public static LevelManager Level (int number, float afterStart = 3f)
	{
		Menu ();
		Do ("level " + number, "wait 3.1", "wait " + afterStart);
		return Get<LevelManager> ();
	}

	public static void Do (params string[] lines)
	{
		foreach (string line in lines) Host.Do (line);
	}

	public static string Output (params string[] lines)
	{
		StringWriter output = new StringWriter ();
		TextWriter old = Console.Out;
		Console.SetOut (output);
		try
		{
			Do (lines);
		}
		finally
		{
			// Console output is restored in finally, so a failing command cannot leave later
			// output going to this writer.
			Console.SetOut (old);
		}
		return output.ToString ();
	}

	/// <summary>
	/// Find returns only active objects, so a hidden object counts as not shown.
	/// </summary>
	public static bool Shown (string name) => GameObject.Find (name) != null;
	public static string Text (string name) => GameObject.Find (name).GetComponent<Text> ().text;
	public static T Get<T> () where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T> ();
	/// <summary>
	/// First throws when nothing matches, so a missing object fails the test at once.
	/// </summary>
	public static T Get<T> (Func<T, bool> which) where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T> ().First (which);
	public static string Scene => SceneManager.GetActiveScene ().name;
	public static string Sound (string name) => GameObject.Find (name).GetComponent<AudioSource> ().lastSound;
}
