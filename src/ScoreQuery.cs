/*
 * Fetches the top 50 Parse "PlayData" records in a time window and formats them into two text
 * columns for ScoreManager. The Parse continuation may run off Unity's main thread, so it only
 * builds the strings and sets execute under a lock. Update, on the main thread, sends them as
 * messages and clears the flag.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Parse;

public class ScoreQuery : MonoBehaviour {
	
	private bool execute;
	public string scoreString = string.Empty;
	public string nameString = string.Empty;
	public string LEADERBOARD_ID;

    void Start () {

	}
	
    void Update () {
		lock (this) {
   			if (execute) {
				gameObject.SendMessage("SetScoreTableScore",scoreString);
				gameObject.SendMessage("SetScoreTableName",nameString);
				execute = false;
			}
		}
	}
	
    void Query (int type) {
		// Days back from now: type 1 gives one day, 2 gives seven, 3 gives 365, and any other
		// value also gives one day.
		int time = -1;
		if (type == 1)
			time = -1;
		else if (type == 2)
			time = -7;
		else if (type == 3)
			time = -365;
		ParseQuery<ParseObject> query = ParseObject.GetQuery("PlayData")
		    .OrderByDescending("score").ThenByDescending("name").WhereGreaterThanOrEqualTo("createdAt",DateTime.UtcNow.AddDays(time));
		query = query.Limit(50);

		query.FindAsync().ContinueWith(t => {
			lock (this) {
				if (t.IsFaulted || t.IsCanceled) {
					Debug.Log ("Score query failed: " + t.Exception);
					return;
				}
				scoreString = string.Empty;
				nameString = string.Empty;
				IEnumerable<ParseObject> results = t.Result;
				int i = 1;
	            if (scoreString == string.Empty) {
	            	foreach (var _result in results) {
						// Records with an empty name are skipped and take no rank number.
						if(_result["name"].ToString() != string.Empty){
		                // Removes (trimmed name length minus 2) dashes so the scores line up
		                // against the names; for example, "Sam" has length 3, so one dash is
		                // removed.
		                scoreString = scoreString + "-------------------------   ".Remove(0, Math.Max(0, _result["name"].ToString().PadRight(11).Substring(0, 10).TrimEnd(' ').Length - 2)) + _result["score"] + "\n";
						nameString = nameString + i + " - " + _result["name"].ToString().PadRight(11).Substring(0, 10) + "\n";
						i++;
						}
					}
					// Set even for zero results, which clears the table.
					execute = true;
				}
			}
		});
		
	}
	
}
