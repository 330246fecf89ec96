// Stand-in for the Unity engine's player loop, not Unity itself: script messages by name,
// frames, coroutines, Invoke, deferred Destroy, scene loads and trigger contacts handed in by
// the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public string name; public IEnumerator steps; public double at; public bool done; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(GameObject obj, Collider2D trigger)> contacts = new List<(GameObject, Collider2D)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;
		static bool loading;
		internal static double now;

		/// <summary>Every live object that is active in the hierarchy, parents first.</summary>
		public static IEnumerable<GameObject> Objects() => Tree(roots.ToList());
		static IEnumerable<GameObject> Tree(IEnumerable<GameObject> list) =>
			list.Where(o => !o.gone && o.activeInHierarchy).SelectMany(o => Tree(o.transform.children.Select(c => c.gameObject)).Prepend(o));
		static List<MonoBehaviour> Scripts() => Objects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

		/// <summary>Calls a script method by name with an argument converted to its parameter type, if it has that method.</summary>
		internal static bool Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return false;
			var parameters = method.GetParameters();
			try
			{
				// Unlike Unity's SendMessage, which passes the value through unchanged, a string
				// value here is converted to the parameter's type, so "Reward#5" or "400" from a
				// host line can reach a typed parameter.
				method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { value is string text ? Convert.ChangeType(text, parameters[0].ParameterType) : value });
			}
			catch (Exception e)
			{
				e = (e as TargetInvocationException)?.InnerException ?? e;
				Console.WriteLine(e.GetType().Name + ": " + e.Message);
			}
			return true;
		}

		public static void Reset()
		{
			foreach (var obj in roots.ToList()) Kill(obj);
			roots.Clear(); doomed.Clear(); invokes.Clear(); routines.Clear(); contacts.Clear(); scenes.Clear();
			pendingScene = null; now = 0;
			SceneManager.Clear();
			EventSystem.current = null;
			Input.acceleration = Input.gyro.gravity = new Vector3(0, -1);
			Physics2D.gravity = new Vector2(0, -9.81f);
			Debug.logger.logEnabled = true;
		}

		public static void AddScene(string name, Action build) => scenes[name] = build;

		/// <summary>Destroys what was not kept, builds the scene, wakes its objects and tells sceneLoaded.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (var obj in roots.Where(o => !o.kept).ToList()) Kill(obj);
			contacts.Clear();
			Console.WriteLine("scene " + name);
			var before = roots.ToList();
			loading = true;
			scenes[name]();
			loading = false;
			foreach (var obj in roots.Except(before).ToList()) Wake(obj);
			SceneManager.Loaded(new SceneManagement.Scene { name = name });
		}

		/// <summary>One frame: Start, trigger stays, Update, coroutines, invokes, then destroys and a pending scene load.</summary>
		public static void Step(float deltaTime)
		{
			now += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (var behaviour in Scripts().Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (var (obj, trigger) in contacts.ToList())
				if (!obj.gone && obj.activeInHierarchy) Touch(obj, trigger, "OnTriggerStay2D");
			foreach (var behaviour in Scripts()) Call(behaviour, "Update");
			foreach (var routine in routines.ToList().Where(r => !r.done && now + 1e-5 >= r.at)) Resume(routine);
			foreach (var due in invokes.Where(i => now + 1e-5 >= i.at).ToList())
			{
				invokes.Remove(due);
				if (!due.owner.gone) Call(due.owner, due.method);
			}
			Input.mouseButtonDown = Input.escapeDown = false;
			foreach (var obj in doomed.ToList()) Kill(obj);
			doomed.Clear();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		/// <summary>The host's trigger contacts: the object's collider starts or stops touching a trigger.</summary>
		public static void Contact(GameObject obj, Collider2D trigger, bool touching)
		{
			if (touching) contacts.Add((obj, trigger)); else contacts.Remove((obj, trigger));
			Touch(obj, trigger, touching ? "OnTriggerEnter2D" : "OnTriggerExit2D");
		}

		static void Touch(GameObject obj, Collider2D trigger, string message)
		{
			// Only the touching object's scripts get the message, unlike Unity, which also sends
			// it to the scripts on the trigger's own object.
			foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToList()) Call(behaviour, message, trigger);
		}

		/// <summary>The app goes to the background or comes back.</summary>
		public static void Pause(bool paused)
		{
			foreach (var behaviour in Scripts()) Call(behaviour, "OnApplicationPause", paused);
		}

		internal static void StartRoutine(MonoBehaviour owner, string name)
		{
			var method = owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var routine = new Routine { owner = owner, name = name, steps = (IEnumerator)method.Invoke(owner, null) };
			routines.Add(routine);
			Resume(routine);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (var routine in routines.Where(r => r.owner == owner && r.name == name)) routine.done = true;
			routines.RemoveAll(r => r.done);
		}

		static void Resume(Routine routine)
		{
			routine.done = routine.owner.gone || !routine.owner.gameObject.activeInHierarchy || !routine.steps.MoveNext();
			if (routine.done) routines.Remove(routine);
			else routine.at = now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 1e-4);
		}

		/// <summary>Awake once and OnEnable for each script that has just become active.</summary>
		internal static void Wake(GameObject obj)
		{
			if (loading || !obj.activeInHierarchy) return;
			foreach (var behaviour in obj.components.OfType<MonoBehaviour>().ToList())
			{
				if (!behaviour.awake) { behaviour.awake = true; Call(behaviour, "Awake"); }
				if (!behaviour.live && behaviour.enabled) { behaviour.live = true; Call(behaviour, "OnEnable"); }
			}
			foreach (var child in obj.transform.children.ToList()) Wake(child.gameObject);
		}

		internal static void Sleep(GameObject obj)
		{
			foreach (var behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.live))
			{
				behaviour.live = false;
				Call(behaviour, "OnDisable");
			}
			foreach (var child in obj.transform.children.ToList()) if (child.gameObject.activeSelf) Sleep(child.gameObject);
		}

		static void Kill(GameObject obj)
		{
			if (obj.gone) return;
			// Destroyed scripts get OnDisable but never OnDestroy in this stub, unlike Unity,
			// which calls OnDestroy.
			if (obj.activeInHierarchy) Sleep(obj);
			obj.transform.SetParent(null);
			roots.Remove(obj);
			MarkGone(obj);
		}

		static void MarkGone(GameObject obj)
		{
			obj.gone = true;
			foreach (var child in obj.transform.children) MarkGone(child.gameObject);
		}
	}
}
