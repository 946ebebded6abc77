// Stand-in for Unity's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform): a plain engine that runs the game's scripts on .NET. No renderer, physics engine or device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool (Object o) { return o != null && !o.destroyed; }

		public static void Destroy (Object o) { Engine.doomed.Add (o); }

		public static void DontDestroyOnLoad (Object o) { (o as GameObject ?? ((Component)o).gameObject).kept = true; }

		public static Object[] FindObjectsOfType (Type type) {
			var live = Engine.objects.Where (g => g.activeInHierarchy).ToList ();
			if (type == typeof(GameObject))
				return live.ToArray ();
			return live.SelectMany (g => g.components).Where (type.IsInstanceOfType).ToArray ();
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			// Only a GameObject can be copied here; Unity's Instantiate also takes a component and
			// copies its object.
			GameObject copy = ((GameObject)original).Copy (map, null);
			foreach (Component c in map.Values.OfType<Component> ())
				c.Remap (map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Enable ();
			return copy;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		bool active = true;
		internal bool kept;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name = "New Game Object", params Type[] types) {
			this.name = name;
			transform = types.Contains (typeof(RectTransform)) ? new RectTransform () : new Transform ();
			transform.gameObject = this;
			components.Add (transform);
			foreach (Type t in types.Where (t => t != typeof(RectTransform)))
				AddComponent (t);
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.up == null || transform.up.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (Engine.building || was == activeInHierarchy)
				return;
			if (value)
				Enable ();
			else
				Disable ();
		}

		internal void Enable () {
			if (!active)
				return;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				if (!b.awoken) {
					b.awoken = true;
					Engine.Safe (b, "Awake");
				}
				Engine.Safe (b, "OnEnable");
			}
			foreach (Transform child in transform.children.ToList ())
				child.gameObject.Enable ();
		}

		void Disable () {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().Where (b => b.awoken).ToList ())
				Engine.Safe (b, "OnDisable");
			foreach (Transform child in transform.children.Where (c => c.gameObject.active).ToList ())
				child.gameObject.Disable ();
		}

		public T GetComponent<T> () where T : Component {
			return (T)components.FirstOrDefault (c => c is T);
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof(T));
		}

		Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public void SendMessage (string method) { Send (method, false, null); }

		public void SendMessage (string method, object value) { Send (method, true, value); }

		void Send (string method, bool hasValue, object value) {
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
					received |= b.Receive (method, hasValue, value);
			if (!received)
				Debug.Log ("SendMessage " + method + " has no receiver!");
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			// An undefined tag gives null here, where Unity throws.
			return Engine.objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);
		}

		internal GameObject Root () {
			Transform t = transform;
			while (t.up != null)
				t = t.up;
			return t.gameObject;
		}

		internal GameObject Copy (Dictionary<Object, Object> map, Transform parent) {
			// The copy keeps the original name, where Unity adds "(Clone)" to the name of the root
			// copy.
			var g = new GameObject (name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = tag, active = active };
			map [this] = g;
			map [transform] = g.transform;
			g.transform.local = transform.local;
			g.transform.rotation = transform.rotation;
			g.transform.up = parent;
			parent?.children.Add (g.transform);
			foreach (Component c in components.Where (c => !(c is Transform))) {
				var copy = (Component)c.Clone ();
				copy.gameObject = g;
				g.components.Add (copy);
				map [c] = copy;
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy (map, g.transform);
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		public void SendMessage (string method) { gameObject.SendMessage (method); }

		public void SendMessage (string method, object value) { gameObject.SendMessage (method, value); }

		internal object Clone () {
			// A shallow copy: an array or list in a field stays shared with the original, where
			// Unity's Instantiate copies serialized collections.
			var c = (Component)MemberwiseClone ();
			if (c is MonoBehaviour b)
				b.awoken = b.started = false;
			return c;
		}

		// Fields that point into the copied hierarchy are pointed at the copies, as Instantiate does.
		internal void Remap (Dictionary<Object, Object> map) {
			for (Type t = GetType (); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue (this) is Object o && map.TryGetValue (o, out Object copy))
						f.SetValue (this, copy);
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo> ();

		public void StartCoroutine (IEnumerator routine) { Engine.Begin (this, routine); }

		public void StartCoroutine (string method) { Receive (method, false, null); }

		public void StartCoroutine (string method, object value) { Receive (method, true, value); }

		public void Invoke (string method, float time) { Engine.invokes.Add ((this, method, Time.time + time)); }

		// Calls the script's own method of that name, public or not, with the value where it takes one.
		internal bool Receive (string method, bool hasValue, object value) {
			var key = (GetType (), method, hasValue);
			if (!methods.TryGetValue (key, out MethodInfo m))
				methods [key] = m = GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where (i => i.Name == method && i.GetParameters ().Length < 2 && i.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly)
					.OrderBy (i => i.GetParameters ().Length == (hasValue ? 1 : 0) ? 0 : 1).FirstOrDefault ();
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = ps.Length == 0 ? null : new[] { Cast (value, ps [0].ParameterType) };
			if (m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
				StartCoroutine (routine);
			return true;
		}

		static object Cast (object value, Type type) {
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance (type) : null;
			return type.IsInstanceOfType (value) ? value : Convert.ChangeType (value, type, CultureInfo.InvariantCulture);
		}
	}

	public class Transform : Component, IEnumerable {
		internal Vector3 local;
		internal Transform up;
		internal List<Transform> children = new List<Transform> ();
		public Quaternion rotation;

		public Vector3 position {
			// Only the parents' offsets add up, without rotation or scale, which Unity's world
			// position takes into account.
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		public Transform parent {
			get { return up; }
			set {
				Vector3 p = position;
				up?.children.Remove (this);
				up = value;
				value?.children.Add (this);
				position = p;
			}
		}

		/// <summary>
		/// Adds to the local offset without turning by the rotation, where Unity by default moves
		/// along the object's own axes.
		/// </summary>
		public void Translate (Vector3 translation) { local = local + translation; }

		public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}
}
