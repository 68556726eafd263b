/*
 * Lays out a grid of square letter cells in a container panel, taking each row's length from
 * columnsPerRow. It then places an answer phrase into the grid so that no word is split across
 * rows. SetEmptyLayout must run first: it fits the widest row to the panel width to get one cell
 * size, works out a horizontal offset for each row from the alignment, then creates every cell and
 * sets the container's height. SetAnswer hides each letter in its cell and revealBlock later shows
 * one. ClearAnswerBoard empties every cell, and ResetAnswerBoard hides revealed letters again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AnswerBoard : MonoBehaviour {
	public enum alignment {
		Left,
		Center,
		Right
	};

	[Header("Container Panel For Letters")]
	public RectTransform container;		// Container panel for the QNA board

	[Header("Letter Sprites")]
	public Sprite emptyCellSprite;
	public Sprite hiddenCellSprite;
	public Sprite revealedCellSprite;

	[Header("Answer Board Layout")]
	public int[] columnsPerRow;			// Maximum number of columns for each row

	[Header("Answer Letter Prefab")]
	public GameObject answerLetter;  	// One unit of Answer Board Letter Prefab

	[Header("Margin And Padding")]
	public float letterMargin;			// Space between two button (Left, Right, Top and Bottom)
	public Vector2 boardPadding;		// Space from Container (X for Horizontal and Y for Vertical)

	[Header("Alignment")]
	public alignment blockAlignment;

	private GameObject[] letters;
	private int totalCount;
	private int max;
	private int rowCount;
	private float panelWidth;
	private float buttonSize;
	private float[] rowOffsets;


	public void SetEmptyLayout()
	{
		max = columnsPerRow.Max();
		rowCount = columnsPerRow.Length;

		totalCount = 0;	// counts the total number of letters in lvl
		for(int i = 0; i < rowCount; i++) {
			totalCount += columnsPerRow[i];
		}
			
		letters = new GameObject[totalCount];
			
		panelWidth = container.rect.width;
		// The widest row's cells plus max + 1 margins fill the panel exactly. Example: width 400,
		// margin 10 and max 8 give (400 - 90) / 8 = 38.75.
		buttonSize = ((panelWidth - ((max + 1) * letterMargin)) / max);	// equal for both x and y
			
		rowOffsets = new float[rowCount];

		switch (blockAlignment) {
		case alignment.Left:
			for (int i = 0; i < rowCount; i++) {
				rowOffsets [i] = 0;
			}
			break;
		case alignment.Center:
			for (int i = 0; i < rowCount; i++) {
				for (int j = 0; j < rowCount; j++) {
					// Each row is shifted by half its unused width. With the numbers above, a
					// 5-cell row is 253.75 wide, so its offset is 73.125.
					rowOffsets [j] = ((panelWidth - getRowWidth (j)) / 2);
				}
			}
			break;
		case alignment.Right:
			for (int i = 0; i < rowCount; i++) {
				rowOffsets [i] = (panelWidth - getRowWidth (i));
			}
			break;
		}
		ArrangeBlocks ();
	}

	private float getRowWidth(int rowNumber) {
		int columnCount = columnsPerRow [rowNumber];
		return ((columnCount * buttonSize) + ((columnCount + 1) * letterMargin));
	}

	private void ArrangeBlocks() {
		int i, j;
		// Starting at -1 lets the pre-increment give 0 to the first cell. Cells are numbered row
		// by row, and that number is the index SetAnswer and revealBlock use.
		int loc = -1;
		float x = letterMargin;
		float y = -letterMargin;

		for (i = 0; i < rowCount; i++) {
			x = (letterMargin + rowOffsets [i]);
			for (j = 0; j < columnsPerRow [i]; j++) {
				letters [++loc] = Instantiate (answerLetter);

				RectTransform buttonTransform = letters [loc].GetComponent<RectTransform> ();

				letters [loc].name = "Answer Block [" + loc + "]";
				letters [loc].transform.SetParent (container.gameObject.transform);
				letters [loc].transform.localScale = Vector3.one;

				buttonTransform.sizeDelta = Vector2.one * buttonSize;	// Set 'width' and 'height' of button = buttonSize
				buttonTransform.anchoredPosition = new Vector2 (x, y);

				x += (buttonSize + letterMargin);
			}
			y -= (buttonSize + letterMargin);
		}

		// y ends at minus the total height: rows times (cell size + margin), plus one margin.
		float containerHeight = -y;
		container.sizeDelta = new Vector2 (container.sizeDelta.x, containerHeight);
	}

	public string SetAnswer(string answer) {
		string displayAnswer = string.Empty;

		string[] words = answer.Split (" "[0]);

		int wordCount = words.Length;
		int w;
		int row = 0;
		int current = 0;

		for (w = 0; w < wordCount; w++) {
			// Example with rows {5, 5} and "AB CDEF": AB fits, current becomes 3 and a space
			// follows. CDEF needs 4 cells but only 2 remain, so 2 spaces pad the row and CDEF
			// starts row 1, giving "AB   CDEF" with letters at cells 0, 1 and 5 to 8.
			int remaining = columnsPerRow [row] - current;

			if (words [w].Length > remaining) {
				displayAnswer += Spaces (remaining);
				row++;
				current = 0;
			}
			// The +1 reserves the separating space, which is left out where the word ends the row.
			current += words [w].Length + 1;

			displayAnswer += words [w];
			// A word that exactly fills its row makes current exceed the row length, so no space
			// is added. The next word's remaining count then goes negative, which forces it onto a
			// new row with no padding.
			if ((w < (wordCount - 1)) && (current <= columnsPerRow [row])) {
				displayAnswer += " ";
			}
		}

		int displayAnswerLength = displayAnswer.Length;
		for (w = 0; w < displayAnswerLength; w++) {
			char currentletter = displayAnswer [w];
			// Each character's position in the returned string is its cell index. Cells under
			// spaces are left untouched.
			if (currentletter != ' ') {
				setHiddenBlock (w, currentletter);
			}
		}
		return displayAnswer;
	}

	private string Spaces(int count) {
		string line = string.Empty;

		for (int i = 0; i < count; i++) {
			line += " ";
		}
		return line;
	}

	public void setHiddenBlock(int blockIndex, char letter) {
		Image image = letters [blockIndex].GetComponent<Image> ();

		image.sprite = hiddenCellSprite;

		Text text = letters [blockIndex].transform.Find ("LetterLabel").GetComponent<Text>();
		text.text = letter.ToString();
		// The letter is stored in the label but kept disabled, so it stays invisible until
		// DelayedReveal turns it on.
		text.enabled = false;
	}

    public void revealBlock(int blockIndex) {
        ParticleSystem particle = letters[blockIndex].transform.Find("LetterParticleSystem").GetComponent<ParticleSystem>();
        particle.Play();

        // The particle effect starts at once, and the letter appears half a second later in
        // DelayedReveal.
        StartCoroutine(DelayedReveal(blockIndex));
	}

	public void ClearAnswerBoard() {
		foreach (GameObject go in letters) {
			Image image = go.GetComponent<Image> ();

			image.sprite = emptyCellSprite;

			Text text = go.transform.Find ("LetterLabel").GetComponent<Text>();
			text.text = string.Empty;
			text.enabled = false;
		}
	}

	public void ResetAnswerBoard() {
		foreach (GameObject go in letters) {
			Image image = go.GetComponent<Image> ();
            // A cell counts as revealed only by its sprite. Its letter stays in the label, so it
            // can be revealed again.
            if (image.sprite == revealedCellSprite)
            {
                image.sprite = hiddenCellSprite;
                Text text = go.transform.Find("LetterLabel").GetComponent<Text>();
                text.enabled = false;
            }
		}
	}

    private IEnumerator DelayedReveal(int blockIndex) {
        yield return new WaitForSeconds(0.5f);

        Image image = letters[blockIndex].GetComponent<Image>();

        image.sprite = revealedCellSprite;
        Text text = letters[blockIndex].transform.Find("LetterLabel").GetComponent<Text>();
        text.color = Color.black; 
        text.enabled = true;
    }
}
