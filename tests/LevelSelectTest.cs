/*
 * Checks the level select through the host. Each test opens a difficulty's Levels panel and
 * asserts on the text show prints, or on live objects for flashing scale and scroll position.
 * Progress is seeded with Level.saveAsCompleted into the per-test preferences file, and the full
 * version is granted through Unibiller's purchase count before Start. The last tests cover the
 * store offer dialog, when the store is asked, and the level change dialog.
 */
using UnityEngine;
using Xunit;

/// <summary>Level select through the host: the Levels panel, open and locked levels, the full-version offer and the level-change dialog.</summary>
public class LevelSelectTest : GameTest
{
	/// <summary>
	/// Runs after the base constructor has set the preferences path, so English applies once Start
	/// runs.
	/// </summary>
	public LevelSelectTest()
	{
		PlayerPrefs.SetString("application-language", "English");
	}

	/// <summary>Opens the Levels panel of the difficulty and waits until its change ends.</summary>
	string Levels(string button)
	{
		// The 1.2 s wait lets the panel change finish before the screen is read.
		Run("click " + button, "wait 1.2");
		return Run("show");
	}

	[Fact]
	public void FreeEasyLevelsOpenTheFirstFourShowingBestTimeAndStarsAndGreyTheRestWithAPadlock()
	{
		Start();
		// Level 1 gets 75 s and 2 stars, which shows as "1:15". Level 5 is completed but locked,
		// so the count reads 1/6.
		new Level(1, 3, Difficulty.Easy).saveAsCompleted(75, 2);
		new Level(5, 3, Difficulty.Easy).saveAsCompleted(40, 3);
		string screen = Levels("ButtonEasy");
		// One LevelImage per image in Scenes.IMAGES_COUNT.
		Assert.Equal(Scenes.IMAGES_COUNT, Find<LevelSelectController>().GetComponentsInChildren<LevelImage>().Length);
		Assert.Contains("LabelSize: \"3x3\"", screen);
		Assert.Contains("LabelCompleted: \"Complete: 1/6\" colour #FFEB04", screen);
		Assert.Contains("DifficultyEasy: [easy]", screen);
		Assert.DoesNotContain("DifficultyMedium", screen);
		Assert.DoesNotContain("DifficultyHard", screen);
		Assert.Contains("Time1: \"1:15\"", screen);
		Assert.Contains("Level1Star1: [star]", screen);
		Assert.Contains("Level1Star2: [star]", screen);
		Assert.Contains("Level1Star3: [star_bw] alpha 0.80", screen);
		Assert.Contains("Level4: [level4] (tap)", screen);
		Assert.DoesNotContain("Padlock4", screen);
		Assert.DoesNotContain("Time2", screen);
		Assert.DoesNotContain("Level2Star", screen);
		// Level 5 is completed but locked: no time or stars, greyed, padlocked.
		Assert.Contains("Level5: [level5] colour #CCCCCC (tap)", screen);
		Assert.Contains("Padlock5: [padlock]", screen);
		Assert.Contains("Padlock6: [padlock]", screen);
		Assert.DoesNotContain("Time5", screen);
		Assert.DoesNotContain("Level5Star", screen);
	}

	[Fact]
	public void MediumOpensThreeAndHardTwoWithTheirSpriteAndTheChosenSize()
	{
		Start();
		Run("click Check4x4");
		// With 4x4 chosen, Medium opens levels 1 to 3: there is no padlock on 3 and there is one
		// on 4.
		string screen = Levels("ButtonMedium");
		Assert.Contains("LabelSize: \"4x4\"", screen);
		Assert.Contains("DifficultyMedium: [medium]", screen);
		Assert.DoesNotContain("DifficultyEasy", screen);
		Assert.DoesNotContain("Padlock3", screen);
		Assert.Contains("Padlock4: [padlock]", screen);
		// Escape returns to Main before Hard is opened. Hard opens levels 1 and 2 only.
		Run("key escape", "wait 1");
		screen = Levels("ButtonHard");
		Assert.Contains("DifficultyHard: [hard]", screen);
		Assert.DoesNotContain("DifficultyMedium", screen);
		Assert.DoesNotContain("Padlock2", screen);
		Assert.Contains("Padlock3: [padlock]", screen);
	}

	[Fact]
	public void FullVersionOpensAllAndAllCompletedReadsLevelCompleteInGreenWithNothingFlashing()
	{
		// The purchase count is set before Start, so the Levels panel opens as the full version.
		Unibiller.setPurchaseCount("application.full_access", 1);
		Start();
		for (int i = 1; i <= Scenes.IMAGES_COUNT; i++) new Level(i, 3, Difficulty.Easy).saveAsCompleted(20, 3);
		string screen = Levels("ButtonEasy");
		Assert.DoesNotContain("Padlock", screen);
		Assert.Contains("Time6: \"0:20\"", screen);
		Assert.Contains("LabelCompleted: \"All levels completed!\" colour #00FF00", screen);
		// For 45 frames (about 1.35 s) every image keeps scale 1, so nothing flashes once all
		// levels are completed.
		for (int i = 0; i < 45; i++) {
			Run("wait 0.03");
			foreach (LevelImage li in Find<LevelSelectController>().GetComponentsInChildren<LevelImage>()) {
				Assert.Equal(Vector3.one, li.transform.localScale);
			}
		}
	}

