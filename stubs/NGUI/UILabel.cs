// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	private static readonly Regex markup = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-)\]");

	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 20;

	public string text { get { return mText ?? ""; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	public Vector2 printedSize
	{
		get {
			string s = markup.Replace(text, "");
			if (s.Length == 0) return new Vector2(0f, 0f);
			string[] lines = s.Split('\n');
			int longest = 0;
			foreach (string line in lines) {
				if (line.Length > longest) longest = line.Length;
			}
			return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
		}
	}
}
