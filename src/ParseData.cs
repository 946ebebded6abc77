/*
 * Loads player profile values from PlayerPrefs and sends each finished game's PlayData to the Play
 * Games leaderboard and, occasionally, to Parse. SendData serializes the record into the first
 * free "PlayData_i" key, then a connectivity check decides whether to upload the stored records.
 * Each Google callback increments responsedRequestNumber and, on success, queues its index in
 * iList. Update waits until responses match requestNumber and then deletes the queued keys, so
 * records whose report failed stay stored for a later attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using GooglePlayGames;
using System;

public class ParseData : MonoBehaviour {

	public string LEADERBOARD_NAME;
	
	internal string playerName;
	internal int playerAge;
	internal string playerGender;
	internal string ipAddress;

	/// <summary>
	/// Reports started and callbacks received in the current upload batch; Update compares the two.
	/// </summary>
	internal int requestNumber;
	internal int responsedRequestNumber;

	/// <summary>
	/// Indices whose score report succeeded, deleted together once the batch completes.
	/// </summary>
	List<int> iList = new List<int>();
	
	private int internalIndex;

	private void Start () {
		GetData();
	}
	
	private void Update () {
		// Example: three stored records set requestNumber to 3, and after three callbacks,
		// successful or not, the batch clears. The requestNumber > 0 check keeps this from firing
		// when nothing was sent.
		if(requestNumber > 0 && responsedRequestNumber == requestNumber) {
			requestNumber = 0;
			responsedRequestNumber = 0;
			ClearKey(iList);
		}
	}

	private void GetData() {
		GetName();

		// Without a saved age, playerAge keeps its default of 0.
		if(PlayerPrefs.HasKey("PlayerAge")) {
			playerAge = PlayerPrefs.GetInt("PlayerAge");
		} else {
		}

		if(PlayerPrefs.HasKey("playerGender")) {
			playerGender = PlayerPrefs.GetString("playerGender");
		} else {
			playerGender = "NA";
		}

		if(PlayerPrefs.HasKey("ipAddress")) {
			ipAddress = PlayerPrefs.GetString("ipAddress");
		} else {
			// The coroutine fills ipAddress later; data saved before it finishes carries the
			// field's value at that moment, null at first.
			StartCoroutine("GetIP");
		}
	}

	IEnumerator GetIP() {
		WWW _ipAddress = new WWW("http://wtfismyip.com/text");
		yield return _ipAddress;
		if(_ipAddress.isDone && string.IsNullOrEmpty(_ipAddress.error)) {
			ipAddress = _ipAddress.text;
			PlayerPrefs.SetString("ipAddress",ipAddress);
		} else {
			// The fallback is not saved, so the next run asks again.
			ipAddress = "Default";
		}
	}

	private void GetName() {
		if (PlayerPrefs.HasKey("PlayerName")) {
			playerName = PlayerPrefs.GetString("PlayerName");
		} else {
			playerName = "NoNameFound";
		}
	}

	void ModifyData(PlayData myPlayData) {
		myPlayData.name = playerName;
		myPlayData.gender = playerGender;
		myPlayData.ipAddress = ipAddress;
	}

	void SendData(PlayData myPlayData){
		int i = 0;
		// Finds the first unused index by linear probing; with PlayData_0 and PlayData_1 present,
		// the record goes to PlayData_2.
		while (PlayerPrefs.HasKey("PlayData_" + i)) {
			i = i + 1;
		}

		// Replaces the record's name, gender and IP with this component's values before it is
		// stored.
		ModifyData(myPlayData);
		StoreObject2.Save("PlayData_" + i, myPlayData);
		// The coroutine assigns cond itself before reading it, so the false passed here has no
		// effect.
		StartCoroutine("CheckInternetConnection",false);
	}

	void SendStoredPackages() {
		// Only indices 0 to 99 are scanned; records stored at higher indices are not sent.
		for (int i = 0; i < 100; i++) {
			if (PlayerPrefs.HasKey ("PlayData_" + i)) {
				string key = "PlayData_" + i;
				PlayData myPlayData = StoreObject2.Load<PlayData> (key);
				SendToGoogle(myPlayData, i);
				int random = UnityEngine.Random.Range(0, 100);
				// Random.Range with int arguments excludes the upper bound, so 5 of 100 values
				// qualify, about a 5% chance.
				if (random < 5) {
					SendToParse(myPlayData, i);
				}
				requestNumber = requestNumber + 1;
			}
		}
	}

	void ClearKey(List<int> myList) {
		foreach (int i in myList)
		{
			PlayerPrefs.DeleteKey("PlayData_" + i);
		}
		// Update passes iList itself, so this empties the list that was just iterated.
		iList.Clear();
	}

	void SendToParse(PlayData playData, int i) {
	ParseObject dataObject = new ParseObject("PlayData");
			dataObject["name"] = playData.name;
			dataObject["gender"] = playData.gender;
			dataObject["deviceName"] = playData.deviceName;
			dataObject["deviceID"] = playData.deviceID;
			dataObject["sessionNumber"] = playData.sessionNumber;
			dataObject["score"] = playData.score;
			dataObject["taps"] = playData.taps;
			dataObject["ipAddress"] = playData.ipAddress;
			// The Parse outcome is not tracked in iList; only the Google result decides whether
			// the key is deleted.
			dataObject.SaveAsync().ContinueWith(task => {
				if (task.IsCanceled)
				{
				} 
				else if (task.IsFaulted)
				{
				}
			});
	}

	void SendToGoogle (PlayData playData, int i) {
		PlayGamesPlatform.Instance.ReportScore (playData.score, LEADERBOARD_NAME, (bool success) => {
			if(success) {
				Debug.Log ("Score submitted");
				responsedRequestNumber = responsedRequestNumber + 1;
				// Only successful reports are queued for deletion.
				iList.Add(i);
			} else {
				Debug.Log ("Did not post");
				responsedRequestNumber = responsedRequestNumber + 1;
			}
		});
	}
	
	IEnumerator CheckInternetConnection(bool cond) {	
		float t = Time.time;
		WWW web = new WWW("http://www.google.com/humans.txt");
		while (!web.isDone) {
			// Allows five seconds of game time; after that the loop ends with the request
			// unfinished.
			if (Time.time > 5 + t) {
				cond = false;
				break;
			}
			yield return 0;
		}
			
		// Counts as online only if the reply is complete and contains "Google".
		if (web.isDone && web.text.Contains("Google")) {
			cond = true;
		}
		else {
			cond = false;
		}

		// Also needs a GameManager on this same GameObject that reports Play Games sign-in.
		if (cond == true && GetComponent<GameManager>().googleOnline) {
			SendStoredPackages();
		}
	}

	void afterwards(Task t)
	{
    if (t.IsCompleted)
    {

		}
	}
}


[System.Serializable]
public class PlayData {

	public string name;
	public string gender;
	public string deviceName;
	public string deviceID;
	public int sessionNumber;
	public int score;
	public int taps;
	public string ipAddress;

	public PlayData(string _name, string _gender, int _sessionNumber, int _score, int _taps, string _ipAddress) {
			name = _name;
			gender = _gender;
			sessionNumber = _sessionNumber;
			score = _score;
			taps = _taps;
			ipAddress = _ipAddress;

			// Device fields are always read from SystemInfo rather than passed in.
			deviceID = SystemInfo.deviceUniqueIdentifier;
			deviceName = SystemInfo.deviceModel;
	}

	public PlayData(){
			name = "Default";
			gender = "male";
			sessionNumber = 0;
			score = 0;
			taps = 0;
			ipAddress = "Default";

			deviceID = SystemInfo.deviceUniqueIdentifier;
			deviceName = SystemInfo.deviceModel;
	}
}
