// Stand-in for the Unity engine's static services, not Unity itself: time, input handed in by
// the host, random numbers, the log, the application and 2D gravity.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { Escape }

	public class Gyroscope
	{
		public bool enabled;
		public Vector3 gravity;
	}

	public static class Input
	{
		public static Vector3 acceleration;
		public static readonly Gyroscope gyro = new Gyroscope();
		/// <summary>Set by the host for one frame.</summary>
		public static bool mouseButtonDown, escapeDown;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseButtonDown;
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escapeDown;
	}

	public static class Random
	{
		static readonly System.Random numbers = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) => numbers.Next(minInclusive, maxExclusive);
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static readonly Logger logger = new Logger();
		public static void Log(object message)
		{
			if (logger.logEnabled) Console.WriteLine(message);
		}
	}

	public static class Application
	{
		/// <summary>Prints quit; it never ends the host.</summary>
		public static void Quit() => Console.WriteLine("quit");
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}
}
