/*
 * Counts a Text label down once per second from a preset number of seconds. When it reaches zero,
 * it asks the AmazonTournament on the StatsManager object to reload its upcoming, active and ended
 * tournament lists. Callers set seconds beforehand, and Start begins the loop.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;

public class CountDownTimer : MonoBehaviour
{
    /// <summary>
    /// Remaining seconds. The value is decremented before each redraw, so the first value shown is
    /// one less than the value that was set.
    /// </summary>
    public int seconds;
    public bool counter = true;
    IEnumerator coroutine;
    public Text timer;
    public bool tournamentEnds;
    private string timeText;
    SetupTournament _tournament;
    SetupUpcomingTournament _upcomingTournament;
    AmazonTournament _amazonTournament;
    float timerseconds=1;

    void Start()
    {
        _tournament = GetComponentInParent<SetupTournament>();
        _upcomingTournament = GetComponentInParent<SetupUpcomingTournament>();
        timerseconds = 1;
        counter = true;
        coroutine =  WaitAndPrint(1.0f);
        StartCoroutine(coroutine);
    }


    IEnumerator WaitAndPrint(float waitTime)
    {
        while (counter)
        {
            yield return new WaitForSeconds(waitTime);
            seconds--;
            timer.text = GetTimeInString(seconds);
            // At zero the loop shows "00:00", stops after this pass, and starts the three refresh
            // coroutines by name.
            if (seconds <= 0)
            {
                counter = false;
                _amazonTournament = GameObject.Find("StatsManager").GetComponent<AmazonTournament>();
                _amazonTournament.StartCoroutine("GetUpcomingTournaments");
                _amazonTournament.StartCoroutine("GetTournaments");
                _amazonTournament.StartCoroutine("GetEndedTournaments");
            }
        }
    }

    /// <summary>
    /// The format depends on the size of the value: 90061 gives "01 Days 01:01:01", 3725 gives
    /// "01:02:05", and 59 gives "00:59".
    /// </summary>
    public string GetTimeInString(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        if(seconds >= 86400)
        {
            timeText = string.Format("{0:00} Days {1:00}:{2:00}:{3:00}", t.Days, t.Hours, t.Minutes, t.Seconds);
        }

        else if(seconds < 86400 && seconds >= 3600)
        {
            timeText = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        }

        else
        {
            timeText = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
        }

        return timeText;
    }

    public void RestartTimer()
    {
    }
}
