// Stand-in for the Unity engine (not Unity's code): the object model, the scene and the frame loop
// that the game's scripts run on, with only the members they call. Host is the part the console
// player and the tests drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Copies a GameObject with its whole hierarchy, components and field values.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject copy = ((GameObject)(Object)original).Clone(null);
			copy.name = original.name + "(Clone)";
			foreach (MonoBehaviour b in copy.Behaviours(true)) {
				Host.Call(b, "Awake", Host.NoArg);
			}
			return (T)(Object)copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Instantiate((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>Destroys at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) {
				Host.destroys.Add((obj, Host.time + t));
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefab;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Host.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = Attach(new T());
			if (component is MonoBehaviour b && !prefab) {
				Host.Call(b, "Awake", Host.NoArg);
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.FirstOrDefault(c => c is T && !c.destroyed) as T;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(o => o.tag == tag && !o.destroyed && o.activeInHierarchy);
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour b && !prefab) {
				b.bornFrame = Host.frame;
				Host.behaviours.Add(b);
			}
			return component;
		}

		internal IEnumerable<MonoBehaviour> Behaviours(bool withChildren)
		{
			IEnumerable<MonoBehaviour> own = components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
			return withChildren ? own.Concat(transform.children.SelectMany(c => c.gameObject.Behaviours(true))) : own;
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.CopyLocal(transform, parent);
			foreach (Component c in components.Where(c => !c.destroyed)) {
				copy.Attach(c.Copy());
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}

		internal void Kill()
		{
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			transform.children.ToList().ForEach(c => c.gameObject.Kill());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		public void SendMessage(string methodName) => Host.Send(gameObject, methodName, Host.NoArg);

		public void SendMessage(string methodName, object value) => Host.Send(gameObject, methodName, value);

		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal int bornFrame;
		internal bool started;
	}

	/// <summary>
	/// Position and scale follow the parents; rotation is kept as plain angles that move no child.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			set => localPosition = parentTransform == null ? value : Vector3.Divide(value - parentTransform.position, parentTransform.lossyScale);
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Quaternion rotation {
			get => new Quaternion { euler = localEulerAngles };
			set => localEulerAngles = value.euler;
		}

		/// <summary>Setting it keeps the world position and scale.</summary>
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 worldPosition = position, worldScale = lossyScale;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				localScale = value == null ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
			}
		}

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		public void Translate(float x, float y, float z)
		{
			position += new Vector3(x, y, z);
		}

		internal void CopyLocal(Transform from, Transform newParent)
		{
			parentTransform = newParent;
			newParent?.children.Add(this);
			localPosition = from.localPosition;
			localScale = from.localScale;
			localEulerAngles = from.localEulerAngles;
		}
	}

	/// <summary>
	/// The host's side of the engine: the scene, one frame at a time, input, pause and messages.
	/// </summary>
	public static class Host
	{
		internal static readonly object NoArg = new object();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
		internal static int frame;
		internal static float time;

		/// <summary>Empties the scene, for a new launch in the same process.</summary>
		public static void Reset()
		{
			objects = new List<GameObject>();
			behaviours = new List<MonoBehaviour>();
			destroys = new List<(Object, float)>();
			iTween.tweens.Clear();
			frame = 0;
			time = 0;
		}

		/// <summary>Turns an object into a template that never runs, is not found and is not hit.</summary>
		public static void MakePrefab(GameObject obj)
		{
			obj.prefab = true;
			objects.Remove(obj);
			behaviours.RemoveAll(b => b.gameObject == obj);
			obj.transform.children.ForEach(c => MakePrefab(c.gameObject));
		}

		/// <summary>The live objects of the scene.</summary>
		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();

		/// <summary>One frame: Start, Update, tweens, then the destroys that are due.</summary>
		public static void Step(float deltaTime)
		{
			frame++;
			List<MonoBehaviour> list = behaviours.Where(Runs).ToList();
			foreach (MonoBehaviour b in list.Where(b => !b.started && b.bornFrame < frame)) {
				if (Runs(b)) {
					b.started = true;
					Call(b, "Start", NoArg);
				}
			}
			foreach (MonoBehaviour b in list.Where(b => b.started)) {
				if (Runs(b)) {
					Call(b, "Update", NoArg);
				}
			}
			time += deltaTime;
			iTween.Step(deltaTime);
			foreach (var (obj, at) in destroys.Where(d => d.at <= time).ToList()) {
				destroys.Remove((obj, at));
				if (obj is GameObject go) {
					go.transform.parent?.children.Remove(go.transform);
					go.Kill();
				} else {
					obj.destroyed = true;
				}
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Input.Set(false, false, false, Input.mousePosition);
		}

		/// <summary>Sends OnApplicationPause to the scene, as a phone does when the app leaves the screen.</summary>
		public static void Pause()
		{
			foreach (MonoBehaviour b in behaviours.Where(Runs).ToList()) {
				Call(b, "OnApplicationPause", true);
			}
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		internal static void Send(GameObject target, string method, object arg)
		{
			if (target) {
				foreach (MonoBehaviour b in target.Behaviours(false)) {
					Call(b, method, arg);
				}
			}
		}

		/// <summary>Calls a method by name, private ones too; an exception is printed and play goes on.</summary>
		internal static void Call(MonoBehaviour b, string method, object arg)
		{
			MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(i => i.Name == method && i.GetParameters().Length <= 1);
			if (m == null) {
				return;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null
				: new[] { arg != NoArg ? arg : ps[0].HasDefaultValue ? ps[0].DefaultValue : null };
			try {
				m.Invoke(b, args);
			} catch (Exception e) {
				Console.Error.WriteLine(e is TargetInvocationException t ? t.InnerException : e);
			}
		}
	}
}
