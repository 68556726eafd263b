// The host's part for the game's scene: the engine is not rebuilt, so this class builds the scene
// in code (scene files are not written), wires every inspector field, calls the scripts the way
// the engine does and runs the typed commands in place of taps. Sprites are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ScoreType = WheelScoreMapping.WheelScoreData.wheelScoreType;

/// <summary>
/// Everything is built and wired in the constructor. After that, each typed command sends the same
/// messages the engine would send, and Print reads the results back from the public fields and the
/// scene's objects.
/// </summary>
public class Scene {
	public readonly GameData gameData;
	public readonly DataLoader dataLoader;
	public readonly AnswerBoard answerBoard;
	public readonly OccurenceSearcher occurenceSearcher;
	public readonly KeyboardGenerator fullKeyboard;
	public readonly KeyboardGenerator reducedKeyboard;
	public readonly GameWheel wheel;
	public readonly SoundManager soundManager;
	public readonly GameSettings settings;

	// The panels and popups that the screen names while they are shown.
	private readonly List<GameObject> panels = new List<GameObject> ();
	// Every sound, and how often each had played when the screen was last printed.
	private readonly List<AudioSource> sounds = new List<AudioSource> ();
	/// <summary>
	/// Per sound, at the same index as sounds: how many times it had played at the last print.
	/// Print reports the difference since then as that sound's play count.
	/// </summary>
	private int[] playsShown;

