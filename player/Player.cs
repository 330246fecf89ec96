// The player: does the host's part for the game's scripts. It registers the scenes, loads Splash
// and plays host lines, one event a line, from standard input until it ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
	/// <summary>
	/// One frame of simulated time in seconds; every wait, tap, press and back advances the engine
	/// in steps of this size.
	/// </summary>
	public const float frame = 0.02f;

	static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>A new game on a phone: the engine emptied, the activity present, Splash loaded.</summary>
	public static void Start()
	{
		Engine.Reset();
		AndroidJavaClass.currentActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
		Scenes.Register();
		Engine.LoadScene("Splash");
	}

	public static void Run(string line)
	{
		// Words are split on single spaces with empty entries dropped, so repeated spaces between
		// words are harmless.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// The third and fourth words are optional and become null when absent, for example the
		// message name and its value for press and send.
		string arg = words.Length > 2 ? words[2] : null, last = words.Length > 3 ? words[3] : null;
		switch (words[0])
		{
			case "wait":
				// The time is turned into a whole number of frames, so "wait 4.1" steps 205 frames
				// and "wait 0.02" steps one.
				for (int i = (int)Math.Round(Number(words[1]) / frame); i > 0; i--) Engine.Step(frame);
				break;
			case "tilt":
				// With only an x given, y defaults to -1: "tilt 0.5" sets both the accelerometer
				// and the gyro's gravity to (0.5, -1).
				Input.acceleration = Input.gyro.gravity = new Vector3(Number(words[1]), arg == null ? -1 : Number(arg));
				break;
			case "tap":
				Click(null, null);
				break;
			case "back":
				// The engine clears the flag at the end of the step, so back lasts exactly one
				// frame.
				Input.escapeDown = true;
				Engine.Step(frame);
				break;
			case "press":
				var button = Find(words[1]);
				// The message is sent after the mouse goes down and the button is selected but
				// before the frame runs, so that frame's Update sees the click together with the
				// message's effect.
				if (button != null) Click(button, () => button.SendMessage(arg, last));
				break;
			case "send":
				Find(words[1])?.SendMessage(arg, last);
				break;
			case "touch":
			case "untouch":
				var obj = Find(words[1]);
				// The second word names the object whose collider acts as the trigger; if either
				// object or the collider is missing, nothing happens beyond Find's message.
				var trigger = Find(arg)?.GetComponent<Collider2D>();
				if (obj != null && trigger != null) Engine.Contact(obj, trigger, words[0] == "touch");
				break;
			case "pause":
			case "resume":
				Engine.Pause(words[0] == "pause");
				break;
			case "look":
				// Only active root objects are listed, each followed by its active descendants
				// indented two spaces per level.
				foreach (var root in Engine.Objects().Where(o => o.transform.parent == null)) Look(root.transform, "");
				Console.WriteLine("gravity (" + Text(Physics2D.gravity.x) + ", " + Text(Physics2D.gravity.y) + ")");
				break;
			default:
				Console.WriteLine("unknown line: " + line);
				break;
		}
	}

	/// <summary>Mouse button 0 goes down for a frame with the pressed object selected, or nothing for a tap.</summary>
	static void Click(GameObject selected, Action press)
	{
		// The event system exists only in the scenes that build one, so the selection is skipped
		// in Splash.
		if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(selected);
		Input.mouseButtonDown = true;
		press?.Invoke();
		Engine.Step(frame);
	}

	static GameObject Find(string path)
	{
		var obj = GameObject.Find(path);
		// A missing object is reported on output instead of throwing, so a script of host lines
		// can keep running.
		if (obj == null) Console.WriteLine("no object " + path);
		return obj;
	}

	static void Look(Transform t, string indent)
	{
		var text = indent + t.name;
		var image = t.GetComponent<Image>();
		// For example, an image without a sprite and with fill 0 prints as "[none 0]".
		if (image != null) text += " [" + (image.sprite?.name ?? "none") + " " + Text(image.fillAmount) + "]";
		if (t is RectTransform rect)
			text += " (" + Text(rect.anchoredPosition.x) + ", " + Text(rect.anchoredPosition.y) + ") z " + Text((float)Math.Round(t.eulerAngles.z, 1) % 360);
		if (t.GetComponent<AudioSource>()?.isPlaying == true) text += " playing";
		Console.WriteLine(text);
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Look(child, indent + "  ");
	}

	/// <summary>
	/// The invariant culture keeps the decimal point a dot whatever the machine's locale.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
	/// <summary>
	/// At most two decimals are printed, with trailing zeros dropped: 2 prints "2", 0.5 prints
	/// "0.5" and 1.234 prints "1.23".
	/// </summary>
	static string Text(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
