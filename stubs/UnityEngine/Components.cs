// Stand-in for the Unity engine's components, not Unity itself: nothing is rendered, animated,
// heard or simulated. An Animator prints the state played, an AudioSource prints play and stop
// and is playing until stopped, a Sprite is a blank named placeholder, and trigger contacts come
// from the host.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => Engine.Objects().Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName, int layer, float normalizedTime)
		{
			var path = name;
			for (var t = transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			Console.WriteLine("anim " + path + " " + stateName);
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Console.WriteLine("sound " + name); }
		public void Stop() { isPlaying = false; Console.WriteLine("stop " + name); }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Collider2D : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; internal set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
		void OnEnable() => current = this;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public enum LoadSceneMode { Single }

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		/// <summary>The scene loads at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
		internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		internal static void Clear() => sceneLoaded = null;
	}
}