	public Scene (string serviceFolder, string dataFolder, bool offline) {
		// Cleared first so that Start and the frame messages reach only this scene's objects and
		// none left from an earlier Scene.
		GameObject.liveObjects.Clear ();
		// The setter creates the folder, and PlayerPrefs keeps its file there. It has to be set
		// before any Start reads or writes prefs.
		Application.persistentDataPath = dataFolder;
		Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		// Reset so that the input loop runs until a script calls Application.Quit again.
		Application.quitRequested = false;
		Camera.main = Add<Camera> ("Main Camera");

		// Screens
		GameObject loadingScreen = Panel ("LoadingScreen");
		GameObject noInternetScreen = Panel ("NoInternetScreen");
		GameObject gameplayScreen = Panel ("GameplayScreen");
		GameObject gameplayBackground = Panel ("GameplayBackground");

		// Answer Board
		answerBoard = Add<AnswerBoard> ("AnswerBoard");
		answerBoard.container = Ui ("AnswerContainer", 600f, 0f);
		answerBoard.emptyCellSprite = Blank ("EmptyCell");
		answerBoard.hiddenCellSprite = Blank ("HiddenCell");
		answerBoard.revealedCellSprite = Blank ("RevealedCell");
		// Print walks the board with these counts. It reads 12 + 14 + 14 + 12 = 52 children of the
		// container, in order, one per cell.
		answerBoard.columnsPerRow = new int[] { 12, 14, 14, 12 };
		answerBoard.letterMargin = 4f;
		answerBoard.blockAlignment = AnswerBoard.alignment.Center;
		// The tile template. Print looks up each tile's LetterLabel child and the tile's own Image
		// sprite, so every tile made from this template needs both.
		RectTransform letter = Ui ("Letter", 0f, 0f);
		letter.gameObject.AddComponent<Image> ().sprite = answerBoard.emptyCellSprite;
		// The label starts disabled, so a tile prints as _ or . until its letter is shown.
		Ui ("LetterLabel", 0f, 0f, letter).gameObject.AddComponent<Text> ().enabled = false;
		Add<ParticleSystem> ("LetterParticleSystem").transform.SetParent (letter);
		answerBoard.answerLetter = letter.gameObject;

		// Sounds
		soundManager = Add<SoundManager> ("SoundManager");
		// Sound registers each source in sounds, so its plays appear on the played line under its
		// name.
		soundManager.sfx = new AudioSource[] { Sound ("Correct"), Sound ("Wrong"), Sound ("Applause") };
		soundManager.bgm = new AudioSource[] { Sound ("MenuMusic"), Sound ("GameplayMusic") };
		// No audio device: the gameplay music gets a stand-in spectrum.
		soundManager.bgm [1].spectrum = Enumerable.Range (0, 64).Select (i => 0.1f / (i + 1)).ToArray ();
		soundManager.minAlpha = 0.2f;
		soundManager.minScale = 0.8f;
		soundManager.minIntensity = 0.5f;
		soundManager.sampleStart = 0;
		soundManager.sampleEnd = 8;
		soundManager.lightSource = Add<Light> ("Light");
		soundManager.rays = Add<Image> ("Rays");

		occurenceSearcher = Add<OccurenceSearcher> ("OccurenceSearcher");
		occurenceSearcher.answerBoard = answerBoard;
		occurenceSearcher.soundManager = soundManager;

		// Keyboards
		RectTransform key = Ui ("Key", 0f, 0f);
		key.gameObject.AddComponent<Image> ();
		key.gameObject.AddComponent<Button> ();
		Ui ("Text", 0f, 0f, key).gameObject.AddComponent<Text> ();
		fullKeyboard = Keyboard ("FullKeyboard", "ABCDEFGHIJKLMNOPQRSTUVWXYZ", KeyboardGenerator.KeyboardType.Full, 9, key.gameObject);
		// The reduced alphabet is the full one without A, E, I, O and U. PressKey finds a key by
		// the letter followed by " Button" among the container's children.
		reducedKeyboard = Keyboard ("ReducedKeyboard", "BCDFGHJKLMNPQRSTVWXYZ", KeyboardGenerator.KeyboardType.Reduced, 7, key.gameObject);

		// Wheel
		wheel = Add<GameWheel> ("Wheel");
		wheel.rb2D = wheel.gameObject.AddComponent<Rigidbody2D> ();
		// Each Simulate step of 0.02 s divides the velocity by 1 + 0.02 × 0.5 = 1.01, so the wheel
		// loses about 1% of its speed per step.
		wheel.rb2D.angularDrag = 0.5f;
		wheel.wheelScoreMapping = wheel.gameObject.AddComponent<WheelScoreMapping> ();
		wheel.wheelScoreMapping.wheelScoreDataSet = new WheelScoreMapping.WheelScoreData[] {
			Sector (ScoreType.Money, 100), Sector (ScoreType.Money, 200), Sector (ScoreType.Bankrupcy, 0), Sector (ScoreType.Money, 300),
			Sector (ScoreType.Rust, 0), Sector (ScoreType.Money, 500), Sector (ScoreType.Joker, 0), Sector (ScoreType.Money, 1000)
		};
		wheel.torqueMin = 5f;
		wheel.torqueMax = 10f;
		wheel.torqueMultiplier = 100f;
		wheel.wheelPointerlTransform = new GameObject ("WheelPointer").transform;
		wheel.wheelPointerAngle = 5f;
		wheel.tickSfx = Sound ("Tick");

		// Settings
		settings = Add<GameSettings> ("Settings");
		settings.gameWheel = wheel;
		settings.soundManager = soundManager;
		// RectangleContainsScreenPoint tests anchoredPosition plus sizeDelta, so this panel covers
		// x 100 to 500 and y 100 to 700. For example, tap 300 400 falls inside it.
		RectTransform settingsPanel = Ui ("SettingsPanel", 400f, 600f);
		settingsPanel.anchoredPosition = new Vector2 (100f, 100f);
		settings.settingsPanel = Hidden (settingsPanel.gameObject);
		settings.soundButton = Add<Image> ("SoundButton");
		settings.SoundOnSprite = Blank ("SoundOn");
		settings.SoundOffSprite = Blank ("SoundOff");
		settings.quitPopup = Panel ("QuitPopup");
		settings.fbPopup = Panel ("FBPopup");
		settings.ratingPopup = Panel ("RatingPopup");
		settings.socialNetworkURL = "https://example.com/social";
		settings.gameRatingURL = "https://example.com/rate";
		settings.playerPrefSoundState = "SoundState";

		// Ads And Tracking
		Admob admob = Add<Admob> ("Admob");
		admob.bannerAdID = "stand-in-banner";
		admob.interstitialAdID = "stand-in-interstitial";
		admob.bannerAdPosition = GoogleMobileAds.Api.AdPosition.Bottom;
		UnityAdsManager unityAds = Add<UnityAdsManager> ("UnityAds");
		// The tracking service calls back by this object's name.
		AppsFlyerTracking appsFlyerTracking = Add<AppsFlyerTracking> ("StartUp");
		appsFlyerTracking.devKey = "stand-in-dev-key";
		appsFlyerTracking.androidPackageName = "com.example.wheel";

		// Data Loader
		dataLoader = Add<DataLoader> ("DataLoader");
		// WWW reads a file URL from disk through its LocalPath. A missing file becomes the
		// request's error, with an empty text.
		dataLoader.getVersionURL = new Uri (Path.GetFullPath (Path.Combine (serviceFolder, "version.json"))).AbsoluteUri;
		dataLoader.getDataURL = new Uri (Path.GetFullPath (Path.Combine (serviceFolder, "questions.json"))).AbsoluteUri;
		dataLoader.keyName = "key";
		dataLoader.keyValue = "stand-in";
		dataLoader.noInternetScreen = noInternetScreen;
		dataLoader.loadingScreen = loadingScreen;
		dataLoader.gameplayScreen = gameplayScreen;
		dataLoader.gameplayBackground = gameplayBackground;
		dataLoader.disableList = new GameObject[] { loadingScreen };
		dataLoader.enableList = new GameObject[] { gameplayScreen, gameplayBackground };
		dataLoader.fileName = "questions";
		dataLoader.playerPrefMajorVersionString = "DataVersionMajor";
		dataLoader.playerPrefMinorVersionString = "DataVersionMinor";

		// Game Manager
		gameData = Add<GameData> ("GameData");
		gameData.dataLoader = dataLoader;
		gameData.answerBoard = answerBoard;
		gameData.occurenceSearcher = occurenceSearcher;
		gameData.gameWheel = wheel;
		gameData.soundManager = soundManager;
		gameData.fullKeyboard = fullKeyboard;
		gameData.reducedKeyboard = reducedKeyboard;
		gameData.admob = admob;
		gameData.appsFlyerTracking = appsFlyerTracking;
		gameData.updatePrompt = Panel ("UpdatePrompt");
		gameData.guessButton = Panel ("GuessButton");
		gameData.gameWonPopup = Panel ("GameWonPopup");
		gameData.gameOverPopup = Panel ("GameOverPopup");
		gameData.questionLabel = Add<Text> ("QuestionLabel");
		gameData.scoreLabel = Add<Text> ("ScoreLabel");
		gameData.bufferLabel = Add<Text> ("BufferLabel");
		gameData.turnsPerQuestion = 3;
		// These back-references are set here because GameData is made after the other components.
		// All of them are in place before any Start runs.
		dataLoader.gameData = gameData;
		occurenceSearcher.gameData = gameData;
		wheel.gameData = gameData;
		unityAds.gameData = gameData;

		// Every Sound call comes before this line, so playsShown and sounds have the same length.
		playsShown = new int[sounds.Count];
		// Start runs in the order the objects were made; GameData's comes last and begins loading.
		foreach (GameObject go in GameObject.liveObjects.ToArray ())
			go.SendMessage ("Start");
	}

