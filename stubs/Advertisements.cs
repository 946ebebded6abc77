// Stand-in for the Unity Ads service (UnityEngine.Advertisements), which no served package provides:
// an initialized service is always ready, and every ad "plays" at once and finishes.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }

		public static void Initialize(string gameId, bool testMode) {
			initialized = true;
		}

		public static bool isReady(string zone = null) {
			return initialized;
		}

		public static void Show(string zone, ShowOptions options) {
			Debug.Log("Ad shown: " + zone);
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}

		internal static void Reset() {
			initialized = false;
		}
	}
}