	[Fact]
	public void FirstOpenUncompletedLevelFlashesAndIsCentredInTheScrollView()
	{
		Start();
		// Levels 1 and 2 are completed, so level 3 is the first open uncompleted one. Only it
		// grows past 1.05, while its neighbours stay at 1.
		new Level(1, 3, Difficulty.Easy).saveAsCompleted(30, 3);
		new Level(2, 3, Difficulty.Easy).saveAsCompleted(30, 3);
		Levels("ButtonEasy");
		float largest = 0;
		for (int i = 0; i < 45; i++) {
			Run("wait 0.03");
			largest = Mathf.Max(largest, Named("Level3").transform.localScale.x);
			Assert.Equal(1f, Named("Level2").transform.localScale.x);
			Assert.Equal(1f, Named("Level4").transform.localScale.x);
		}
		Assert.True(largest > 1.05f);
		UIPanel clip = Named("ScrollView").GetComponent<UIPanel>();
		Vector3[] corners = clip.worldCorners;
		// Corners 0 and 2 are opposite corners of the clip area, so their midpoint is its centre.
		// Level 3 must match it to one decimal place.
		Vector3 centre = (corners[0] + corners[2]) * 0.5f;
		Vector3 level3 = Named("Level3").transform.position;
		Assert.Equal(centre.x, level3.x, 1);
		Assert.Equal(centre.y, level3.y, 1);
	}

	[Fact]
	public void FlasherSetToFlashOnStartFlashesAfterItsDelay()
	{
		Start();
		GameObject target = new GameObject("Flashed");
		// Only target is set, so the flasher runs with its other fields at their defaults. 100
		// frames, about 3 s, cover its delay.
		target.AddComponent<ScaleFlasher>().target = target;
		float largest = 0;
		for (int i = 0; i < 100; i++) {
			Run("wait 0.03");
			largest = Mathf.Max(largest, target.transform.localScale.x);
		}
		Assert.True(largest > 1.05f);
	}

	[Fact]
	public void OpenLevelTapPlaysClickAndStartsThatLevel()
	{
		Start();
		Levels("ButtonEasy");
		Run("click Level3");
		Assert.Contains("sounds playing: click", Run("show"));
		Run("wait 1.5");
		string screen = Run("show");
		Assert.Contains("panel Game", screen);
		Assert.Contains("board 3x3, 9 pieces to place", screen);
		Assert.Equal(3, GameApplication.instance.game.level.index);
		Assert.Equal(Difficulty.Easy, GameApplication.instance.game.level.difficulty);
	}

	[Fact]
	public void LockedLevelTapAsksForTheFullVersionAtTheStorePriceAndNoOrEscapeCloseIt()
	{
		Start();
		Levels("ButtonEasy");
		Run("click Level5");
		// A locked level still plays click. The offer dialog appears 0.5 s later.
		Assert.Contains("sounds playing: click", Run("show"));
		Run("wait 0.5");
		string screen = Run("show");
		Assert.Contains("dialog _Dialog [help]", screen);
		Assert.Contains("Text: \"Buy the full version for [00FF00]$0.99[-] and unlock all levels?\"", screen);
		Assert.Contains("Yes: [yes] (tap)", screen);
		Run("click No", "wait 0.5");
		screen = Run("show");
		Assert.DoesNotContain("_Dialog", screen);
		Assert.Contains("panel Levels", screen);
		// Escape closes the offer like No, and afterwards Dialog.current is null.
		Run("click Level5", "wait 0.5", "key escape", "wait 0.5");
		screen = Run("show");
		Assert.DoesNotContain("_Dialog", screen);
		Assert.Contains("panel Levels", screen);
		Assert.Null(Dialog.current);
	}

	[Fact]
	public void LockedLevelYesReturnsToMainThenAsksTheStoreWhichLeavesTheLevelsLocked()
	{
		Start();
		int asked = 0;
		// Counts store cancellations. The count must still be 0 0.15 s after input becomes active
		// on Main, and 1 after another 0.1 s, so the store is asked only after the return.
		Unibiller.onPurchaseCancelled += item => asked++;
		Levels("ButtonEasy");
		Run("click Level5", "wait 0.5", "click Yes");
		for (int i = 0; i < 60 && !Camera2D.inputActive; i++) Run("wait 0.03");
		Assert.True(Camera2D.inputActive);
		Run("wait 0.15");
		Assert.Equal(0, asked);
		Run("wait 0.1");
		Assert.Equal(1, asked);
		string screen = Run("show");
		Assert.Contains("panel Main", screen);
		Assert.DoesNotContain("panel Levels", screen);
		Assert.DoesNotContain("_Dialog", screen);
		screen = Levels("ButtonEasy");
		Assert.Contains("Padlock5: [padlock]", screen);
		Assert.False(Biller.instance.isFullVersion);
	}

	[Fact]
	public void LevelChangeDialogShowsItsOkRunsTheCallbackThenFadesOutAndGoes()
	{
		Start();
		int called = 0;
		LevelChangeDialog.difficultyChnaged(Difficulty.Easy, Difficulty.Medium, () => called++);
		Run("wait 0.5");
		string screen = Run("show");
		Assert.Contains("dialog _LevelChangeDialog", screen);
		Assert.Contains("Ok: [ok] (tap)", screen);
		// The second Ok tap does not run the callback again. After 0.5 s the dialog object is gone
		// with no engine errors.
		Run("click Ok", "click Ok");
		Assert.Equal(1, called);
		Run("wait 0.5");
		Assert.DoesNotContain("LevelChangeDialog", Run("show"));
		Assert.Null(Find<LevelChangeDialog>());
		Assert.Empty(Engine.errors);
	}
}
