// Stand-in for the rest of UnityEngine that the game's scripts use: values, PlayerPrefs, 2D triggers,
// Rigidbody (velocities only), audio (no device: no sound), curves, waits, WWW and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 up = new Vector3 (0, 1, 0), back = new Vector3 (0, 0, -1), one = new Vector3 (1, 1, 1);

		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator * (Vector3 a, float f) { return new Vector3 (a.x * f, a.y * f, a.z * f); }

		public static Vector3 operator * (float f, Vector3 a) { return a * f; }
	}

	public struct Quaternion {
	}

	public struct Color {
		public static Color black, blue, yellow;
	}

	public enum TextAnchor { UpperLeft, UpperRight, MiddleLeft, MiddleRight, LowerLeft, LowerRight }

	public static class Mathf {
		public static float Clamp (float value, float min, float max) { return Math.Max (min, Math.Min (max, value)); }

		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
	}

	public static class Random {
		static System.Random random = new System.Random ();

		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }

		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	// Kept in a JSON file, as a phone keeps them between starts; PLAYERPREFS_FILE chooses the file.
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, string> data;

		static Dictionary<string, string> Data {
			get {
				string f = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "playerprefs.json";
				if (f != file) {
					file = f;
					data = File.Exists (f) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (f)) : new Dictionary<string, string> ();
				}
				return data;
			}
		}

		static void Save () { File.WriteAllText (file, JsonSerializer.Serialize (data)); }

		/// <summary>
		/// Every set writes the whole file at once; Unity keeps PlayerPrefs in memory and writes
		/// them to disk on quit or on PlayerPrefs.Save.
		/// </summary>
		public static void SetString (string key, string value) {
			Data [key] = value;
			Save ();
		}

		public static void SetInt (string key, int value) { SetString (key, value.ToString ()); }

		public static string GetString (string key) { return Data.TryGetValue (key, out string value) ? value : ""; }

		public static int GetInt (string key) {
			int.TryParse (GetString (key), out int value);
			return value;
		}

		public static bool HasKey (string key) { return Data.ContainsKey (key); }

		public static void DeleteKey (string key) {
			if (Data.Remove (key))
				Save ();
		}
	}

	public static class JsonUtility {
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Public properties are written too, since System.Text.Json includes them by default;
		/// Unity's JsonUtility writes only serializable fields.
		/// </summary>
		public static string ToJson (object obj) { return JsonSerializer.Serialize (obj, obj.GetType (), options); }

		public static T FromJson<T> (string json) { return JsonSerializer.Deserialize<T> (json, options); }
	}

	public enum ForceMode { Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;

		/// <summary>
		/// Adds the force to the velocity as it is, as if the mass were 1; Unity's Impulse mode
		/// divides the force by the body's mass.
		/// </summary>
		public void AddForce (Vector3 force, ForceMode mode) { velocity = velocity + force; }
	}

	public class Collider2D : Component {
		public float radius = 0.5f;

		internal bool Overlaps (Vector2 center, float r) {
			Vector2 p = transform.position;
			return Math.Sqrt ((p.x - center.x) * (p.x - center.x) + (p.y - center.y) * (p.y - center.y)) <= radius + r;
		}
	}

	public static class Physics2D {
		public static Collider2D[] OverlapCircleAll (Vector2 point, float radius) {
			return Engine.objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Collider2D> ()).Where (c => c && c.Overlaps (point, radius)).ToArray ();
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawSphere (Vector3 center, float radius) { }
	}

	public class Font : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public float volume = 1;
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying turns true and never back, and nothing sounds; in Unity it turns false again
		/// when the clip ends or is stopped.
		/// </summary>
		public void Play () { isPlaying = true; }
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		/// <summary>
		/// Straight lines between keys; Unity's AnimationCurve bends through the keys' tangents, so
		/// values between keys can differ.
		/// </summary>
		public float Evaluate (float time) {
			if (time <= keys [0].time)
				return keys [0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys [i].time)
					return keys [i - 1].value + (keys [i].value - keys [i - 1].value) * (time - keys [i - 1].time) / (keys [i].time - keys [i - 1].time);
			return keys [keys.Length - 1].value;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// A real HTTP GET; the standard http_proxy setting can point it at a server on this machine.
	public class WWW {
		public string text = "";
		public bool isDone;
		public string error;

		public WWW (string url) {
			new HttpClient { Timeout = TimeSpan.FromSeconds (10) }.GetStringAsync (url).ContinueWith (t => {
				if (t.Status == TaskStatus.RanToCompletion)
					text = t.Result;
				else
					error = t.IsFaulted ? t.Exception.InnerException.Message : "Request timed out";
				isDone = true;
			});
		}
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return File.Exists ("/etc/machine-id") ? File.ReadAllText ("/etc/machine-id").Trim () : Environment.MachineName; } }

		public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
	}
}
