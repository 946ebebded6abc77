using UnityEngine;

public static class SecurePlayerPrefs {
	static IEncryption encryption = new DESEncryption ();

	public static void SetString (string key, string value, string password) {
		PlayerPrefs.SetString (key, encryption.Encrypt (value, password));
	}

	/// <summary>
	/// A missing value, or one that does not decrypt with this password, reads as empty.
	/// </summary>
	public static string GetString (string key, string password) {
		string value;
		if (encryption.TryDecrypt (PlayerPrefs.GetString (key), password, out value))
			return value;
		return string.Empty;
	}
}
