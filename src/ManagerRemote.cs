/*
 * Forwards UI messages to a manager object that is found by name at Start.
 */
using UnityEngine;

public class ManagerRemote : MonoBehaviour {
	public string managerName;
	
	internal GameObject manager;
	// Use this for initialization
	void Start () {
		manager = GameObject.Find (managerName);
	}
	
	public void Message(string msg){
		manager.SendMessage (msg);
	}

	void Message(string msg, Object data){
		manager.SendMessage (msg, data);
	}
	
	public void ParsedMessage(string input){
		// Splits at the first space: "AddCoins 50" sends AddCoins with 50, since int.Parse accepts
		// the leading space.
		string msg = input.Substring (0, input.IndexOf (" "));
		
		int data = int.Parse (input.Substring (input.IndexOf (" ")));
		
		manager.SendMessage (msg, data);
	}
}
