// Stand-in for the Unity engine, which is not available here; no part of the game.
// GameObjects, components and behaviours, with Unity 3's own active flag and the scripts' magic methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool inScene;
		private bool _active = true;
		private static readonly HashSet<Type> adding = new HashSet<Type>();

		public GameObject(string name) {
			this.name = name;
			Attach(new Transform());
			inScene = true;
			EngineHost.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		// Unity 3's own flag of each GameObject: its children keep theirs
		public bool active {
			get { return _active; }
			set {
				if (_active == value) return;
				_active = value;
				if (value) {
					Activate();
				} else {
					foreach (MonoBehaviour mb in Behaviours()) { mb.Refresh(); mb.routines.Clear(); }
				}
			}
		}

		internal void SetActiveQuietly(bool value) { _active = value; }

		internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

		// Awake (once) and OnEnable of each behaviour, as the GameObject joins the running scene active
		internal void Activate() {
			if (EngineHost.building || !inScene || destroyed) return;
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!_active || destroyed) return;
				if (!mb.awoken) {
					mb.awoken = true;
					mb.Invoke("Awake", null, false);
				}
				mb.Refresh();
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToList()) child.gameObject.SetActiveRecursively(state);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public Component AddComponent(string className) {
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null) {
				Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			adding.Add(type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				Type needed = r.m_Type0;
				if (!needed.IsAbstract && !adding.Contains(needed) && GetComponent(needed) == null) AddComponent(needed);
			}
			adding.Remove(type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour && _active) Activate();
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();

		public Component[] GetComponentsInChildren(Type type) {
			var found = new List<Component>();
			Collect(transform, type, found);
			var result = (Component[])System.Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		private static void Collect(Transform t, Type type, List<Component> found) {
			if (!t.gameObject.active) return;
			found.AddRange(t.gameObject.components.Where(type.IsInstanceOfType));
			foreach (Transform child in t.children) Collect(child, type, found);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		/// <summary>
		/// A name containing slashes is matched as a whole name here, while Unity's Find reads it
		/// as a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => EngineHost.scene.FirstOrDefault(g => g.active && g.name == name);

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			// Behaviours get the message here even when the GameObject is inactive, while Unity
			// sends no messages to inactive objects.
			foreach (MonoBehaviour mb in Behaviours()) received |= mb.Invoke(methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}


		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
	}

	public class Component : Object {
		[NonSerialized] private GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform => _gameObject.transform;
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public bool active { get { return _gameObject.active; } set { _gameObject.active = value; } }

		public Component GetComponent(Type type) => _gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => _gameObject.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => _gameObject.GetComponentInChildren(type);
		public Component[] GetComponentsInChildren(Type type) => _gameObject.GetComponentsInChildren(type);
		public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public Animation animation => GetComponent<Animation>();
	}

	public class Behaviour : Component {
		private bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; if (this is MonoBehaviour mb) mb.Refresh(); }
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started, live;
		[NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// live: awoken, enabled and on an active GameObject of the scene; OnEnable and OnDisable mark the changes
		internal void Refresh() {
			bool should = awoken && enabled && !destroyed && gameObject.active && gameObject.inScene;
			if (should == live) return;
			live = should;
			Invoke(should ? "OnEnable" : "OnDisable", null, false);
		}

		// calls the method of that name, public or not, with the value where it takes one
		internal bool Invoke(string name, object value, bool withValue) {
			Type type = GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length == (withValue ? 1 : 0)).FirstOrDefault();
				}
				methods[(type, name)] = m;
			}
			if (m == null) return false;
			try {
				m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine(routine);
			routines.Add(c);
			c.Resume();
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		private readonly IEnumerator _routine;
		private double _resumeAt;
		private long _frame;
		internal bool done;

		internal Coroutine(IEnumerator routine) { _routine = routine; }

		internal bool Ready => EngineHost.frame > _frame && EngineHost.now >= _resumeAt - 1e-6;

		// runs to the next yield: a WaitForSeconds or the next frame
		internal void Resume() {
			try {
				done = !_routine.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e);
				done = true;
			}
			_frame = EngineHost.frame;
			// A routine that yields another Coroutine resumes on the next frame here, while Unity
			// resumes it only once that Coroutine has finished.
			_resumeAt = EngineHost.now + (_routine.Current is WaitForSeconds w ? w.seconds : 0);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public sealed class ContextMenu : Attribute {
		public ContextMenu(string name) { }
	}
}
