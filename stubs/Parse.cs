// Stand-in for the Parse SDK (the game's server), which no served package provides: saved objects are kept
// in the JSON file named by PARSE_FILE (default "parse.json"), read again whenever that variable changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse {
	public class ParseObject {
		static readonly List<ParseObject> store = new List<ParseObject>();
		static string path;
		internal readonly string cls;
		internal DateTime createdAt;
		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className) { cls = className; }

		public object this[string key] {
			get { object v; return Has(key, out v) ? v : null; }
			set { data[key] = value; }
		}

		internal bool Has(string key, out object v) {
			v = createdAt;
			return key == "createdAt" || data.TryGetValue(key, out v);
		}

		/// <summary>
		/// Stamps createdAt at every call and appends the object again, where the Parse server sets
		/// createdAt once and updates an object already saved; the whole store is then rewritten.
		/// </summary>
		public Task SaveAsync() {
			createdAt = DateTime.UtcNow;
			Store().Add(this);
			File.WriteAllText(path, JsonSerializer.Serialize(store.Select(o => new Dictionary<string, object> {
				{ "className", o.cls }, { "createdAt", o.createdAt.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") }, { "data", o.data } })));
			return Task.CompletedTask;
		}

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal static List<ParseObject> Store() {
			string p = Environment.GetEnvironmentVariable("PARSE_FILE");
			if (string.IsNullOrEmpty(p)) p = "parse.json";
			if (p == path) return store;
			path = p;
			store.Clear();
			string json = File.Exists(p) ? File.ReadAllText(p).Trim() : "";
			if (json != "") foreach (JsonElement e in JsonDocument.Parse(json).RootElement.EnumerateArray()) {
				ParseObject o = new ParseObject(e.GetProperty("className").GetString());
				o.createdAt = e.GetProperty("createdAt").GetDateTimeOffset().UtcDateTime;
				foreach (JsonProperty f in e.GetProperty("data").EnumerateObject()) {
					JsonElement v = f.Value;
					int i; long l;
					o.data[f.Name] = v.ValueKind != JsonValueKind.Number ? v.GetString()
						: v.TryGetInt32(out i) ? i : v.TryGetInt64(out l) ? (object)l : v.GetDouble();
				}
				store.Add(o);
			}
			return store;
		}
	}

	public class ParseQuery<T> where T : ParseObject {
		readonly string cls;
		readonly List<string> order = new List<string>();
		readonly List<KeyValuePair<string, object>> min = new List<KeyValuePair<string, object>>();
		int limit = -1;

		internal ParseQuery(string className) { cls = className; }

		public ParseQuery<T> OrderByDescending(string key) { order.Clear(); order.Add(key); return this; }
		public ParseQuery<T> ThenByDescending(string key) { order.Add(key); return this; }
		public ParseQuery<T> Limit(int n) { limit = n; return this; }
		public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value) {
			min.Add(new KeyValuePair<string, object>(key, value));
			return this;
		}

		/// <summary>
		/// Filters, sorts and limits the in-memory store at once and returns a finished task, where
		/// the SDK sends the query to the server.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync() {
			Comparer<object> c = Comparer<object>.Default;
			IEnumerable<T> res = ParseObject.Store().OfType<T>().Where(o => o.cls == cls
				&& min.All(w => { object v; return o.Has(w.Key, out v) && c.Compare(v, w.Value) >= 0; }));
			IOrderedEnumerable<T> s = null;
			foreach (string k in order) s = s == null ? res.OrderByDescending(o => o[k], c) : s.ThenByDescending(o => o[k], c);
			if (s != null) res = s;
			if (limit >= 0) res = res.Take(limit);
			return Task.FromResult<IEnumerable<T>>(res.ToList());
		}
	}
}
