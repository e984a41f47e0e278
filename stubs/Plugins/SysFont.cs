/*
 * Stand-in for the SysFont plug-in (text drawn with the phone's fonts): SysFontText holds its text;
 * SysFont measures a text's width from its length and font size.
 */
using UnityEngine;

public class SysFontText : MonoBehaviour
{
	public string Text = "";
}

public static class SysFont
{
	/// <summary>An estimate: each character is half the font size wide, bold a tenth wider.</summary>
	public static float GetBoundsWidth(string text, string fontName, int fontSize, bool isBold, bool isItalic)
	{
		return (text ?? "").Length * fontSize * 0.5f * (isBold ? 1.1f : 1f);
	}
}
