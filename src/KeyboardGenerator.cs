using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Keyboard generator.
/// Takes in a character set and generates the on screen keyboard keys based on the character set.
/// </summary>
public class KeyboardGenerator : MonoBehaviour 
{
	public enum KeyboardType
	{
		Full,
		Reduced
	}

	[Header("Keyboard Type")]
	public KeyboardType keyboardType;

	[Header("Keyboard Panel")]
	public RectTransform container;

    [Header("Keyboard Key Prefab")]
	public GameObject singleKey;

	[Header("Keyboard Character Set")]
	public char[] alphabet;

	[Header("Occurence Searcher")]
	public OccurenceSearcher occurenceSearcher;

	[Header("Key Layout Options")]
	public float keyMargin;
	public float keysPerRow;

	// Array of key buttons
	private Button[] keys;
	
    /// <summary>
    /// Generates the on screen keyboard by instatntiating keys based on character set supplied in inspector.   
    /// Character set supplied defined full keyboard or reduced keyboard state
    /// </summary>
	public void GenerateKeyboard()
	{
		//Initialize appropriately sized key buttons array
		keys = new Button[alphabet.Length];

		// Initialize x,y starting positions of keys for inner generation clause
		float posX = 0 + keyMargin;
		// Rows grow downward from a top-left anchor, so Y becomes more negative with each row.
		float posY = 0 - keyMargin;

		// Loop variable
		int i = 0;

		// Obtain keyboard panel's width & height information
		float containerWidth, containerHeight, keyWidth;

		containerWidth = container.rect.width;

		// Calculate the width of individual key based on 
		// max number of keys that can be present in a single row
		// and left,right,top,bottom margins factored in.
		keyWidth = (containerWidth - (keysPerRow + 1) * keyMargin)/ keysPerRow;

		// Generate keys
		for (i = 0 ; i < alphabet.Length ; i++) 
		{           
			// A new row starts every keysPerRow keys. The modulo is taken on a float, so
			// keysPerRow should be a whole number.
			if (i > 0 && i % keysPerRow == 0) 
			{
				posY -= (keyWidth + keyMargin);
				posX = keyMargin;
			}

			GameObject keyObject = Instantiate(singleKey);
			keyObject.name = alphabet[i] + " Button";
			// The parent is set before scale and position, and scale is reset afterwards because
			// reparenting can keep a world scale that differs from 1.
			keyObject.transform.SetParent(container.transform);
			keyObject.GetComponent<RectTransform>().sizeDelta = Vector2.one * keyWidth;
			keyObject.transform.localScale = Vector3.one;
			keyObject.transform.Find("Text").GetComponent<Text>().text = alphabet[i] + "";
			keyObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(posX, posY, 0f);
			posX += keyWidth + keyMargin;

			//Store Value and Button Object
			char value = alphabet[i];
			Button buttonObj = keyObject.GetComponent<Button>();

			keys[i] = buttonObj;

			// Register Listener
			keyObject.GetComponent<Button>().onClick.AddListener(() =>
				{ 
					occurenceSearcher.showOccurences(value, buttonObj, keyboardType);
				}
			);
		} 
	}

	/// <summary>
	/// Call this function to enable and set all keys to interactable
	/// </summary>
	public void EnableAllKeys()
	{
		// This fails if it is called before GenerateKeyboard, because keys is still null at that
		// point.
		foreach(Button key in keys)
			key.interactable = true;
	}

}
