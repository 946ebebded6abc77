// Stand-in for the Google Play Games plugin (sign-in and leaderboards), which no served package provides:
// sign-in succeeds once activated, and leaderboards are kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform { }
}

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public class Builder {
			public PlayGamesClientConfiguration Build() {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames {
	using GooglePlayGames.BasicApi;
	using UnityEngine;

	public class PlayGamesPlatform : UnityEngine.SocialPlatforms.ISocialPlatform {
		static PlayGamesPlatform instance;
		static bool activated, signedIn;
		static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

		PlayGamesPlatform() { }

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		/// <summary>
		/// The configuration is ignored, where the plugin builds its client from it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config) {
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate() {
			activated = true;
			return Instance;
		}

		public void Authenticate(Action<bool> callback) {
			signedIn = activated;
			if (callback != null) callback(signedIn);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			bool ok = signedIn && !string.IsNullOrEmpty(board);
			if (ok) {
				List<long> list;
				if (!boards.TryGetValue(board, out list)) boards[board] = list = new List<long>();
				list.Add(score);
			}
			if (callback != null) callback(ok);
		}

		/// <summary>
		/// Only logs the board's scores, highest first, where the plugin opens its leaderboard
		/// screen.
		/// </summary>
		public void ShowLeaderboardUI(string board) {
			Debug.Log("Leaderboard " + board);
			List<long> list;
			if (board == null || !boards.TryGetValue(board, out list)) return;
			List<long> sorted = new List<long>(list);
			sorted.Sort((a, b) => b.CompareTo(a));
			for (int i = 0; i < sorted.Count; i++) Debug.Log((i + 1) + ". " + sorted[i]);
		}

		internal static void Reset() {
			instance = null;
			activated = signedIn = false;
			boards.Clear();
		}
	}
}
