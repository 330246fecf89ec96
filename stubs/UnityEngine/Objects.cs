// Stand-in for the Unity engine, not Unity itself: objects, components, behaviours and the
// hierarchy, with only the members that the game's scripts and the player use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal virtual bool gone { get; set; }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.gone, bNull = ReferenceEquals(b, null) || b.gone;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// In this stub only GameObjects can be destroyed, because a component fails the cast and
		/// throws, unlike Unity, where Destroy on a component removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
		/// <summary>
		/// A component passed here throws on the cast, unlike Unity, which keeps the component's
		/// GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

		public static Object FindObjectOfType(Type type) =>
			Engine.Objects().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			var copy = new GameObject(original.name + "(Clone)");
			copy.transform.SetParent(parent);
			foreach (var part in original.components.Where(c => !(c is Transform)))
			{
				// Only the original's own components are copied, and shallowly, so fields that
				// referred to the original's parts still refer to them. Unity, by contrast, also
				// copies the children and points such references at the copy.
				var clone = (Component)part.MemberwiseClone();
				if (clone is MonoBehaviour behaviour) behaviour.awake = behaviour.started = behaviour.live = false;
				copy.Attach(clone);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool gone => gameObject.gone;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started, live;

		public void StartCoroutine(string methodName) => Engine.StartRoutine(this, methodName);
		public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.roots.Add(this);
			foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
		}

		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Wake(this);
			if (was && !activeInHierarchy) Engine.Sleep(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

		internal Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour) Engine.Wake(this);
			return component;
		}

		/// <summary>A name alone is looked for anywhere; a path starts at a root object.</summary>
		public static GameObject Find(string name)
		{
			var path = name.Split('/', 2);
			if (path.Length == 1) return Engine.Objects().FirstOrDefault(o => o.name == name);
			var root = Engine.roots.FirstOrDefault(o => o.name == path[0] && o.activeSelf && !o.gone);
			var found = root?.transform.Find(path[1]);
			return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
		}

		/// <summary>Calls the method on every script of this object, as the native side does by name.</summary>
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Call(behaviour, methodName, value);
			if (!received) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles => localRotation.eulerAngles;

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Transform Find(string path)
		{
			Transform found = this;
			foreach (var part in path.Split('/'))
				if ((found = found.children.FirstOrDefault(c => c.name == part)) == null) return null;
			return found;
		}

		public void SetParent(Transform newParent)
		{
			if (parent == null) Engine.roots.Remove(gameObject); else parent.children.Remove(this);
			parent = newParent;
			if (parent == null) Engine.roots.Add(gameObject); else parent.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}
}
