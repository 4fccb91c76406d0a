// Stand-in for the GoogleAnalyticsV4 plugin: each event and screen logged is printed as a line.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("analytics event: " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
    }

    public void LogScreen(string title)
    {
        Console.WriteLine("analytics screen: " + title);
    }
}
