/*
 * These tests drive the game by building a Scene over a temporary data folder and a folder of
 * service responses, then feeding it typed commands. They check the results through printed
 * console text, active objects, label texts, files and PlayerPrefs. Each Start builds a new Scene
 * over the same data folder, so a later Start sees the cache the earlier one wrote; that is how a
 * test stages a first run and a later run. Console output goes into one writer per test instance,
 * and Run returns only the part its commands added.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a feature, each through the scene as the start builds it and with its typed
/// commands, then the rules that the features rest on. The stand-in question service's first
/// answers are PARIS and BIG BEN; from an unturned wheel a torque of 8 stops on Money 300, then on
/// Money 1000.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// This path is resolved from the test assembly's base directory, so it only works while the
	/// build output sits four folders below the parent of the service folder.
	/// </summary>
	private static readonly string service = Path.Combine (AppContext.BaseDirectory, "../../../../stubs/service");
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own empty cache folder,
	/// which Dispose deletes along with any service folders written under it.
	/// </summary>
	private readonly string dataFolder = Directory.CreateTempSubdirectory ().FullName;
	private readonly StringWriter output = new StringWriter ();
	private Scene scene;

	public GameTests () {
		// SetOut replaces the console for the whole process, which is one more reason the tests
		// must not run in parallel.
		Console.SetOut (output);
	}

	public void Dispose () {
		Directory.Delete (dataFolder, true);
	}

	private void Start (bool offline = false, string serviceFolder = null) {
		// The scene is replaced each time, so earlier references to its parts must not be reused
		// after a later Start.
		scene = new Scene (serviceFolder ?? service, dataFolder, offline);
		// Fixing both torque bounds to the same value makes every spin land at the same place,
		// giving the stops named in the class summary.
		scene.wheel.torqueMin = scene.wheel.torqueMax = 8f;
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	private string Run (params string[] commands) {
		// If the writer already holds 120 characters and the commands print 40 more, Substring
		// (120) returns only those 40.
		int from = output.GetStringBuilder ().Length;
		foreach (string command in commands)
			scene.Run (command);
		return output.ToString ().Substring (from);
	}

	private static bool Shown (string name) {
		// In Unity, GameObject.Find skips inactive objects, so "shown" here means found active by
		// name.
		return GameObject.Find (name) != null;
	}

	/// <summary>Wins the first question, with 300 in the buffer from R on the reduced keyboard.</summary>
	private string WinFirstQuestion () {
		return Run ("spin", "key R", "call GameData.ShowFullKeyboard", "key P", "key A", "key I", "key S");
	}

	/// <summary>A copy of the service with a higher version, whose first question is new, or with an empty answer to the questions request.</summary>
	private string NewerService (bool answersQuestions = true) {
		// CreateDirectory returns the existing folder if it is already there, so a second call in
		// the same test rewrites the same two files.
		string folder = Directory.CreateDirectory (Path.Combine (dataFolder, "newer")).FullName;
		File.WriteAllText (Path.Combine (folder, "version.json"), "{\"data\":{\"version_details\":[{\"version_major\":2,\"version_minor\":0.1}]}}");
		// With an empty questions file, the version request succeeds but the questions request
		// gives nothing usable.
		File.WriteAllText (Path.Combine (folder, "questions.json"), answersQuestions ? "{\"data\":{\"qna\":[{\"question\":\"The capital city of Italy\",\"answer\":\"ROME\"}]}}" : string.Empty);
		return folder;
	}

	/// <summary>A service whose requests all fail.</summary>
	private string DownService () {
		// The folder holds no response files, so both the version request and the questions
		// request fail.
		return Directory.CreateDirectory (Path.Combine (dataFolder, "down")).FullName;
	}

	#region Features
	[Fact]
	public void FirstRunOnline_FetchesCachesAndAsks () {
		// A failed version or questions request caches nothing and shows the no-internet screen.
		foreach (string failing in new[] { DownService (), NewerService (false) }) {
			Start (serviceFolder: failing);
			Assert.True (Shown ("NoInternetScreen"));
			Assert.False (Shown ("LoadingScreen"));
			Assert.False (File.Exists (Path.Combine (dataFolder, "questions.json")));
			Assert.False (PlayerPrefs.HasKey ("DataVersionMajor"));
		}

		Start ();
		Assert.True (File.Exists (Path.Combine (dataFolder, "questions.json")));
		Assert.Equal (1, PlayerPrefs.GetInt ("DataVersionMajor"));
		Assert.Equal (0.1f, PlayerPrefs.GetFloat ("DataVersionMinor"));
		Assert.False (Shown ("LoadingScreen"));
		Assert.True (Shown ("GameplayScreen"));
		// PARIS gives five hidden cells and seven unused ones, filling the first row of twelve.
		Assert.Contains ("question: The capital city of France\n  _____.......\n", Run ("frame"));
	}

	[Fact]
	public void LaterRunOnline_LoadsTheCacheOrOffersTheUpdate () {
		Start ();
		// The second Start finds the cached version equal to the service's and loads the cached
		// questions.
		Start ();
		Assert.Contains ("Latest Version", output.ToString ());
		Assert.Equal ("The capital city of France", scene.gameData.questionLabel.text);

		// A failed version request, or a failed download on Update, loads the cache and keeps its version.
		Start (serviceFolder: DownService ());
		Assert.Equal ("The capital city of France", scene.gameData.questionLabel.text);
		// Major version 2 is newer than the cached 1, so an update is offered, but the download
		// then fails and the cache stays.
		Start (serviceFolder: NewerService (false));
		Run ("call DataLoader.GetDataFromWebService");
		Assert.Equal ("The capital city of France", scene.gameData.questionLabel.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("DataVersionMajor"));

		Start (serviceFolder: NewerService ());
		Assert.True (Shown ("UpdatePrompt"));
		// No question is loaded while the prompt waits for an answer.
		Assert.Equal (string.Empty, scene.gameData.questionLabel.text);

		// Calling the web-service method does what pressing Update does.
		Run ("call DataLoader.GetDataFromWebService");
		Assert.False (Shown ("UpdatePrompt"));
		Assert.Equal ("The capital city of Italy", scene.gameData.questionLabel.text);
		Assert.Contains ("ROME", File.ReadAllText (Path.Combine (dataFolder, "questions.json")));
		Assert.Equal (2, PlayerPrefs.GetInt ("DataVersionMajor"));
	}

	[Fact]
	public void Offline_LoadsTheCacheOrShowsNoInternet () {
		Start (offline: true);
		Assert.True (Shown ("NoInternetScreen"));
		Assert.False (Shown ("GameplayScreen"));

		Start ();
		// The cache written by the online run is enough for the offline run to start gameplay.
		Start (offline: true);
		Assert.False (Shown ("NoInternetScreen"));
		Assert.Equal ("The capital city of France", scene.gameData.questionLabel.text);
	}

	[Fact]
	public void AnswerBoard_HidesRevealsAndClears () {
		Start ();
		// R is the third letter of PARIS, so its tile is child 2.
		Assert.Contains ("  __R__.......\n", Run ("spin", "key R"));
		Transform tile = scene.answerBoard.container.transform.GetChild (2);
		Assert.True (tile.Find ("LetterParticleSystem").GetComponent<ParticleSystem> ().isPlaying);
		Assert.Equal (scene.answerBoard.revealedCellSprite, tile.GetComponent<Image> ().sprite);

		// BIG BEN shows as three hidden cells, a space drawn as a dot, three more hidden cells,
		// then five unused cells.
		Assert.Contains ("  ___.___.....\n", Run ("call GameData.AskNextQuestion"));
	}

	[Fact]
	public void Keyboards_AreLaidOutWiredAndEnabledAgain () {
		Start ();
		Assert.Equal (26, scene.fullKeyboard.container.childCount);
		Assert.Equal (21, scene.reducedKeyboard.container.childCount);
		// The tenth full key and the eighth reduced key start the second row.
		Vector2 j = scene.fullKeyboard.container.Find ("J Button").GetComponent<RectTransform> ().anchoredPosition;
		Assert.Equal (4f, j.x, 2);
		// J is the tenth letter, so it opens row two. Keys are 560/9 ≈ 62.22 tall, so the row sits
		// at -4 - 66.22 ≈ -70.22.
		Assert.Equal (-4f - (560f / 9f + 4f), j.y, 2);
		Vector2 k = scene.reducedKeyboard.container.Find ("K Button").GetComponent<RectTransform> ().anchoredPosition;
		// With 568/7 ≈ 81.14 per key, the eighth reduced key starts row two at ≈ -89.14.
		Assert.Equal (-4f - (568f / 7f + 4f), k.y, 2);

		Assert.Contains ("  P____.......\n", Run ("call GameData.ShowFullKeyboard", "key P"));
		Button p = scene.fullKeyboard.container.Find ("P Button").GetComponent<Button> ();
		// A pressed key stays disabled until the next question enables it again.
		Assert.False (p.interactable);
		Run ("call GameData.AskNextQuestion");
		Assert.True (p.interactable);
	}

	[Fact]
	public void Spin_TicksAndScoresTheStop_ALockedWheelStays () {
		Start ();
		string printed = Run ("spin");
		Assert.Contains ("Tick x", printed);
		Assert.NotEqual (0f, scene.wheel.wheelPointerlTransform.eulerAngles.z);
		Assert.True (Shown ("ReducedKeyboard"));
		Assert.False (Shown ("GuessButton"));
		Assert.Equal (300, scene.occurenceSearcher.tempMoney);

		// After a stop, the wheel stays locked until the reduced guess is made, so this second
		// spin neither ticks nor turns.
		float angle = scene.wheel.transform.eulerAngles.z;
		Assert.DoesNotContain ("Tick", Run ("spin"));
		Assert.Equal (angle, scene.wheel.transform.eulerAngles.z);
	}

	[Fact]
	public void ReducedGuess_FillsTheBufferAndEndsTheTurn () {
		Start ();
		string printed = Run ("spin", "key R");
		// The found money goes into the buffer; the score does not change until the answer is won.
		Assert.Contains ("score 0 | buffer 300 |", printed);
		Assert.Contains ("played: Correct", printed);
		Assert.False (Shown ("ReducedKeyboard"));
		Assert.True (Shown ("GuessButton"));
		Assert.False (scene.wheel.GetLockState ());

		// The first guess unlocked the wheel, so this spin runs and stops on Money 1000. T is not
		// in PARIS.
		Assert.Contains ("played: Wrong", Run ("spin", "key T"));
	}

	[Fact]
	public void FullKeyboard_WinsOrLosesTheRound () {
		Start ();
		string printed = WinFirstQuestion ();
		// Winning moves the buffer of 300 into the score and empties the buffer.
		Assert.Contains ("score 300 | buffer 0 |", printed);
		Assert.Contains ("Applause", printed);
		Assert.Contains ("trackRichEvent Game_Won LevelStatus=Won", printed);
		Assert.True (Shown ("GameWonPopup"));
		Assert.False (Shown ("FullKeyboard"));

		Run ("call GameData.AskNextQuestion");
		Assert.Equal ("The famous clock tower in London", scene.gameData.questionLabel.text);
		Assert.False (Shown ("GameWonPopup"));

		// A wrong letter loses the buffer and sets the same answer up again.
		Assert.Contains ("  B__.B__.....\n", Run ("spin", "key B"));
		// Z is not in BIG BEN: the board is hidden again, the buffer is lost and the score of 300
		// stays.
		printed = Run ("call GameData.ShowFullKeyboard", "key Z");
		Assert.Contains ("  ___.___.....\n", printed);
		Assert.Contains ("score 300 | buffer 0 |", printed);
		Assert.True (Shown ("GameOverPopup"));
		Assert.True (Shown ("GuessButton"));
		Assert.Equal ("The famous clock tower in London", scene.gameData.questionLabel.text);
	}

	[Fact]
	public void SettingsPanel_ShowsHidesAndClosesOnAPressOutside () {
		Start ();
		Run ("call Settings.ShowSettingsPanel");
		Assert.True (Shown ("SettingsPanel"));
		Run ("call Settings.HideSettingsPanel");
		Assert.False (Shown ("SettingsPanel"));
		// A tap at 200,200 leaves the panel open; one at 10,10 closes it.
		Run ("call Settings.ToggleSettingsPanel", "tap 200 200");
		Assert.True (Shown ("SettingsPanel"));
		Run ("tap 10 10");
		Assert.False (Shown ("SettingsPanel"));
		Run ("call Settings.ToggleSettingsPanel", "call Settings.ToggleSettingsPanel");
		Assert.False (Shown ("SettingsPanel"));
	}

	[Fact]
	public void Sound_IsMutedAndRememberedOnTheNextRun () {
		Start ();
		// Muting sets every effect and music source to zero.
		Assert.Contains ("sound SoundOff", Run ("call Settings.ToggleSound"));
		Assert.All (scene.soundManager.sfx, s => Assert.Equal (0f, s.volume));
		Assert.All (scene.soundManager.bgm, s => Assert.Equal (0f, s.volume));

		Start ();
		// The new scene reads the saved sound setting back, so both the button sprite and the
		// music volume start muted.
		Assert.Equal ("SoundOff", scene.settings.soundButton.sprite.name);
		Assert.Equal (0f, scene.soundManager.bgm [1].volume);
		Run ("call Settings.ToggleSound");
		Assert.All (scene.soundManager.sfx, s => Assert.Equal (1f, s.volume));
	}

	[Fact]
	public void Popups_LockTheWheelRestoreItAndOpenLinks () {
		Start ();
		Run ("call Settings.ShowQuitPopup");
		Assert.True (scene.wheel.GetLockState ());
		Run ("call Settings.HideQuitPopup");
		Assert.False (scene.wheel.GetLockState ());

		// A wheel locked before the popup stays locked after it.
		Run ("call GameData.ShowFullKeyboard", "call Settings.ShowFBPopup", "call Settings.HideFBPopup");
		Assert.True (scene.wheel.GetLockState ());

		Assert.Contains ("OpenURL https://example.com/social", Run ("call Settings.SocialLinkAction"));
		Run ("call Settings.ShowRatingPopup");
		Assert.True (Shown ("RatingPopup"));
		Assert.Contains ("OpenURL https://example.com/rate", Run ("call Settings.RateGame"));
		Run ("call Settings.QuitGame");
		// Quitting only raises this flag.
		Assert.True (Application.quitRequested);
	}

	[Fact]
	public void Music_MenuThenGameplay_TheVisualizerFollowsTheSpectrum () {
		Start (offline: true);
		// Without a cache the offline start stays on the no-internet screen, so the menu track is
		// the one playing.
		Assert.True (scene.soundManager.bgm [0].isPlaying);
		Assert.Contains ("rays alpha 1.00 scale 1.00 | light 1.00", Run ("frame"));

		Start ();
		Assert.False (scene.soundManager.bgm [0].isPlaying);
		Assert.True (scene.soundManager.bgm [1].isPlaying);
		// The visualiser's values follow the spectrum of the gameplay track, and muting changes
		// them again in the next line.
		Assert.Contains ("rays alpha 0.47 scale 0.87 | light 0.67", Run ("frame"));
		Assert.Contains ("rays alpha 0.20 scale 0.80 | light 0.50", Run ("call Settings.ToggleSound", "frame"));
	}

	[Fact]
	public void Admob_BannerAndInterstitial () {
		Start ();
		string log = output.ToString ();
		// During start the banner is hidden before it is shown.
		Assert.True (log.IndexOf ("Banner hidden") < log.IndexOf ("Banner shown"));
		Assert.Contains ("InterstitialAdOpen event received.", WinFirstQuestion ());
		// Only the first printed line is checked, so later output does not affect the assert.
		Assert.EndsWith ("Banner hidden", Run ("call Admob.HideBanner").Split ('\n') [0]);
	}

	[Fact]
	public void UnityAds_ShowsTheAdAndLogsTheRewardedResult () {
		Start ();
		Assert.Contains ("Advertisement shown", Run ("call UnityAds.ShowAd"));
		Assert.Contains ("The ad was successfully shown.", Run ("call UnityAds.ShowRewardedAd"));
	}

	[Fact]
	public void AppsFlyer_TracksTheStartAndClassesTheInstall () {
		Start ();
		Assert.Contains ("AppsFlyer.trackAppLaunch", output.ToString ());
		Assert.Contains ("trackRichEvent AppsFlyerStatus AppsFlyerStatus=Started", output.ToString ());
		Assert.Contains ("\nOrganic Install", output.ToString ());

		string organic = AppsFlyer.conversionData;
		AppsFlyer.conversionData = "{\"af_status\":\"Non-organic\"}";
		try {
			Start ();
		} finally {
			AppsFlyer.conversionData = organic;
		}
		Assert.Contains ("Non-Organic Install", output.ToString ());
	}
	#endregion

	#region Rules
	[Fact]
	public void AnswerBoard_KeepsWordsWholeAndCentresTheRows () {
		Start ();
		Transform tiles = scene.answerBoard.container.transform;
		// Tiles are 540 / 14 wide; the row of 12 is centred in 600.
		Assert.Equal (4f + (600f - (12f * 540f / 14f + 52f)) / 2f, tiles.GetChild (0).GetComponent<RectTransform> ().anchoredPosition.x, 2);
		Assert.Equal (4f, tiles.GetChild (12).GetComponent<RectTransform> ().anchoredPosition.x, 2);
		// Tile 12 opens the second row at the left margin and one tile plus 8 lower, ≈ -46.57.
		Assert.Equal (-8f - 540f / 14f, tiles.GetChild (12).GetComponent<RectTransform> ().anchoredPosition.y, 2);
		// Four rows of ≈ 42.57 each, plus 4, make the board ≈ 174.29 tall.
		Assert.Equal (4f * (540f / 14f + 4f) + 4f, scene.answerBoard.container.sizeDelta.y, 2);

		scene.answerBoard.columnsPerRow = new int[] { 5, 5 };
		// In rows of five, AB and its space take three cells. CDEF does not fit in the two left,
		// so those cells are padded and CDEF starts the next row.
		Assert.Equal ("AB   CDEF", scene.answerBoard.SetAnswer ("AB CDEF"));
		// A word that ends a row takes no space into the next.
		Assert.Equal ("AB CDEF", scene.answerBoard.SetAnswer ("AB CD EF"));
	}

	[Fact]
	public void ReducedGuess_CountsEachFoundLetterOnce () {
		Start ();
		Run ("call GameData.AskNextQuestion");
		Assert.Contains ("buffer 600 |", Run ("spin", "key B"));
		string printed = Run ("spin", "key B");
		Assert.Contains ("No key B to press", printed);
		Assert.Contains ("buffer 600 |", printed);
		// The second B press is refused, so the buffer stays at 600 (300 for each of the two Bs)
		// and B counts as one distinct match.
		Assert.Equal (1, scene.occurenceSearcher.distinctMatch);
	}

	[Fact]
	public void WheelStops_EachSectorType_TheLastTurnOpensTheFullKeyboard () {
		Start ();
		WinFirstQuestion ();
		Run ("call GameData.AskNextQuestion");
		WheelScoreMapping.WheelScoreData[] sectors = scene.wheel.wheelScoreMapping.wheelScoreDataSet;

		// Setting the buffer directly shows whether each stop keeps it or clears it.
		scene.occurenceSearcher.bufferMoney = 500;
		scene.gameData.UpdateValues (sectors [6]);
		// This stop keeps both the score and the buffer and offers a guess.
		Assert.Equal ("300/500", scene.gameData.scoreLabel.text + "/" + scene.gameData.bufferLabel.text);
		Assert.True (Shown ("GuessButton"));

		scene.gameData.UpdateValues (sectors [4]);
		Assert.Equal ("300/0", scene.gameData.scoreLabel.text + "/" + scene.gameData.bufferLabel.text);

		scene.occurenceSearcher.bufferMoney = 500;
		// This last update clears both values, opens the full keyboard and locks the wheel.
		scene.gameData.UpdateValues (sectors [2]);
		Assert.Equal ("0/0", scene.gameData.scoreLabel.text + "/" + scene.gameData.bufferLabel.text);
		Assert.True (Shown ("FullKeyboard"));
		Assert.True (scene.wheel.GetLockState ());
	}

	[Fact]
	public void Wheel_ScoresOnceOnTheSectorOfTheStoppedAngle () {
		Start ();
		scene.gameData.turnsPerQuestion = 2;
		// A torque of 9 stops somewhere other than 8 does; with two turns per question, one turn
		// still remains after this spin.
		scene.wheel.torqueMin = scene.wheel.torqueMax = 9f;
		Run ("call GameData.AskNextQuestion", "spin");
		// The sectors are 45 degrees wide, so a stop at 100 degrees maps to index 2.
		WheelScoreMapping.WheelScoreData sector = scene.wheel.wheelScoreMapping.wheelScoreDataSet [(int)(scene.wheel.transform.eulerAngles.z / 45f)];
		Assert.Equal (sector.scoreValue, scene.occurenceSearcher.tempMoney);
		Assert.True (scene.gameData.IsTurnsRemaining ());
	}

	[Fact]
	public void UpdatePrompt_LaterKeepsTheCachedData () {
		Start ();
		Start (serviceFolder: NewerService ());
		// Loading the local data does what pressing Later does: the cached questions and version
		// stay.
		Run ("call DataLoader.LoadLocalData");
		Assert.False (Shown ("UpdatePrompt"));
		Assert.Equal ("The capital city of France", scene.gameData.questionLabel.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("DataVersionMajor"));
	}
	#endregion
}
