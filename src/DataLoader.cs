/*
 * Supplies the question-and-answer list to GameData, either from a JSON file cached in persistent
 * storage or from a web service that is posted a key field and a language field. LoadData picks
 * the path. Online with a cache, it compares the server's version with the one saved in
 * PlayerPrefs and either has GameData show an update prompt or loads the cache. Online without a
 * cache, it fetches the version and then the data. Offline, it loads the cache or shows the
 * no-internet screen. Downloaded data fills the shared list and is written to the cache with its
 * version. Any failed request falls back to the cache, and each path that obtains data ends in
 * LoadingCompleted, which swaps screens and hands the list to GameData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SimpleJSON;
using System.Text;
using System;

public class DataLoader : MonoBehaviour {
    [Header("Reference To Game Manager")]
    public GameData gameData;

	[Header("Web Service Parameters")]
	public string getVersionURL;
	public string getDataURL;
	public string keyName;
	public string keyValue;

	[Header("Screens")]
	public GameObject noInternetScreen;
	public GameObject loadingScreen;
	public GameObject gameplayScreen;
	public GameObject gameplayBackground;

	[Header("After Network Activities")]
	public GameObject[] enableList;
	public GameObject[] disableList;

	[Header("Test Data From Asset")]
	public TextAsset testDataFile;

	[Header("Set The Data Source")]
	public string fileName;

	[Header("Player Prefs")]
	public string playerPrefMajorVersionString;
	public string playerPrefMinorVersionString;

	[Header("Current Data Version")]
	public int currentMajorVersion = 0;
	public float currentMinorVersion = 0.0f;

	[Header("Updated Data Version")]
	public int loadedMajorVersion;
	public float loadedMinorVersion;

	/// <summary>
	/// LoadData returns this list while coroutines are still filling it, and LoadJSON swaps in a
	/// new one. The data therefore reliably reaches GameData only through SetQNAList in
	/// LoadingCompleted.
	/// </summary>
	private List<string[]> questionAnswerSet = null;

	#region Initialization
	// Use this for initialization
	void Start () {
		// Without saved keys the version is 0 and 0.0, so any higher server version counts as an
		// update.
		if (PlayerPrefs.HasKey (playerPrefMajorVersionString)) {
			currentMajorVersion = PlayerPrefs.GetInt (playerPrefMajorVersionString);
		} else {
			currentMajorVersion = 0;
		}

		if (PlayerPrefs.HasKey (playerPrefMinorVersionString)) {
			currentMinorVersion = PlayerPrefs.GetFloat (playerPrefMinorVersionString);
		} else {
			currentMinorVersion = 0f;
		}
	}

	private IEnumerator CheckVersion() {
		WWWForm form = new WWWForm();
		form.AddField (keyName, keyValue);
		form.AddField ("language_id", "2");

		WWW webRequest = new WWW (getVersionURL, form);

		yield return webRequest;

		if (!string.IsNullOrEmpty (webRequest.error) || string.IsNullOrEmpty (webRequest.text)) {
			ServiceNotAvailable ();
			yield break;
		}

		string JSONString = webRequest.text;

		SetDataVersionFromJSON (JSONString);

		bool updateAvailable = false;

        // Example: saved 1 and 0.5 against server 1 and 0.7 leaves the majors equal, and 0.5 < 0.7
        // marks an update.
        if (currentMajorVersion < loadedMajorVersion) {
            updateAvailable = true;
        } else if (currentMinorVersion < loadedMinorVersion) {
            updateAvailable = true;
        }


		if (updateAvailable) {
			Debug.Log ("Update Available");
            // Nothing is loaded on this branch. Loading goes on only when GetDataFromWebService or
            // LoadLocalData is called.
            gameData.ShowUpdatePrompt();
		} else {
			Debug.Log ("Latest Version");
			LoadLocalData ();
		}
	}

	private IEnumerator GetVersionAndData() {
		WWWForm form = new WWWForm();
		form.AddField (keyName, keyValue);
		form.AddField ("language_id", "2");

		WWW webRequest = new WWW (getVersionURL, form);

		yield return webRequest;

		if (!string.IsNullOrEmpty (webRequest.error) || string.IsNullOrEmpty (webRequest.text)) {
			ServiceNotAvailable ();
			yield break;
		}

		string JSONString = webRequest.text;

		SetDataVersionFromJSON (JSONString);

		// The version is parsed before the data, so SaveQuestionBank stores the matching version
		// with the first download.
		StartCoroutine (GetData ());
	}

	/// <summary>
	/// Skips the version request, so SaveQuestionBank stores whatever version the last CheckVersion
	/// parsed.
	/// </summary>
	public void GetDataFromWebService() {
		StartCoroutine (GetData ());
	}

	public void LoadLocalData() {
		gameData.HideUpdatePrompt ();
		LoadJSON ();
	}

	private IEnumerator GetData() {
        gameData.HideUpdatePrompt();

		WWWForm form = new WWWForm();
		form.AddField (keyName, keyValue);
		form.AddField ("language_id", "2");

		WWW webRequest = new WWW (getDataURL, form);

		yield return webRequest;

		// A transport error and an empty body both count as failure and fall back to the cache.
		if (!string.IsNullOrEmpty (webRequest.error) || string.IsNullOrEmpty (webRequest.text)) {
			ServiceNotAvailable ();
			yield break;
		}

		string JSONString = webRequest.text;

		LoadFromJSONString (JSONString);
		// The list is filled before the file is written, and the version is saved only after the
		// write.
		SaveQuestionBank (JSONString);

		LoadingCompleted ();
	}
	#endregion

	#region Public Methods
	public List<string[]> LoadData() {
		questionAnswerSet = new List<string[]> ();

		// Reachability only says that a network route exists. Failed requests are handled later by
		// ServiceNotAvailable.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Debug.Log ("Internet Connection Available");
			loadingScreen.SetActive (true);

			if (LocalDataAvailable ()) {
				StartCoroutine (CheckVersion ());
			} else {
				StartCoroutine (GetVersionAndData ());
			}
		} else {
			Debug.Log ("Internet Connection Not Available");
			if (LocalDataAvailable ()) {
				loadingScreen.SetActive (true);
				LoadLocalData ();
			} else {
				noInternetScreen.SetActive (true);
			}
		}

		return questionAnswerSet;
	}

	public bool LocalDataAvailable() {
		string file = Application.persistentDataPath + "/" + fileName + ".json";

		bool localDataAvailable;

		if (File.Exists (file)) {
			Debug.Log ("Local Data Available");
			localDataAvailable = true;
		} else {
			Debug.Log ("Local Data Not Available");
			localDataAvailable = false;
		}

		return localDataAvailable;
	}

	public void SetDataVersionFromJSON(string JSONString) {
		JSONNode root = JSON.Parse (JSONString);
		// Expects data.version_details to be an array and reads only its first element.
		JSONArray versionArray = root ["data"] ["version_details"].AsArray;

		loadedMajorVersion = versionArray [0] ["version_major"].AsInt;
		loadedMinorVersion = versionArray [0] ["version_minor"].AsFloat;
	}

	public void SaveLatestVersionDetails() {
		PlayerPrefs.SetInt (playerPrefMajorVersionString, loadedMajorVersion);
		PlayerPrefs.SetFloat (playerPrefMinorVersionString, loadedMinorVersion);
	}
	#endregion

	#region Private Methods
	private void LoadCSV() {
		try {
			string line;
			StreamReader stramReader = new StreamReader(Application.persistentDataPath + "/" + fileName + ".csv", Encoding.Default);
			using (stramReader)
			{
				do {
					line = stramReader.ReadLine();
					if (line != null) {
						// Each line becomes one array, split on every comma with no handling of
						// quotes.
						string[] qnaPair = line.Split(',');
						questionAnswerSet.Add(qnaPair);
					}
				} while (line != null);
				stramReader.Close();
			}
		}
		catch(FileNotFoundException e)
		{
			Debug.Log (e.Message);
		}
	}

	private void LoadJSON() {
		questionAnswerSet = new List<string[]> ();

		try {
			StreamReader streamReader = new StreamReader(Application.persistentDataPath + "/" + fileName + ".json", Encoding.UTF8);
			using (streamReader) { 
				// Read the stream to a string.
				string jsonString = streamReader.ReadToEnd();

				JSONNode root = JSON.Parse (jsonString);
				JSONArray qnaArray = root ["data"] ["qna"].AsArray;

				int count = qnaArray.Count;
				for (int i = 0; i < count; i++) {
					// Each qna entry becomes a two-element array, question first and answer
					// second.
					string[] qnaPair = {qnaArray [i] ["question"], qnaArray [i] ["answer"]};
					questionAnswerSet.Add (qnaPair);
				}
			}
		}
		catch(FileNotFoundException e)
		{
			Debug.Log (e.Message);
		}

		// Runs even after a missing file was caught, handing GameData an empty list. Other
		// exceptions propagate and skip this call.
		LoadingCompleted ();
	}

	private void LoadFromJSONString(string JSONString) {
		JSONNode root = JSON.Parse (JSONString);
		JSONArray qnaArray = root ["data"] ["qna"].AsArray;

		int count = qnaArray.Count;
		// Appends to the list made in LoadData instead of replacing it.
		for (int i = 0; i < count; i++) {
			string[] qnaPair = {qnaArray [i] ["question"], qnaArray [i] ["answer"]};
			questionAnswerSet.Add (qnaPair);
		}
	}

	/// <summary>
	/// A request failed or came back empty, so nothing is cached or stored. As with no network,
	/// the cache is loaded if there is one, else only the no-internet screen is shown.
	/// </summary>
	private void ServiceNotAvailable() {
		if (LocalDataAvailable ()) {
			LoadLocalData ();
		} else {
			loadingScreen.SetActive (false);
			noInternetScreen.SetActive (true);
		}
	}

	private void SaveQuestionBank(string JSONString) {
		File.WriteAllText (Application.persistentDataPath + "/" + fileName + ".json", JSONString);
		SaveLatestVersionDetails ();
	}

	public void LoadingCompleted() {
		// Disabling runs before enabling, so an object in both lists ends up active.
		foreach (GameObject obj in disableList) {
			obj.SetActive (false);
		}
		foreach (GameObject obj in enableList) {
			obj.SetActive (true);
		}

        gameData.SetQNAList(questionAnswerSet);
        gameData.AskNextQuestion();
	}
	#endregion
}
