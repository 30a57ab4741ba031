// Stand-in for the Unity engine, which is not available here; no part of the game.
// Objects: names, destruction (a destroyed object compares equal to null), cloning and finding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string _name = "";
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal readonly int id = ++_count;
		private static int _count;

		public string name {
			get { return this is Component c ? c.gameObject.name : _name; }
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		private static bool IsNull(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		/// <summary>
		/// Compares references only, so a destroyed object does not equal null here, while Unity's
		/// Equals treats it as null, as == does.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj)) EngineHost.pendingDestroy.Add((obj, Time.time + t));
		}

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static Object[] FindObjectsOfType(Type type) {
			// Only components are gathered, so asking for GameObject finds nothing here, while
			// Unity returns the GameObjects.
			List<Component> found = EngineHost.scene.Where(g => g.active).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToList();
			Object[] result = (Object[])System.Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		// clones the GameObject with its children and components, as Unity does
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			GameObject clone = CloneTree(source, null, map, made);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields(pair.Key, pair.Value, map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (!EngineHost.building) {
				foreach (GameObject m in made) if (m.active) m.Activate();
			}
			return original is GameObject ? clone : map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made) {
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.SetActiveQuietly(source.active);
			made.Add(go);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetLocal(parent, source.transform);
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToList())
				CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}

		// public fields of the game's classes and the engine's own state; references into the clone point at the clone
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields of the game's classes are skipped here even when marked
					// SerializeField, while Unity copies them.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || t.Assembly == typeof(Object).Assembly)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			switch (value) {
			case null: return null;
			case Object o: return map.TryGetValue(o, out Object m) ? m : o;
			case System.Array a:
				var copy = (System.Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly) {
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// A List<T> field comes back as the same list, so the clone shares it with its source,
			// while Unity gives the clone its own list.
			return value;
		}
	}
}
