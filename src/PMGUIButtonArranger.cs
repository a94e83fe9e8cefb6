/*
 * Lays out equal IMGUI button rects in a grid of buttonsPerRow columns spanning the screen width.
 * Each button is heightRatio of the screen high, and the grid starts yOffset screen heights down.
 * FirstButton restarts the count.
 */
using UnityEngine;

public class PMGUIButtonArranger
{
	private int buttonsPerRow;
	private float heightRatio;
	private float yOffset;
	private int index;

	public PMGUIButtonArranger(int buttonsPerRow = 6, float heightRatio = 0.075f, float yOffset = 0f)
	{
		this.buttonsPerRow = buttonsPerRow;
		this.heightRatio = heightRatio;
		this.yOffset = yOffset;
	}

	public Rect FirstButton()
	{
		index = 0;
		return NextButton();
	}

	public Rect NextButton()
	{
		float width = (float)Screen.width / buttonsPerRow;
		float height = heightRatio * Screen.height;
		int row = index / buttonsPerRow;
		// Example: with 6 per row on a 1200 by 800 screen, index 7 is row 1, column 1, so the rect
		// is at x 200, y 60 and is 200 by 60.
		int column = index % buttonsPerRow;
		index++;
		return new Rect(column * width, yOffset * Screen.height + row * height, width, height);
	}

	public void SkipButton()
	{
		index++;
	}
}
