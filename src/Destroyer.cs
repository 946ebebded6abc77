using UnityEngine;
using System.Collections;

public class Destroyer : MonoBehaviour {
	public float sec;
	// Use this for initialization
	void Start () {
			StartCoroutine ("Dest");
		}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Uses scaled time, so the countdown stalls while timeScale is 0.
	/// </summary>
	IEnumerator Dest(){
		yield return new WaitForSeconds(sec);
		Destroy (gameObject);
		}
}
