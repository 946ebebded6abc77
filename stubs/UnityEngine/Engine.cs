// Stand-in for the Unity player's frame loop, scene loading and the Application, Time and Input classes.
// The example and the tests drive it: Engine.scenes holds the scene builders, Engine.Launch starts scene 0,
// Engine.Step runs one frame of 0.02 s (times Time.timeScale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<Action> scenes = new List<Action> ();
		public static readonly List<GameObject> objects = new List<GameObject> ();
		public static bool quit;
		internal static bool building;
		internal static List<Object> doomed = new List<Object> ();
		internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static List<AsyncOperation> loads = new List<AsyncOperation> ();
		static List<Routine> routines = new List<Routine> ();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
		static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		static List<Touch> touches = new List<Touch> ();
		static int frame;
		internal static int level = -1;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public object wait;
			public float until;
			public int frame;
		}

		// A new start of the player, as after the phone's app was closed: only PlayerPrefs and files remain.
		public static void Launch () {
			objects.Clear ();
			doomed.Clear ();
			invokes.Clear ();
			loads.Clear ();
			routines.Clear ();
			touching.Clear ();
			quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Advertisements.Advertisement.Reset ();
			GooglePlayGames.PlayGamesPlatform.Reset ();
			level = 0;
			Flush ();
		}

		// A prefab: kept out of the scene until Instantiate copies it.
		public static GameObject Asset (GameObject prefab) {
			objects.Remove (prefab);
			foreach (Transform child in prefab.transform)
				Asset (child.gameObject);
			return prefab;
		}

		public static void Press (KeyCode key) { keys.Add (key); }

		public static void Tap () { touches.Add (new Touch { phase = TouchPhase.Began }); }

		public static void Run (float seconds) {
			for (int i = 0; i < Math.Round (seconds / 0.02f); i++)
				Step ();
		}

		public static void Step () {
			Flush ();
			frame++;
			Input.keys = keys;
			Input.touches = touches;
			keys = new HashSet<KeyCode> ();
			touches = new List<Touch> ();
			// Every frame is exactly 0.02 s of scaled time, so 50 Steps bring Time.time to about
			// 1; Unity's deltaTime follows the real frame time.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live ())
				if (!b.started) {
					b.started = true;
					Safe (b, "Start");
				}
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in Live ())
					if (b.started)
						Safe (b, "FixedUpdate");
			foreach (MonoBehaviour b in Live ())
				if (b.started)
					Safe (b, "Update");
			Triggers ();
			// A load gains 0.3 per frame and switches the scene in the Flush at the end of the
			// third Step, a fixed pace where Unity's progress follows the real loading.
			foreach (AsyncOperation load in loads)
				if ((load.progress += 0.3f) >= 0.9f) {
					load.progress = 0.9f;
					level = load.level;
				}
			foreach (Routine r in routines.ToList ())
				if (!r.owner || !r.owner.gameObject.activeInHierarchy)
					routines.Remove (r);
				else if (r.frame < frame && Ready (r))
					Advance (r);
			foreach (var call in invokes.Where (i => Time.time >= i.at).ToList ()) {
				invokes.Remove (call);
				if (call.owner)
					Safe (call.owner, call.method);
			}
			Input.keys = new HashSet<KeyCode> ();
			Input.touches = new List<Touch> ();
			Flush ();
		}

		public static void Safe (Action action) {
			try {
				action ();
			} catch (Exception e) {
				Console.WriteLine (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void Safe (MonoBehaviour b, string method, bool hasValue = false, object value = null) {
			Safe (() => b.Receive (method, hasValue, value));
		}

		static IEnumerable<MonoBehaviour> Live () {
			foreach (GameObject g in objects.ToList ())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour> ().ToList ())
					if (!b.destroyed && g.activeInHierarchy)
						yield return b;
		}

		internal static void Begin (MonoBehaviour owner, IEnumerator steps) {
			var r = new Routine { owner = owner, steps = steps };
			routines.Add (r);
			Advance (r);
		}

		static bool Ready (Routine r) {
			if (r.wait is WaitForSeconds)
				return Time.time >= r.until;
			if (r.wait is AsyncOperation load)
				return load.isDone;
			if (r.wait is WWW www)
				return www.isDone;
			return true;
		}

		static void Advance (Routine r) {
			bool more = false;
			r.frame = frame;
			Safe (() => more = r.steps.MoveNext ());
			if (!more) {
				routines.Remove (r);
				return;
			}
			r.wait = r.steps.Current;
			if (r.wait is WaitForSeconds w)
				r.until = Time.time + w.seconds;
		}

		static bool Doomed (GameObject g) {
			return doomed.Contains (g) || (g.transform.up != null && Doomed (g.transform.up.gameObject));
		}

		/// <summary>
		/// Sends only OnTriggerEnter2D, once when a pair starts to overlap, for any two active
		/// colliders; Unity also needs a trigger collider and a Rigidbody2D, and sends Stay and
		/// Exit messages.
		/// </summary>
		static void Triggers () {
			var colliders = objects.Where (g => g.activeInHierarchy && !Doomed (g)).SelectMany (g => g.components.OfType<Collider2D> ()).ToList ();
			var now = new HashSet<(Collider2D, Collider2D)> ();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders [i], b = colliders [j];
					if (!a.Overlaps (b.transform.position, b.radius))
						continue;
					now.Add ((a, b));
					if (!touching.Contains ((a, b))) {
						Enter (a, b);
						Enter (b, a);
					}
				}
			touching = now;
		}

		static void Enter (Collider2D col, Collider2D other) {
			foreach (MonoBehaviour b in col.gameObject.components.OfType<MonoBehaviour> ().ToList ())
				Safe (b, "OnTriggerEnter2D", true, other);
		}

		static void Flush () {
			Doom ();
			if (level >= 0)
				Load ();
		}

		static void Doom () {
			foreach (Object o in doomed.ToList ())
				if (o is GameObject g)
					Kill (g);
				else if (o is Component c) {
					c.gameObject.components.Remove (c);
					c.destroyed = true;
				}
			doomed.Clear ();
		}

		static void Kill (GameObject g) {
			if (g.destroyed)
				return;
			g.destroyed = true;
			objects.Remove (g);
			foreach (Component c in g.components)
				c.destroyed = true;
			g.transform.up?.children.Remove (g.transform);
			foreach (Transform child in g.transform.children.ToList ())
				Kill (child.gameObject);
		}

		static void Load () {
			int n = level;
			level = -1;
			foreach (GameObject g in objects.Where (g => !g.Root ().kept).ToList ())
				Kill (g);
			Application.loadedLevel = n;
			int first = objects.Count;
			building = true;
			scenes [n] ();
			building = false;
			foreach (GameObject g in objects.Skip (first).Where (g => g.transform.up == null).ToList ())
				g.Enable ();
			Doom ();
			foreach (MonoBehaviour b in Live ())
				Safe (b, "OnLevelWasLoaded", true, n);
			foreach (AsyncOperation load in loads) {
				load.progress = 1;
				load.isDone = true;
			}
			loads.Clear ();
		}
	}

	public static class Application {
		public static int loadedLevel;

		public static void LoadLevel (int level) { Engine.level = level; }

		public static AsyncOperation LoadLevelAsync (int level) {
			var load = new AsyncOperation { level = level };
			Engine.loads.Add (load);
			return load;
		}

		public static void Quit () { Engine.quit = true; }
	}

	public class AsyncOperation {
		public float progress;
		public bool isDone;
		internal int level;
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1;
	}

	/// <summary>
	/// Two keys only, where Unity's KeyCode names every key, so the key command fails to parse any
	/// other name.
	/// </summary>
	public enum KeyCode { Escape, L }

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
	}

	public static class Input {
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static List<Touch> touches = new List<Touch> ();

		public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch (int index) { return touches [index]; }
	}
}
