using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Occurence searcher - Respnsible for searching and revealing letters on key press
/// </summary>
public class OccurenceSearcher : MonoBehaviour 
{
	public GameData gameData;
	public AnswerBoard answerBoard;

	// When a question is laoded, this dictionary stores the indices of each unique letter in the question.
	public Dictionary<char, List<int>> occurences;

    string answerBoardString;
	private int revealIndex;

	public int distinctCount;
	public int distinctMatch;

	private List<char> matchList;

	public int tempMoney;
	public int bufferMoney;

	public SoundManager soundManager;

	/// <summary>
	/// Generates the occurence dictionary.
	/// </summary>
	/// <param name="formattedString">Formatted answer.</param>
	public void generateOccurenceDictionary(string formattedString)
	{
		//Flush values
		distinctCount = 0;
		distinctMatch = 0;
		tempMoney = 0;
		bufferMoney = 0;

		matchList = new List<char>();
	
		answerBoardString = null;
		// A new dictionary replaces any earlier one, so keys from a previous answer never carry
		// over.
		occurences = new Dictionary<char, List<int>>();

		occurences.Clear();

        char[] charArray = formattedString.ToCharArray();
		// Spaces are not counted as letters to find. The indices found below are positions in the
		// full string, spaces included.
		char[] distinctSet = formattedString.Replace(" ", string.Empty).Distinct().ToArray();
		distinctCount = distinctSet.Length;

		for (int i = 0; i < distinctCount; i++)
		{
			occurences.Add(distinctSet[i], new List<int>());

			for (int j = 0; j < charArray.Length; j++)
			{
				if (distinctSet[i] == charArray[j])
					occurences[distinctSet[i]].Add(j);
			}
		}
	}

	/// <summary>
	/// Listener function to a keyboard key.
	/// </summary>
	/// <param name="letterToSearch">Desired letter to reveal.</param>
	/// <returns><c>true</c> if occurences of letter was found and guessed by solver,<c>false</c> otherwise.</returns>
	public bool showOccurences(char letterToSearch, Button pressedKey, KeyboardGenerator.KeyboardType keyboardType)
	{
		bool matchFound = false;

		// If occurence dictionary has been generated
		// and dictionary contains letter
		if (occurences != null && occurences.ContainsKey(letterToSearch))
		{
			// Add it to resolved letters list if not already present
			// This list will be refereneced when frequency based points have to be calculated
			if (!matchList.Contains(letterToSearch))
			{
				matchList.Add(letterToSearch);
				distinctMatch++;
				soundManager.PlayCorrectSound();
			}
				
			matchFound = true;

			// Set the button clicked as non-interactable
			pressedKey.interactable = false;

			// Reveal on answer board
			int revealCount = revealMappedLetters(letterToSearch);

			// If keyboard type is reduced, calculate buffer score 
			// based on the number of letters revealed
			if(keyboardType == KeyboardGenerator.KeyboardType.Reduced)
				gameData.CalculateBufferScore(revealCount);

			// If all letters have been found
            // Set game state to GameWon
			if (distinctMatch == distinctCount)
            {
                gameData.GameWon();
				soundManager.PlayApplauseSound();
            }
		}
		else
		{
			// If letter was not found in the dictionary
			// Move on to next task based on keyboard type
			if (keyboardType == KeyboardGenerator.KeyboardType.Full)
				gameData.GameOver();

		}

		// Final phase of the state machine
		if(keyboardType == KeyboardGenerator.KeyboardType.Reduced)
		{
			gameData.HideReducedKeyboard();

			if(gameData.IsTurnsRemaining())
			{
				gameData.ShowGuessButton();
				gameData.UnlockGameWheel();
			}
			else
				gameData.ShowFullKeyboard();
		}

		// Play Wrong-Guess sound effect
		// Only played if letter not found in Occurrence Dictionary
		if (!matchFound)
			soundManager.PlayWrongSound();

		return matchFound;
	}

	/// <summary>
	/// Reveals letters on board based on the mapping contained in the dictionary.
	/// </summary>
	/// <returns>The total number of letters that were found.</returns>
	/// <param name="key">Desired key to a mapped set of occurences.</param>
	public int revealMappedLetters(char key)
	{
		int i;

		// The key must exist in the dictionary, otherwise this lookup throws.
		int occurrenceCount = occurences[key].Count();

		for (i = 0; i < occurrenceCount; i++)
		{
			revealIndex = occurences[key][i];
			answerBoard.revealBlock(revealIndex);
		}

		return occurrenceCount;
	}

	/// <summary>
	/// Clears the list of resolved letters.
	/// </summary>
	public void ClearMatchList()
	{
		matchList.Clear();
		distinctMatch = 0;
	}
}
