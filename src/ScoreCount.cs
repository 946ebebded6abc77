/*
 * Animates a score label counting up to a given number with a ticking sound, then plays a chime
 * and reveals the coin object, which OnEnable hides again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreCount : MonoBehaviour {

	public AudioClip count;
	public AudioClip ching;
	public GameObject coin;
	public AudioSource aud;
	public Text tx;

	// Use this for initialization
	void Start () {
		aud = GetComponent<AudioSource> ();
		tx = GetComponent<Text> ();
	}

	void OnEnable() {
		coin.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Count(int num) {
		StartCoroutine ("Count2", num);
	}

	public IEnumerator Count2(int num) {
		yield return null;
		aud.clip = count;

		// Advances by 2 every two frames and can stop below an odd total, so the exact number is
		// set afterwards; for example, 5 shows 0, 2, 4, then 5.
		for (int i = 0; i < num; i+=2) {
			tx.text = i.ToString ();
			if(!aud.isPlaying)
			aud.Play ();

			yield return null;

			if(!aud.isPlaying)
			aud.Play ();

			yield return null;

			if(!aud.isPlaying)
			aud.Play ();
		}
		tx.text = num.ToString ();
		aud.clip = ching;
		aud.Play ();
		coin.SetActive (true);
	}
}
