using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Value type identified by index, grid size and difficulty; results live in PlayerPrefs under keys
/// built from all three.
/// </summary>
public struct Level {

	/// <summary>
	/// Set from GameApplication.imagesCount in Awake; nextLevel divides by it, so it must be
	/// non-zero first.
	/// </summary>
	public static int levelsCount;

	public readonly int index;
	public readonly int size;
	public readonly Difficulty difficulty;

	public Level(int index, int size, Difficulty difficulty) {
		this.index = index;
		this.size = size;
		this.difficulty = difficulty;
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Level"/> is completed.
	/// </summary>
	/// <value>
	/// <c>true</c> if is completed; otherwise, <c>false</c>.
	/// </value>
	public bool isComplated {
		get {
			return completedTime != null;
		}
	}

	/// <summary>
	/// Returns the time in seconds when this level was completed or null if not completed.
	/// </summary>
	/// <value>
	/// The completed time.
	/// </value>
	public int? completedTime {
		get {
			// Key example: "completed-time-2-4x4-" followed by the difficulty string.
			string key = asKey("completed-time", index, size, difficulty);
			if(PlayerPrefs.HasKey(key)) {
				return PlayerPrefs.GetInt(key);
			}
			return null;
		}
	}
	
	/// <summary>
	/// Gets the completed score.
	/// </summary>
	/// <value>
	/// The completed score.
	/// </value>
	public int? completedScore {
		get {
			string key = asKey("completed-score", index, size, difficulty);
			if(PlayerPrefs.HasKey(key)) {
				return PlayerPrefs.GetInt(key);
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the next level to complete for this size and difficulty.
	/// </summary>
	/// <returns>
	/// A new Level 
	/// </returns>
	public Level nextLevel() {
		int i = index;
		// Walks indices 1..levelsCount cyclically from the one after index and stops at the first
		// uncompleted level. For example with 5 levels and index 4 it checks 5, 1, 2, 3.
		while((i = (i % levelsCount) + 1) != index) {
			// find first level, whichs not complete
			if(!isComplete(i, size, difficulty)) {
				break;
			}
		}

		if(i != index) {
			return new Level(i, size, difficulty);
		}

		// All levels are completed, so it simply moves on to the next index, wrapping after the
		// last.
		i = (i % levelsCount) + 1;
		return new Level(i, size, difficulty);
	}

	/// <summary>
	/// Saves the as completed.
	/// </summary>
	/// <param name='time'>
	/// Time.
	/// </param>
	/// <param name='score'>
	/// Score.
	/// </param>
	public void saveAsCompleted(int time, int score) {
		int? currentScore = completedScore;
		// Score and time are kept separately: highest score and shortest time, possibly from
		// different runs.
		if(currentScore == null || score > currentScore) {
			PlayerPrefs.SetInt(asKey("completed-score", index, size, difficulty), score);
		}
		
		int? currentTime = completedTime;
		if(currentTime == null || time < currentTime) {
			PlayerPrefs.SetInt(asKey("completed-time", index, size, difficulty), time);
		}
	}

	// -------------------------
	// Public static methods
	// -------------------------

	/// <summary>
	/// Determines whether the specified level of size level and difficulty difficulty is complete.
	/// </summary>
	/// <param name='level'>
	/// Level index.
	/// </param>
	/// <param name='size'>
	/// Size.
	/// </param>
	/// <param name='difficulty'>
	/// Difficulty.
	/// </param>
	public static bool isComplete(int level, int size, Difficulty difficulty) {
		return PlayerPrefs.HasKey(asKey("completed-time", level, size, difficulty));
	}

	/// <summary>
	/// Devuelve una lista con los niveles completados para el tamaño y dificultad proporcionados
	/// </summary>
	/// <returns>
	/// The levels.
	/// </returns>
	public static int[] completedLevels(int size, Difficulty difficulty) {
		List<int> completed = new List<int>();
		for(int i = 0; i < levelsCount; ++i) {
			if(isComplete(i + 1, size, difficulty)) {
				completed.Add(i + 1);
			}
		}
		return completed.ToArray();
	}

	public override string ToString ()
	{
		return string.Format ("[Level: index={0}, size={1}, difficulty={2}]", index, size, difficulty);
	}

	private static string asKey(string key, int index, int size, Difficulty difficulty) {
		return key + "-" + index + "-" + size + "x" + size + "-" + Utils.difficultyAsString(difficulty);
	}

}
