using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the game from empty prefs and an empty Parse store, as the example does, and fails on
// any script exception or message without a receiver.
public abstract class Play : IDisposable {
	protected StringWriter log = new StringWriter ();

	static Play () {
		// Answers every WWW request on this machine: the internet check gets a text with "Google" in it.
		var server = new TcpListener (IPAddress.Loopback, 0);
		server.Start ();
		new Thread (() => {
			while (true) {
				TcpClient client = server.AcceptTcpClient ();
				new Thread (() => {
					using (client) {
						NetworkStream stream = client.GetStream ();
						string request = new StreamReader (stream).ReadLine ();
						string body = request.Contains ("humans.txt") ? "Google is built by people" : "127.0.0.1";
						byte[] answer = Encoding.ASCII.GetBytes ("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
						stream.Write (answer, 0, answer.Length);
					}
				}) { IsBackground = true }.Start ();
			}
		}) { IsBackground = true }.Start ();
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
	}

	protected Play () {
		string dir = Directory.CreateTempSubdirectory ().FullName;
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", dir + "/prefs.json");
		Environment.SetEnvironmentVariable ("PARSE_FILE", dir + "/parse.json");
		Console.SetOut (log);
		Scenes.Register ();
	}

	public void Dispose () {
		Assert.DoesNotContain ("Exception", log.ToString ());
		Assert.DoesNotContain ("has no receiver", log.ToString ());
	}

	protected static void Launch () {
		Engine.Launch ();
		Engine.Run (1.2f);
	}

	protected static GameObject Find (string name) { return Engine.objects.First (g => g.name == name); }

	protected static T Get<T> (string name) where T : Component { return Find (name).GetComponent<T> (); }

	protected static string Text (string name) { return Get<Text> (name).text; }

	protected static GameManager Manager { get { return Get<GameManager> ("GameManager"); } }

	protected static ScoreManager Score { get { return Get<ScoreManager> ("ScoreManager"); } }

	// The play button, with the tutorial closed where it opens.
	protected static void StartRound () {
		Get<ManagerRemote> ("Remote").Message ("StartGame");
		Score.TutorialFinished ();
	}

	// Frames go on while an answer from another thread (WWW, a Parse query) is awaited.
	protected static void Until (Func<bool> done) {
		for (int i = 0; i < 500 && !done (); i++) {
			Engine.Step ();
			Thread.Sleep (2);
		}
		Assert.True (done ());
	}
}
