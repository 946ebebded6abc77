/*
 * Switches the UI between English and Farsi text, restoring the saved choice at Start and saving
 * each change made through the toggle. Each stats entry holds a Text with both strings, and
 * switching rewrites its text, font, size, alignment and vertical position. Dynamics only get
 * their font, size and alignment changed. The switches are relative, adding or subtracting sizes
 * and offsets, so SwitchToFarsi and SwitchToEnglish must alternate, and the farsi flag keeps them
 * in turn.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

/// <summary>
/// Localizable field.
/// </summary>
[Serializable]
public class LocalizableField {
	public Text statText;
	public string statEn;
	public string statFa;

}
/// <summary>
/// Dynamic field.
/// </summary>
[Serializable]
public class DynamicField {
	public string statEn;
	public string statFa; 
}
/// <summary>
/// Localizer.
/// </summary>
public class Localizer : MonoBehaviour {

	public int defaultLang;
	public LocalizableField[] stats;
	public Text[] dynamics;
	public Font farsiFont, engFont;
	public int fontSizeDif;
	public float yDiff;
	public bool farsi;
	public string sampleFarsi;
	public Toggle farsiToggle;
	public Toggle engToggle;
	public DynamicField[] dieString;
	public DynamicField[] highScoreMode;
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// defaultLang is stored only until a choice is saved, so a saved choice is kept.
		if (!PlayerPrefs.HasKey ("Language"))
			PlayerPrefs.SetInt ("Language", defaultLang);
		
		// 0 means English, and any other value means Farsi.
		int l = PlayerPrefs.GetInt ("Language");

		// GameManager is told to re-read its settings only after the language key is sure to
		// exist.
		GameObject.Find ("GameManager").SendMessage ("ReadSettings");
		GameObject.Find ("GameManager").SendMessage ("ProcessName");
		// English leaves the texts as authored, so no switch runs here; only Farsi needs one.
		if (l == 0) {
			farsi = false; 

			farsiToggle.isOn = false;
			engToggle.isOn = true;
		} else {
			farsiToggle.isOn = true;
			engToggle.isOn = false;
			farsi = true;
			SwitchToFarsi ();
		}

		// The listener is added after the toggles are set, so those first assignments do not call
		// SetFarsi.
		farsiToggle.onValueChanged.AddListener (delegate {
			SetFarsi(farsiToggle.isOn);
		});
	}

	void Update() {
		if (Input.GetKeyDown (KeyCode.L)) {
			ToggleLanguage ();
		}

	}
	
	
	void Reset2() {
	}

	/// <summary>
	/// Editors the method.
	/// </summary>
	public void EditorMethod() {

		sampleFarsi = Fa.faConvert (sampleFarsi);
	}

	/// <summary>
	/// Editors the method2.
	/// </summary>
	public void EditorMethod2() {
		SwitchToEnglish ();
	}


	/// <summary>
	/// Takes the toggle's new state. A state equal to farsi is ignored, so the offsets are never
	/// applied twice. On a change it saves 1 or 0 and has GameManager re-read its settings.
	/// </summary>
	public void SetFarsi(bool newState) {
		if (farsi != newState) {
			farsi = newState;

			if (farsi) {
				SwitchToFarsi ();
				PlayerPrefs.SetInt ("Language", 1);
			}
			else {
				SwitchToEnglish ();
				PlayerPrefs.SetInt ("Language", 0);
			}
		
			GameObject.Find ("GameManager").SendMessage ("ReadSettings");
			GameObject.Find ("GameManager").SendMessage ("ProcessName");
		}
	}

	/// <summary>
	/// Toggles the language.
	/// </summary>
	public void ToggleLanguage() {
		// Bound to the L key in Update. Unlike SetFarsi, it neither saves the choice nor updates
		// the toggles or GameManager.
		if (farsi) {
			SwitchToEnglish ();
		} else {
			SwitchToFarsi ();
		}

		farsi = !farsi;
	}

	/// <summary>
	/// Converts the farsi unity.
	/// </summary>
	void ConvertFarsiUnity() {
		for (int i = 0; i < stats.Length; i++) {
			// Converts each stored Farsi string in place with Fa.faConvert.
			stats[i].statFa = Fa.faConvert (stats[i].statFa);		
		}
	}

	/// <summary>
	/// Gets the stat texts.
	/// </summary>
	void GetStatTexts() {

		int len = 0;
		
		int text = 0;

		foreach(GameObject g in FindObjectsOfType(typeof(GameObject))) {
			
			if (g.GetComponent<Text> ()) {
				len++;
			}
		}
		

		// Fills stats in the order FindObjectsOfType returns, taking each Text's current text as
		// its English string. stats needs at least one entry per Text found, or the indexing
		// fails.
		foreach(GameObject g in FindObjectsOfType(typeof(GameObject))) {
			if (g.GetComponent<Text> ()) {
				stats[text].statText = g.GetComponent<Text>();
				stats[text].statEn = stats[text].statText.text;
				text++;
			}
			
		}
	}

	/// <summary>
	/// Switchs to farsi.
	/// </summary>
	public void SwitchToFarsi() {
		for (int i = 0; i < stats.Length; i++) {

			// Only left anchors are mirrored to right, and centred ones stay as they are; for
			// example, MiddleLeft becomes MiddleRight.
			if (stats [i].statText.alignment == TextAnchor.UpperLeft)
				stats [i].statText.alignment = TextAnchor.UpperRight;
			if (stats [i].statText.alignment == TextAnchor.MiddleLeft)
				stats [i].statText.alignment = TextAnchor.MiddleRight;
			if (stats [i].statText.alignment == TextAnchor.LowerLeft)
				stats [i].statText.alignment = TextAnchor.LowerRight;
			
			stats [i].statText.font = farsiFont;
			// For example, size 30 with fontSizeDif 4 becomes 34, and SwitchToEnglish subtracts it
			// back to 30; yDiff is undone the same way.
			stats [i].statText.fontSize += fontSizeDif;
			stats [i].statText.text = stats [i].statFa;
			Vector2 pos = stats [i].statText.GetComponent<RectTransform> ().anchoredPosition;
			pos.y += yDiff;
			stats [i].statText.GetComponent<RectTransform> ().anchoredPosition = pos;
		}
		
		// Dynamic texts keep their content and position; only their alignment, font and size
		// change.
		for (int i = 0; i < dynamics.Length; i++) {

			if (dynamics [i].alignment == TextAnchor.UpperLeft)
				dynamics [i].alignment = TextAnchor.UpperRight;
			if (dynamics [i].alignment == TextAnchor.MiddleLeft)
				dynamics [i].alignment = TextAnchor.MiddleRight;
			if (dynamics [i].alignment == TextAnchor.LowerLeft)
				dynamics [i].alignment = TextAnchor.LowerRight;

			dynamics [i].font = farsiFont;
			dynamics [i].fontSize += fontSizeDif;
			Vector2 pos = dynamics [i].GetComponent<RectTransform> ().anchoredPosition;
			dynamics [i].GetComponent<RectTransform> ().anchoredPosition = pos;
		}
	}

	/// <summary>
	/// Switchs to english.
	/// </summary>
	public void SwitchToEnglish() {
		for (int i = 0; i < stats.Length; i++) {

			// The reverse of SwitchToFarsi's mapping, moving right anchors back to left.
			if (stats [i].statText.alignment == TextAnchor.LowerRight)
				stats [i].statText.alignment = TextAnchor.LowerLeft;
			if (stats [i].statText.alignment == TextAnchor.MiddleRight)
				stats [i].statText.alignment = TextAnchor.MiddleLeft;
			if (stats [i].statText.alignment == TextAnchor.UpperRight)
				stats [i].statText.alignment = TextAnchor.UpperLeft;


			stats [i].statText.font = engFont;
			stats [i].statText.fontSize -= fontSizeDif;
			stats [i].statText.text = stats [i].statEn;

			Vector2 pos = stats [i].statText.GetComponent<RectTransform> ().anchoredPosition;

			pos.y -= yDiff;

			stats [i].statText.GetComponent<RectTransform> ().anchoredPosition = pos;
		}
		for (int i = 0; i < dynamics.Length; i++) {

			if (dynamics [i].alignment == TextAnchor.LowerRight)
				dynamics [i].alignment = TextAnchor.LowerLeft;
			if (dynamics [i].alignment == TextAnchor.MiddleRight)
				dynamics [i].alignment = TextAnchor.MiddleLeft;
			if (dynamics [i].alignment == TextAnchor.UpperRight)
				dynamics [i].alignment = TextAnchor.UpperLeft;

			dynamics [i].font = engFont;
			dynamics [i].fontSize -= fontSizeDif;
			Vector2 pos = dynamics [i].GetComponent<RectTransform> ().anchoredPosition;
			dynamics [i].GetComponent<RectTransform> ().anchoredPosition = pos;

		}
	}



	/// <summary>
	/// Gets the dynamic text.
	/// </summary>
	/// <returns>The dynamic text.</returns>
	/// <param name="field">Field.</param>
	public string GetDynamicText(DynamicField field) {

		// Returns the string for the current language, where farsi is set by Start, SetFarsi or
		// ToggleLanguage.
		if (farsi)
			return field.statFa;
		else
			return field.statEn;

	}


}
