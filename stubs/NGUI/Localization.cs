// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	private static string[] mLanguages;
	private static Dictionary<string, string[]> mTable;
	private static string mLanguage;
	private static int mColumn = -1;

	public static string language
	{
		get { return mLanguage; }
		set {
			int column = Load() ? Array.IndexOf(mLanguages, value) : -1;
			if (column < 1) {
				Debug.LogWarning("Localization: language '" + value + "' not found, keeping '" + mLanguage + "'");
				return;
			}
			mLanguage = value;
			mColumn = column;
		}
	}

	public static string Get (string key)
	{
		string[] row;
		if (key != null && mColumn > 0 && mTable.TryGetValue(key, out row) && mColumn < row.Length) return row[mColumn];
		return key;
	}

	private static bool Load ()
	{
		if (mTable != null) return true;
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return false;
		mTable = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		bool header = true;
		foreach (string[] row in Parse(asset.text)) {
			if (header) {
				mLanguages = row;
				header = false;
			} else {
				mTable[row[0]] = row;
			}
		}
		return true;
	}

	// Rows of CSV: fields split on commas, double-quoted fields may hold commas, newlines and "".
	private static List<string[]> Parse (string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; ++i) {
			char c = i < text.Length ? text[i] : '\n';
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
				else quoted = false;
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				fields.Add(field.ToString());
				field.Length = 0;
			} else if (c == '\n') {
				fields.Add(field.ToString());
				field.Length = 0;
				if (fields.Count > 1 || fields[0].Length > 0) rows.Add(fields.ToArray());
				fields.Clear();
			} else if (c != '\r') {
				field.Append(c);
			}
		}
		return rows;
	}
}
