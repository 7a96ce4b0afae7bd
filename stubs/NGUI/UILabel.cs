// Stand-in for NGUI (the interface kit, as this project extended it): a text widget. It keeps its
// text and style; a label that resizes to its text measures it by characters, each as wide as the
// font size and each line as high as the font size plus the line spacing. It draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight
	}

	string mText = "";
	Overflow mOverflow = Overflow.ShrinkContent;
	int mFontSize = 16;
	int mSpacingY;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			FitToText();
		}
	}

	public Font trueTypeFont { get; set; }

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = Mathf.Max(0, value);
			FitToText();
		}
	}

	public Effect effectStyle { get; set; }

	public NGUIText.Alignment alignment { get; set; }

	public int spacingX { get; set; }

	public int spacingY
	{
		get { return mSpacingY; }
		set
		{
			mSpacingY = value;
			FitToText();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			FitToText();
		}
	}

	// The project's extension: a label whose font, effect, spacing and size come from the
	// language's font settings.
	public bool isConfigStyle { get; set; }

	// The project's extension: the key of the label's text in the language table.
	public string DicKey { get; set; }

	// Resizes the label to its text as its overflow method says: both ways, or only the height
	// (wrapping the lines at the label's width).
	void FitToText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
		{
			return;
		}
		int charWidth = Mathf.Max(1, mFontSize + spacingX);
		int lineHeight = Mathf.Max(1, mFontSize + mSpacingY);
		string[] lines = StripColourCodes(mText).Split('\n');
		int widest = 0;
		int lineCount = 0;
		foreach (string line in lines)
		{
			int w = line.Length * charWidth;
			widest = Mathf.Max(widest, w);
			if (mOverflow == Overflow.ResizeHeight)
			{
				lineCount += Mathf.Max(1, Mathf.CeilToInt((float)w / Mathf.Max(1, width)));
			}
			else
			{
				lineCount++;
			}
		}
		if (mOverflow == Overflow.ResizeFreely)
		{
			width = widest;
		}
		height = lineCount * lineHeight;
	}

	// NGUI's inline colour codes ([ff0000], [-]) take no room.
	static string StripColourCodes(string s)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end > i && (end - i == 2 && s[i + 1] == '-' || end - i == 7))
				{
					i = end;
					continue;
				}
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}
}
