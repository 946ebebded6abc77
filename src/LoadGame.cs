using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadGame : MonoBehaviour {

	public Slider slider;
	AsyncOperation async1;
	// Use this for initialization
	IEnumerator Start () {
		// Loading of scene index 1 starts only after a one-second delay.
		yield return new WaitForSeconds (1);
		StartCoroutine ("Start2");
		
	}

	IEnumerator Start2() {
		async1 = Application.LoadLevelAsync (1);
		yield return async1;
		Debug.Log ("Loading complete");
	}
	
	// Update is called once per frame
	void Update () {
	// async1 stays null for that first second, so the bar is left untouched.
	if (async1 != null) {
			slider.value = async1.progress;
		}
	}
}
