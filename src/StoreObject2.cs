/*
 * Saves an object as JSON under a PlayerPrefs key with JsonUtility, and reads it back as T.
 */
using UnityEngine;

public static class StoreObject2 {

	public static void Save (string key, object obj) {
		PlayerPrefs.SetString (key, JsonUtility.ToJson (obj));
	}

	public static T Load<T> (string key) {
		return JsonUtility.FromJson<T> (PlayerPrefs.GetString (key));
	}
}
