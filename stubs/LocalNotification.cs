// Stand-in for the LocalNotification plugin: a notification scheduled is printed as a line.
using System;

public static class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Console.WriteLine("notification scheduled: " + id + " in " + delay + ": " + title + " - " + message);
    }
}
