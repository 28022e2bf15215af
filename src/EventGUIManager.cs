/*
 * Shows a countdown to the first event in the database and updates its active and finished flags
 * as time passes. Each frame it computes the time until the event's start and fills the day, hour,
 * minute and second labels while that is positive. Once the start has passed, it marks the event
 * active, and later finished when the end time passes. The labels are reset at each change, and
 * the database is saved on finish.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventGUIManager : GUIManager
{
    public Text days, hours, minutes, seconds;

    private CustomEvent currentEvent;

    private void Start()
    {
        // currentEvent refers to the object inside gameManager.db, so flag changes here are made
        // on the loaded database itself.
        currentEvent = gameManager.db.events[0];
        SetActiveNameAndResetTimers();
    }

    private void Update()
    {
        if (currentEvent != null)
        {
            TimeSpan t = DateTime.FromOADate(currentEvent.timestampStart) - DateTime.Now;
            // Zero or negative means the start time has passed.
            if (t.TotalSeconds <= 0)
            {

                if (!currentEvent.active)
                {
                    currentEvent.active = true;
                    SetActiveNameAndResetTimers();
                }
                else
                {
                    TimeSpan t2 = DateTime.FromOADate(currentEvent.timestampEnd) - DateTime.Now;

                    if (t2.TotalSeconds <= 0 && !currentEvent.finished)
                    {
                        currentEvent.finished = true;
                        SetActiveNameAndResetTimers();
                        gameManager.SaveDatabase();
                    }
                }
            }
            else
            {
                // Days are whole days taken from TotalDays, while hours, minutes and seconds are
                // the remaining components. For 1 day, 3 h and 5 min left, this shows 1, 3 and 5.
                days.text = Mathf.Floor((float)t.TotalDays).ToString();
                hours.text = t.Hours.ToString();
                minutes.text = t.Minutes.ToString();
                seconds.text = t.Seconds.ToString();
            }

            // Dutch label for the whole days shown: "Dag" is singular, "Dagen" plural, and zero also
            // counts as plural.
            days.transform.GetChild(0).GetComponent<Text>().text = (t.TotalDays >= 2 || t.TotalDays < 1) ? "Dagen" : "Dag";
        }
    }

    /// <summary>
    /// Only zeroes the four labels.
    /// </summary>
    private void SetActiveNameAndResetTimers()
    {
        days.text = "0";
        hours.text = "0";
        minutes.text = "0";
        seconds.text = "0";
    }
}
