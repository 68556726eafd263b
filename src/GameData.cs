using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game manager. Asks the questions in turn, scores each stop of the wheel, counts the turns and
/// moves the player between the wheel, the keyboards and the won and lost popups.
/// </summary>
public class GameData : MonoBehaviour {
	[Header("Game Components")]
	public DataLoader dataLoader;
	public AnswerBoard answerBoard;
	public OccurenceSearcher occurenceSearcher;
	public GameWheel gameWheel;
	public SoundManager soundManager;
	public KeyboardGenerator fullKeyboard;
	public KeyboardGenerator reducedKeyboard;

	[Header("Ads And Tracking")]
	public Admob admob;
	public AppsFlyerTracking appsFlyerTracking;

	[Header("Screens")]
	public GameObject guessButton;
	public GameObject updatePrompt;
	public GameObject gameWonPopup;
	public GameObject gameOverPopup;

	[Header("Labels")]
	public Text questionLabel;
	public Text scoreLabel;
	public Text bufferLabel;

	[Header("Turns")]
	public int turnsPerQuestion;

	private List<string[]> qnaList = new List<string[]> ();
	private int questionIndex;
	private int turnsRemaining;
	private int score;

	void Start () {
		answerBoard.SetEmptyLayout ();
		fullKeyboard.GenerateKeyboard ();
		reducedKeyboard.GenerateKeyboard ();
		soundManager.PlayMenuMusic ();
		dataLoader.LoadData ();
	}

	/// <summary>
	/// Keeps the [question, answer] list and starts again at its first entry. Gameplay is on
	/// screen from here on.
	/// </summary>
	public void SetQNAList(List<string[]> qnaList) {
		this.qnaList = qnaList;
		// AskNextQuestion moves on before it asks, so the first question asked is entry 0.
		questionIndex = -1;
		soundManager.PlayGameplayMusic ();
		admob.ShowBanner ();
	}

	/// <summary>
	/// Sets up the next question, going back to the first after the last. An empty list asks
	/// nothing.
	/// </summary>
	public void AskNextQuestion() {
		if (qnaList.Count == 0)
			return;

		questionIndex = (questionIndex + 1) % qnaList.Count;
		string[] qnaPair = qnaList [questionIndex];

		gameWonPopup.SetActive (false);
		gameOverPopup.SetActive (false);
		fullKeyboard.gameObject.SetActive (false);
		reducedKeyboard.gameObject.SetActive (false);

		answerBoard.ClearAnswerBoard ();
		occurenceSearcher.generateOccurenceDictionary (answerBoard.SetAnswer (qnaPair [1]));
		questionLabel.text = qnaPair [0];

		StartTurns ();
	}

	/// <summary>
	/// Scores a stop of the wheel. Every stop uses one turn. A Money stop opens the reduced
	/// keyboard, and OccurenceSearcher ends that turn once a letter is picked.
	/// </summary>
	public void UpdateValues(WheelScoreMapping.WheelScoreData wheelScoreData) {
		turnsRemaining--;

		switch (wheelScoreData.scoreType) {
		case WheelScoreMapping.WheelScoreData.wheelScoreType.Money:
			occurenceSearcher.tempMoney = wheelScoreData.scoreValue;
			reducedKeyboard.gameObject.SetActive (true);
			return;
		case WheelScoreMapping.WheelScoreData.wheelScoreType.Bankrupcy:
			score = 0;
			occurenceSearcher.bufferMoney = 0;
			break;
		case WheelScoreMapping.WheelScoreData.wheelScoreType.Rust:
			occurenceSearcher.bufferMoney = 0;
			break;
		}
		// Joker only loses the turn.
		UpdateLabels ();

		if (IsTurnsRemaining ()) {
			ShowGuessButton ();
			UnlockGameWheel ();
		} else {
			ShowFullKeyboard ();
		}
	}

	/// <summary>
	/// Each revealed letter earns the value of the sector the wheel stopped on.
	/// </summary>
	public void CalculateBufferScore(int revealCount) {
		occurenceSearcher.bufferMoney += revealCount * occurenceSearcher.tempMoney;
		UpdateLabels ();
	}

	public bool IsTurnsRemaining() {
		return turnsRemaining > 0;
	}

	public void ShowGuessButton() {
		guessButton.SetActive (true);
	}

	public void HideGuessButton() {
		guessButton.SetActive (false);
	}

	/// <summary>
	/// The player solves on the full keyboard, with the wheel locked.
	/// </summary>
	public void ShowFullKeyboard() {
		HideGuessButton ();
		gameWheel.LockWheel ();
		fullKeyboard.gameObject.SetActive (true);
	}

	public void HideReducedKeyboard() {
		reducedKeyboard.gameObject.SetActive (false);
	}

	public void UnlockGameWheel() {
		gameWheel.UnlockWheel ();
	}

	public void ShowUpdatePrompt() {
		updatePrompt.SetActive (true);
	}

	public void HideUpdatePrompt() {
		updatePrompt.SetActive (false);
	}

	/// <summary>
	/// Banks this question's buffer money into the score. The popup's Next button asks the next
	/// question.
	/// </summary>
	public void GameWon() {
		score += occurenceSearcher.bufferMoney;
		occurenceSearcher.bufferMoney = 0;
		UpdateLabels ();

		fullKeyboard.gameObject.SetActive (false);
		gameWheel.LockWheel ();
		gameWonPopup.SetActive (true);

		appsFlyerTracking.AppsFlyerGameWon ();
		admob.ShowInterstitial ();
	}

	/// <summary>
	/// The buffer money is lost, and the same answer is set up again for another try.
	/// </summary>
	public void GameOver() {
		occurenceSearcher.bufferMoney = 0;
		UpdateLabels ();

		fullKeyboard.gameObject.SetActive (false);
		gameOverPopup.SetActive (true);

		answerBoard.ResetAnswerBoard ();
		occurenceSearcher.ClearMatchList ();
		StartTurns ();

		admob.ShowInterstitial ();
	}

	private void StartTurns() {
		fullKeyboard.EnableAllKeys ();
		reducedKeyboard.EnableAllKeys ();
		turnsRemaining = turnsPerQuestion;
		UpdateLabels ();
		ShowGuessButton ();
		UnlockGameWheel ();
	}

	private void UpdateLabels() {
		scoreLabel.text = score.ToString ();
		bufferLabel.text = occurenceSearcher.bufferMoney.ToString ();
	}
}
