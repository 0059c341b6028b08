// Stand-in for the LocalNotification plugin (Android local notifications): SendNotification, as
// the game's titlescript calls it. Nothing is shown; each notification is recorded in Scheduled
// and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public class Notification
	{
		public int Id;
		public DateTime At;
		public string Title, Message, BigIcon;
		public Color32 BgColor;
		public bool Sound, Vibrate, Lights;
		public override string ToString() { return "#" + Id + " at " + At.ToString("yyyy-MM-dd HH:mm") + ": " + Title + " - " + Message; }
	}

	// What is scheduled; a new notification with the id of a scheduled one replaces it.
	public static readonly List<Notification> Scheduled = new List<Notification>();

	public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		var n = new Notification { Id = id, At = DateTime.Now.AddMilliseconds(delayMs), Title = title, Message = message, BgColor = bgColor, Sound = sound, Vibrate = vibrate, Lights = lights, BigIcon = bigIcon };
		Scheduled.RemoveAll(s => s.Id == id);
		Scheduled.Add(n);
		Console.WriteLine("notification: " + n);
	}
}
