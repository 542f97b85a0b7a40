/*
 * Checks the game rules directly on the objects that hold them, without going through the menu:
 * stars from time and misses per size and difficulty, the choice of the next level, stored best
 * results, time text, grayscale cloning and the frame-driven animators. Level tests rely on
 * results being saved per index, size and difficulty, and the animator tests step Engine.Frame by
 * fixed amounts while recording every callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The game rules: score, next level, results, time text, grayscale, animators.</summary>
public class RulesTest : GameTest
{
	/// <summary>
	/// Each row gives the limits for one size and difficulty. Meeting both limits gives 3 stars,
	/// going one over either gives 2, and going over both gives 1. Size 5 and an unknown difficulty
	/// expect the fallback of 0 misses and 30 s.
	/// </summary>
	[Theory]
	[InlineData(Difficulty.Easy, 3, 0, 30)]
	[InlineData(Difficulty.Easy, 4, 0, 60)]
	[InlineData(Difficulty.Easy, 6, 1, 120)]
	[InlineData(Difficulty.Medium, 3, 0, 30)]
	[InlineData(Difficulty.Medium, 4, 1, 60)]
	[InlineData(Difficulty.Medium, 6, 2, 120)]
	[InlineData(Difficulty.Hard, 3, 0, 45)]
	[InlineData(Difficulty.Hard, 4, 2, 90)]
	[InlineData(Difficulty.Hard, 6, 6, 150)]
	[InlineData(Difficulty.Hard, 5, 0, 30)]
	[InlineData((Difficulty)7, 6, 0, 30)]
	public void ScoreGivesAStarForFinishingOneForMissesAndOneForTimeWithinTheLimits(Difficulty difficulty, int size, int maxMissed, int maxTime)
	{
		Start();
		GameApplication app = GameApplication.instance;
		app.puzzleSize = size;
		app.puzzleDifficulty = difficulty;
		Assert.Equal(3, app.getGameScore(maxTime, maxMissed));
		Assert.Equal(2, app.getGameScore(maxTime + 1, maxMissed));
		Assert.Equal(2, app.getGameScore(maxTime, maxMissed + 1));
		Assert.Equal(1, app.getGameScore(maxTime + 1, maxMissed + 1));
	}

	[Theory]
	[InlineData(new int[0], 6, 1)]
	[InlineData(new int[] { 3, 4 }, 2, 5)]
	[InlineData(new int[] { 6, 1, 2 }, 5, 3)]
	[InlineData(new int[] { 1, 2, 3, 5, 6 }, 4, 5)]
	[InlineData(new int[] { 1, 2, 3, 4, 5, 6 }, 6, 1)]
	public void NextLevelIsTheFirstUncompletedAfterThisOneWrappingOrJustTheNextWhenAllAreDone(int[] completed, int from, int expected)
	{
		// Results saved for the next index at another size or difficulty make sure the search
		// matches both. From 5 with 6, 1 and 2 done, it wraps past them to 3. With every other
		// level done, as in the row starting from 4, the plain next index is returned, and the
		// level itself does not count.
		Level.levelsCount = 6;
		foreach (int i in completed) new Level(i, 4, Difficulty.Medium).saveAsCompleted(50, 2);
		// Results of another size or difficulty do not count.
		new Level(from % 6 + 1, 3, Difficulty.Medium).saveAsCompleted(50, 2);
		new Level(from % 6 + 1, 4, Difficulty.Hard).saveAsCompleted(50, 2);
		Level next = new Level(from, 4, Difficulty.Medium).nextLevel();
		Assert.Equal(expected, next.index);
		Assert.Equal(4, next.size);
		Assert.Equal(Difficulty.Medium, next.difficulty);
	}

	[Fact]
	public void SaveAsCompletedKeepsTheBestScoreAndTheBestTimeApart()
	{
		Level level = new Level(2, 6, Difficulty.Hard);
		Assert.False(level.isComplated);
		// Best time is the lowest, 80, and best score the highest, 3, even though they come from
		// different saves.
		level.saveAsCompleted(100, 2);
		level.saveAsCompleted(80, 1);
		level.saveAsCompleted(90, 3);
		level.saveAsCompleted(120, 2);
		Assert.True(level.isComplated);
		Assert.Equal(80, level.completedTime);
		Assert.Equal(3, level.completedScore);
		// A result counts only for its own index, size and difficulty together.
		Assert.False(new Level(2, 4, Difficulty.Hard).isComplated);
		Assert.False(new Level(2, 6, Difficulty.Medium).isComplated);
		Assert.False(new Level(3, 6, Difficulty.Hard).isComplated);
	}

	/// <summary>
	/// Seconds always have two digits, and minutes are padded only when hours are shown: 3725 is 1
	/// h 2 min 5 s, giving 1:02:05.
	/// </summary>
	[Theory]
	[InlineData(0, "0:00")]
	[InlineData(75, "1:15")]
	[InlineData(3599, "59:59")]
	[InlineData(3600, "1:00:00")]
	[InlineData(3725, "1:02:05")]
	public void RenderTimeSpanPadsSecondsAlwaysAndMinutesOnlyPastAnHour(int seconds, string text)
	{
		Assert.Equal(text, Utils.renderTimeSpan(seconds));
	}

	/// <summary>
	/// Builds a texture filled with one color and applies it, so that GetPixels returns that color.
	/// </summary>
	static Texture2D texture(int width, int height, Color color)
	{
		Texture2D t = new Texture2D(width, height);
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
		t.SetPixels(pixels);
		t.Apply();
		return t;
	}

	[Fact]
	public void GrayscaleWithAMaskBlendsSixtyFortyAndLeavesTheSourceAlone()
	{
		// Red source with alpha 0.2 and a pure blue mask: each channel is expected to equal the
		// gray of a 0.6 red and 0.4 blue mix, with alpha 1.
		Texture2D source = texture(4, 2, new Color(1, 0, 0, 0.2f));
		Texture2D gray = Utils.cloneAsGrayscale(source, texture(4, 2, new Color(0, 0, 1, 1)));
		float expected = new Color(0.6f, 0, 0.4f).grayscale;
		Assert.Equal(8, gray.GetPixels().Length);
		foreach (Color c in gray.GetPixels()) {
			Assert.Equal(expected, c.r, 3);
			Assert.Equal(expected, c.g, 3);
			Assert.Equal(expected, c.b, 3);
			Assert.Equal(1f, c.a);
		}
		// The source's pixel must be unchanged, so the clone does not write back into it.
		Assert.Equal(new Color(1, 0, 0, 0.2f), source.GetPixels()[0]);
	}

	[Fact]
	public void GrayscaleWithAMaskOfAnotherSizeThrows()
	{
		// A 4x4 source with a 4x2 mask must throw, and the message must name the mask.
		Exception e = Assert.ThrowsAny<Exception>(() => Utils.cloneAsGrayscale(texture(4, 4, Color.white), texture(4, 2, Color.white)));
		Assert.Contains("mask", e.Message);
	}

	[Fact]
	public void DifficultyAsStringThrowsOnAnUnknownValue()
	{
		Exception e = Assert.ThrowsAny<Exception>(() => Utils.difficultyAsString((Difficulty)3));
		Assert.Contains("Unknown difficulty", e.Message);
	}

	[Theory]
	[InlineData(1f)]
	[InlineData(0f)]
	public void DeltaAnimatorRisesToTheEndThenCallsBackOnceWithFinishedAndGoes(float duration)
	{
		GameObject go = new GameObject("Animated");
		List<float> deltas = new List<float>();
		List<bool> finished = new List<bool>();
		DeltaAnimator.createAndStart(go, delegate(float delta, bool done) {
			deltas.Add(delta);
			finished.Add(done);
		}, duration);
		// Sixteen frames of 0.125 s cover 2 s. With duration 1 there are 9 calls with rising
		// deltas ending at 1; with duration 0 there is one call with delta 1. The only finished
		// call is the last one, and the component then removes itself.
		for (int i = 0; i < 16; i++) Engine.Frame(0.125f);
		Assert.Single(finished.FindAll(f => f));
		Assert.True(finished[finished.Count - 1]);
		Assert.Equal(1f, deltas[deltas.Count - 1]);
		for (int i = 1; i < deltas.Count; i++) Assert.True(deltas[i] > deltas[i - 1]);
		Assert.Equal(duration > 0 ? 9 : 1, deltas.Count);
		Assert.Null(go.GetComponent<DeltaAnimator>());
	}

	[Theory]
	[InlineData(FixedTimer.EventFireType.Allways, 10)]
	[InlineData(FixedTimer.EventFireType.OnValueChange, 4)]
	public void FixedTimerReachesItsDurationThenCallsBackOnceFinished(FixedTimer.EventFireType fire, int calls)
	{
		List<float> times = new List<float>();
		List<bool> finished = new List<bool>();
		FixedTimer timer = FixedTimer.create(new GameObject("Timed"), delegate(FixedTimer t) {
			times.Add(t.time);
			finished.Add(t.isFinisht);
		});
		// Allways calls on each frame while running, 10 times over 2.5 s at 0.25 s per frame;
		// OnValueChange calls only 4 times. Either way the last call has time at exactly 2.5 and
		// is the only one marked finished.
		timer.eventFireType = fire;
		timer.start(2.5f);
		for (int i = 0; i < 16; i++) Engine.Frame(0.25f);
		Assert.Single(finished.FindAll(f => f));
		Assert.True(finished[finished.Count - 1]);
		Assert.Equal(2.5f, times[times.Count - 1]);
		Assert.Equal(calls, times.Count);
		Assert.True(timer.isFinisht);
	}

	[Fact]
	public void ResizingAPlaneWithACornerPivotMovesItsAnchorAlong()
	{
		Object2D plane = new GameObject("Plane").AddComponent<Object2D>();
		plane.pivot = Pivot.TopRight;
		// With a top-right pivot the anchor follows the size: 4x2 gives (4,2), and 2x6 gives (2,6)
		// with the center half the size down and to the left, at (-1,-3).
		plane.size = new Vector2(4, 2);
		Assert.Equal(new Vector2(4, 2), plane.anchor);
		plane.size = new Vector2(2, 6);
		Assert.Equal(new Vector2(2, 6), plane.anchor);
		Assert.Equal(new Vector2(-1, -3), plane.worldCenter);
	}
}
