/*
 * Drives the game from standard input, one command per line: each becomes an engine call or an
 * action on a named object, and show prints the active UI. Scenes must be registered before
 * Engine.Launch, which builds scene 0 from that list at once; the loop ends at end of input or
 * when the game quits.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Plays the Unity player's part: loads scene 0 and turns typed commands into a player's taps and buttons.
public static class Program {
	public static void Main () {
		Scenes.Register ();
		Engine.Launch ();
		string line;
		// Engine.Safe prints any exception, such as a name no object has, and the loop goes on.
		while (!Engine.quit && (line = Console.ReadLine ()) != null)
			Engine.Safe (() => Command (line.Trim ()));
	}

	// Buttons hold their targets directly, so hidden objects are reached too.
	static GameObject Target (string name) {
		return Engine.objects.First (g => g.name == name);
	}

	/// <summary>
	/// "3" gives an int, "2.5" a float, "true" a bool; anything else stays a string.
	/// </summary>
	static object Value (string text) {
		int i;
		float f;
		bool b;
		if (int.TryParse (text, out i))
			return i;
		if (float.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		if (bool.TryParse (text, out b))
			return b;
		return text;
	}

	static void Command (string line) {
		// At most four words, so a send value keeps its spaces: "send Score SetScore a b" passes
		// "a b".
		string[] w = line.Split (' ', 4, StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w [0]) {
		case "":
			break;
		case "open":
		case "close":
			Target (w [1]).SetActive (w [0] == "open");
			break;
		case "send":
			if (w.Length > 3)
				Target (w [1]).SendMessage (w [2], Value (w [3]));
			else
				Target (w [1]).SendMessage (w [2]);
			break;
		case "set":
			GameObject g = Target (w [1]);
			// The value is everything after the name, spaces included.
			string value = line.Split (' ', 3) [2];
			if (g.GetComponent<Text> ())
				g.GetComponent<Text> ().text = value;
			if (g.GetComponent<Toggle> ())
				g.GetComponent<Toggle> ().isOn = bool.Parse (value);
			if (g.GetComponent<Slider> ())
				g.GetComponent<Slider> ().value = float.Parse (value, CultureInfo.InvariantCulture);
			break;
		case "key":
			Engine.Press ((KeyCode)Enum.Parse (typeof(KeyCode), w [1]));
			break;
		case "tap":
			Engine.Tap ();
			break;
		case "wait":
			// Rounds to whole 0.02 s frames: "wait 1" runs 50.
			Engine.Run (float.Parse (w [1], CultureInfo.InvariantCulture));
			break;
		case "show":
			foreach (GameObject o in Engine.objects.Where (o => o.activeInHierarchy))
				Show (o);
			break;
		default:
			Console.WriteLine ("Commands: open/close NAME, send NAME METHOD [VALUE], set NAME VALUE, key NAME, tap, wait SECONDS, show");
			break;
		}
	}

	static void Show (GameObject o) {
		if (o.GetComponent<Text> ())
			Console.WriteLine (o.name + ": " + o.GetComponent<Text> ().text);
		if (o.GetComponent<Toggle> ())
			Console.WriteLine (o.name + ": " + (o.GetComponent<Toggle> ().isOn ? "on" : "off"));
		if (o.GetComponent<Slider> ())
			Console.WriteLine (o.name + ": " + o.GetComponent<Slider> ().value.ToString ("0.00"));
		if (o.GetComponent<Image> ())
			Console.WriteLine (o.name + ": fill " + o.GetComponent<Image> ().fillAmount.ToString ("0.00"));
		if (o.GetComponent<Button> ())
			Console.WriteLine (o.name + ": button at " + ((RectTransform)o.transform).anchoredPosition.x.ToString ("0.0"));
	}
}
