using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Game settings.
/// This class is responsible for processing Settings Panel
/// and Quit Popup related functions.
/// </summary>
public class GameSettings : MonoBehaviour 
{
	[Header("Game Wheel")]
	public GameWheel gameWheel;

	[Header("Sound Manager")]
	public SoundManager soundManager;

	[Header("Settings Panel")]
	public GameObject settingsPanel;

	[Header("Sound Settings")]
	public Image soundButton;
	public Sprite SoundOffSprite;
	public Sprite SoundOnSprite;
	public bool soundsEnabled;

	[Header("Quit Popup")]
	public GameObject quitPopup;

	[Header("FB Popup")]
	public GameObject fbPopup;

	[Header("Rating Pupup")]
	public GameObject ratingPopup;

	[Header("URL List")]
    public string socialNetworkURL;
	public string gameRatingURL;

	[Header("Player Prefs")]
	public string playerPrefSoundState;

    void Start()
    {
		// If sound state is through and stored
		// load it into memory
		soundsEnabled = true;

		// Without a stored key the sound starts on, and EnableSound then writes 1 so the key
		// exists on later runs. Any stored value other than 0 counts as on.
		if(PlayerPrefs.HasKey(playerPrefSoundState))
		{
			if(PlayerPrefs.GetInt(playerPrefSoundState) == 0)
				DisableSound();
			else
				EnableSound();
		}
		else
			EnableSound();
    }

    /// <summary>
    /// Show settings panel.
    /// </summary>
    public void ShowSettingsPanel()
    {
		// Show Settings Panel
        settingsPanel.SetActive(true);
    }

	/// <summary>
	/// Hide settings panel.
	/// </summary>
	public void HideSettingsPanel()
	{
		// Hide Settings Panel
		settingsPanel.SetActive(false);
	}

    /// <summary>
    /// Shows/Hides settings panel.
    /// </summary>
	public void ToggleSettingsPanel()
	{
		// If panel is shown, hide it.
		// Otherwise, show it.
		if(settingsPanel.activeInHierarchy)
			settingsPanel.SetActive(false);
		else
			settingsPanel.SetActive(true);
	}

	/// <summary>
	/// Toggle sound between on/off states.
	/// </summary>
	public void ToggleSound()
	{
		// The flag is the only source of truth for the toggle, so it must stay in step with the
		// sprite and volumes set below.
		if(soundsEnabled)
			DisableSound();
		else
			EnableSound();
	}

	/// <summary>
	/// Set state of sound as on
	/// </summary>
	public void EnableSound()
	{
		// The flag, button sprite, mixer volumes and stored value are all updated together so they
		// cannot disagree after a toggle.
		soundsEnabled = true;
		soundButton.sprite = SoundOnSprite;
		soundManager.EnableAllSounds();

		//Save sound state in PlayerPref
		PlayerPrefs.SetInt(playerPrefSoundState, 1);
	}

    /// <summary>
    /// Set state of sound as off
    /// </summary>
	public void DisableSound()
    {
		soundsEnabled = false;
		soundButton.sprite = SoundOffSprite;
		soundManager.DisableAllSounds();

		//Save sound state in PlayerPref
		PlayerPrefs.SetInt(playerPrefSoundState, 0);
    }

	/// <summary>
	/// Shows the quit popup.
	/// </summary>
	public void ShowQuitPopup()
	{
		quitPopup.SetActive(true);
		// The lock state from before the popup is saved so that closing the popup restores it
		// instead of unlocking a wheel that was already spinning.
		gameWheel.SetTemporaryLock();
	}

	/// <summary>
	/// Hides the quit popup.
	/// </summary>
	public void HideQuitPopup()
	{
		quitPopup.SetActive(false);
		// This restores only the state saved by the most recent SetTemporaryLock. Opening two
		// popups in a row overwrites that saved state with true, so after both close the wheel
		// stays locked.
		gameWheel.ReleaseTemporaryLock();
	}

	/// <summary>
	/// Shows the FB popup.
	/// </summary>
	public void ShowFBPopup()
	{
		fbPopup.SetActive(true);
		gameWheel.SetTemporaryLock();
	}

	/// <summary>
	/// Hides the FB popup.
	/// </summary>
	public void HideFBPopup()
	{
		fbPopup.SetActive(false);
		gameWheel.ReleaseTemporaryLock();
	}

	/// <summary>
	/// Quit Game
	/// </summary>
	public void QuitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Social Network Redirection Panel
	/// </summary>
    public void SocialLinkAction()
    {
		Application.OpenURL(socialNetworkURL);
    }
		
	void Update()
	{
		// activeSelf is tested rather than activeInHierarchy, so this check still runs when a
		// parent of the panel is hidden.
		if(settingsPanel.activeSelf)
			TryToCloseSettingsPanel();
	}

	private void TryToCloseSettingsPanel()
	{
		// A screen point is tested against the panel rect using Camera.main. If the canvas renders
		// through a different camera, the hit test will not match.
		bool isOutsidePanel = !RectTransformUtility.RectangleContainsScreenPoint(settingsPanel.GetComponent<RectTransform>(), Input.mousePosition, Camera.main);

		// Only a press that starts outside the panel closes it. Presses inside are left for the
		// panel's own controls.
		if (isOutsidePanel && Input.GetMouseButtonDown(0))
			HideSettingsPanel();
	}

	public void ShowRatingPopup()
	{
		ratingPopup.SetActive(true);
	}

	public void HideRatingPopup()
	{
		ratingPopup.SetActive(false);
	}

	public void RateGame()
	{
		Application.OpenURL(gameRatingURL);
	}
}
