/*
 * Every intervarl seconds while enableBanner is on, if Unity Ads has an ad ready and no animation
 * is running, it slides notifyButton along x with notifyCurve to draw attention. ShowRewardedAds
 * plays the rewarded zone. Its callback only raises adPlayed, and the next Update turns that into
 * AdPlayed, which grants 1000 coins through GameManager and plays this object's sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;

public class AdManager : MonoBehaviour {
	public bool enableBanner=true;
	private float timer;
	public float intervarl;
	public AnimationCurve notifyCurve;
	public float notifyTime;
	public float factor;
	public GameManager gameManager;
	public bool isShowing;
	public RectTransform notifyButton;
	public bool adPlayed;
	// Use this for initialization
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (enableBanner) {
			timer += Time.deltaTime;
			if (timer > intervarl) {
				timer = 0;
				CheckForAds ();
			}
		}
		if (adPlayed) {
			adPlayed=false;
			AdPlayed();
		}
	}

	public void AdsStart(){
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID",false);
		} else {
		}
	}
	
	public void CheckForAds(){
		if (Advertisement.isReady(null)) {
			if(!isShowing)
			StartCoroutine("NofifyForAds");
		}
	}
	
	public void DoNotShowAds(){
		enableBanner = false;
	}
	public void DoShowAds(){
		enableBanner = true;
	}
	
	/// <summary>
	/// The x position is offset from its start by factor times the curve at t/notifyTime, so with
	/// notifyTime 2 and t 1 it uses Evaluate(0.5). If the banner is turned off, t jumps to the end
	/// and the loop finishes on its next step.
	/// </summary>
	public IEnumerator NofifyForAds(){
		isShowing = true;
		float t = 0;
		Vector2 vec = notifyButton.anchoredPosition;
		float pose = vec.x;
		while (t<notifyTime) {
			if(!enableBanner)
			{
				t=notifyTime;
			}
			t+=Time.deltaTime;
			vec.x = pose + factor * notifyCurve.Evaluate(t/notifyTime);
			notifyButton.anchoredPosition = vec;
			yield return null;
		}
		isShowing = false;
	}

	public void ShowRewardedAds(){
		Advertisement.Show ("rewardedVideoZone", new ShowOptions{pause = false,resultCallback = result => {

			if (result == ShowResult.Finished) {
				adPlayed=true;
				Debug.Log("Ad Played");
			}
		}

		});
	}

	public void AdPlayed(){
		if (GameObject.Find ("MainMenu")) {
			GameObject.Find ("MainMenu").SendMessage ("OnEnable");
		}
		enableBanner=false;
		adPlayed=false;
		gameManager.GetUseCoin (1000);
		GetComponent<AudioSource> ().Play ();
	}
}