	/// <summary>
	/// Runs one typed command: spin, key X, call Object.Method [true|false], tap X Y or frame.
	/// Then prints what the screen shows.
	/// </summary>
	public void Run (string command) {
		// An empty line has no words and falls to the help text. A command missing its arguments
		// throws, and the exception reaches the caller.
		string[] words = command.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length > 0 ? words [0] : string.Empty) {
		case "spin":
			wheel.gameObject.SendMessage ("OnMouseDown");
			// Physics steps until the wheel has stopped and one more FixedUpdate has run.
			while (true) {
				SendToActive ("FixedUpdate");
				if (wheel.rb2D.angularVelocity == 0f)
					break;
				Physics2D.Simulate (0.02f);
			}
			break;
		case "key":
			PressKey (words [1].ToUpperInvariant ());
			break;
		case "call":
			// Text without a dot has no target [1] and throws. Find only returns active objects,
			// so a hidden panel cannot be found this way.
			string[] target = words [1].Split ('.');
			GameObject go = GameObject.Find (target [0]);
			if (go == null)
				Console.WriteLine ("No object " + target [0] + " is shown");
			else if (target [1] == "SetActive")
				go.SetActive (bool.Parse (words [2]));
			else
				go.SendMessage (target [1], words.Length > 2 ? bool.Parse (words [2]) : null);
			break;
		case "tap":
			// A press at that screen point for one frame.
			Input.mousePosition = new Vector3 (float.Parse (words [1], CultureInfo.InvariantCulture), float.Parse (words [2], CultureInfo.InvariantCulture), 0f);
			Input.mouseButtonDown = true;
			SendToActive ("Update");
			// Cleared after a single Update pass, so the next frame does not see the press again.
			Input.mouseButtonDown = false;
			break;
		case "frame":
			SendToActive ("Update");
			break;
		default:
			Console.WriteLine ("Commands: spin, key X, call Object.Method [true|false], tap X Y, frame");
			break;
		}
		Print ();
	}

	/// <summary>
	/// The question, the board (a revealed letter, _ for a hidden tile, . for an empty cell), the
	/// labels and sound, the panels shown and the sounds played since the last print.
	/// </summary>
	public void Print () {
		Console.WriteLine ("question: " + gameData.questionLabel.text);
		Transform tiles = answerBoard.container.transform;
		int index = 0;
		foreach (int columns in answerBoard.columnsPerRow) {
			string row = string.Empty;
			for (int i = 0; i < columns; i++, index++) {
				Transform tile = tiles.GetChild (index);
				Text label = tile.Find ("LetterLabel").GetComponent<Text> ();
				// The hidden sprite is compared by reference, so a tile must hold the very sprite
				// object set on the board. A row with one hidden tile and one shown A prints as
				// _A.
				row += label.enabled ? label.text : tile.GetComponent<Image> ().sprite == answerBoard.hiddenCellSprite ? "_" : ".";
			}
			Console.WriteLine ("  " + row);
		}
		// {6:0} rounds the angle to whole degrees. eulerAngles keeps z in [0, 360).
		Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "score {0} | buffer {1} | wheel {6:0} deg | sound {2} | rays alpha {3:0.00} scale {4:0.00} | light {5:0.00}",
			gameData.scoreLabel.text, gameData.bufferLabel.text, settings.soundButton.sprite.name,
			soundManager.rays.color.a, soundManager.rays.transform.localScale.x, soundManager.lightSource.intensity, wheel.transform.eulerAngles.z));
		// Only objects made through Panel or Hidden are listed. activeInHierarchy also leaves out
		// a panel whose parent is hidden.
		Console.WriteLine ("shown: " + string.Join (" ", panels.Where (p => p.activeInHierarchy).Select (p => p.name)));

		List<string> played = new List<string> ();
		for (int i = 0; i < sounds.Count; i++) {
			// For example, a source at 3 plays that had 1 at the last print shows as Correct x2,
			// and then its baseline becomes 3.
			int plays = sounds [i].plays - playsShown [i];
			if (plays > 0)
				played.Add (sounds [i].name + (plays > 1 ? " x" + plays : string.Empty));
			playsShown [i] = sounds [i].plays;
		}
		if (played.Count > 0)
			Console.WriteLine ("played: " + string.Join (", ", played));
	}

	/// <summary>
	/// Clicks the key as a tap would: only an active, interactable key of the keyboard shown.
	/// </summary>
	private void PressKey (string letter) {
		// If the full keyboard is hidden, the reduced one is chosen even when it is hidden too.
		// Its key then fails the active test, and the message is printed.
		KeyboardGenerator keyboard = fullKeyboard.gameObject.activeInHierarchy ? fullKeyboard : reducedKeyboard;
		Transform key = keyboard.container.Find (letter + " Button");
		if (key != null && key.gameObject.activeInHierarchy && key.GetComponent<Button> ().interactable)
			key.GetComponent<Button> ().onClick.Invoke ();
		else
			Console.WriteLine ("No key " + letter + " to press");
	}

	private static void SendToActive (string methodName) {
		// Activity is checked as each object is reached, so an object hidden by an earlier
		// object's message in the same pass is skipped.
		foreach (GameObject go in GameObject.liveObjects.ToArray ()) {
			if (go.activeInHierarchy)
				go.SendMessage (methodName);
		}
	}

	private KeyboardGenerator Keyboard (string name, string alphabet, KeyboardGenerator.KeyboardType type, int keysPerRow, GameObject singleKey) {
		RectTransform panel = Ui (name, 600f, 300f);
		// Hidden at the start and added to panels, so the shown line names the keyboard while it
		// is on screen.
		Hidden (panel.gameObject);
		KeyboardGenerator keyboard = panel.gameObject.AddComponent<KeyboardGenerator> ();
		keyboard.keyboardType = type;
		keyboard.container = panel;
		keyboard.singleKey = singleKey;
		keyboard.alphabet = alphabet.ToCharArray ();
		keyboard.occurenceSearcher = occurenceSearcher;
		keyboard.keyMargin = 4f;
		keyboard.keysPerRow = keysPerRow;
		return keyboard;
	}

	private static WheelScoreMapping.WheelScoreData Sector (ScoreType type, int value) {
		return new WheelScoreMapping.WheelScoreData { scoreType = type, scoreValue = value };
	}

	private static T Add<T> (string name) where T : Component, new() {
		// The GameObject constructor adds the object to liveObjects, so each object made here gets
		// Start and the frame messages.
		return new GameObject (name).AddComponent<T> ();
	}

	private static RectTransform Ui (string name, float width, float height, Transform parent = null) {
		RectTransform rect = Add<RectTransform> (name);
		rect.sizeDelta = new Vector2 (width, height);
		if (parent != null)
			rect.SetParent (parent);
		return rect;
	}

	private static Sprite Blank (string name) {
		// The sprite's name is what Print shows in the sound field, for example SoundOn or
		// SoundOff.
		return new Sprite { name = name };
	}

	private AudioSource Sound (string name) {
		AudioSource source = Add<AudioSource> (name);
		// Adding the source to sounds is what lets Print report its plays, so every sound has to
		// be made through this method.
		sounds.Add (source);
		return source;
	}

	/// <summary>A panel or popup, inactive until the game shows it.</summary>
	private GameObject Panel (string name) {
		return Hidden (new GameObject (name));
	}

	private GameObject Hidden (GameObject panel) {
		// SetActive(false) sets only activeSelf. Adding the object to panels is what makes Print
		// list it by name once the game shows it.
		panel.SetActive (false);
		panels.Add (panel);
		return panel;
	}
}
