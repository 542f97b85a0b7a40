/*
 * Drives the menu with text commands passed to Run (click, key, wait, show) and checks the screen
 * text that show returns, together with stored preferences, singleton fields and engine flags.
 * Each test starts the game, sometimes after presetting preferences, the UI culture or Unibiller's
 * state, then runs a command sequence and asserts the result. Persistence tests call Restart and
 * read the screen again to confirm that a stored choice comes back. The title pulse test steps
 * Engine.Frame itself and measures scale changes against Time.time.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>The menu through the host: size, difficulty, language, sound, back and quit, title.</summary>
public class MenuTest : GameTest
{
	[Fact]
	public void SizeToggleChecksOneOfTheGroupAndIsKeptAfterARestart()
	{
		Start();
		Run("click Check4x4");
		string screen = Run("show");
		Assert.Contains("Check4x4: [checkbox] checked", screen);
		Assert.Contains("Check3x3: [checkbox] unchecked", screen);
		Assert.Contains("Check6x6: [checkbox] unchecked", screen);
		// The checked size is stored under puzzle-size as the grid edge, so Check4x4 stores 4.
		Assert.Equal(4, PlayerPrefs.GetInt("puzzle-size"));
		// After a restart the stored size must come back both on screen and in puzzleSize, not the
		// 3x3 that a fresh start checks.
		Restart();
		screen = Run("show");
		Assert.Contains("Check4x4: [checkbox] checked", screen);
		Assert.Contains("Check3x3: [checkbox] unchecked", screen);
		Assert.Equal(4, GameApplication.instance.puzzleSize);
	}

	[Theory]
	[InlineData("ButtonEasy", Difficulty.Easy, "DifficultyEasy: [easy]")]
	[InlineData("ButtonMedium", Difficulty.Medium, "DifficultyMedium: [medium]")]
	[InlineData("ButtonHard", Difficulty.Hard, "DifficultyHard: [hard]")]
	public void DifficultyIsStoredAndOpensTheLevelsWithTapsBlockedDuringTheFade(string button, Difficulty difficulty, string shown)
	{
		Start();
		Run("click " + button);
		// Right after a difficulty button the fade is running, so this click must only reach
		// UICamera and must not toggle the size; the size is still 3 below.
		Assert.Equal("the tap reached UICamera\n", Run("click Check6x6"));
		// Escape during the fade must also be ignored: after the wait Levels is open and no dialog
		// is shown.
		Run("key escape");
		Assert.Equal(3, GameApplication.instance.puzzleSize);
		// The difficulty is stored as the integer value of its enum.
		Assert.Equal((int)difficulty, PlayerPrefs.GetInt("game-difficulty"));
		Run("wait 1");
		string screen = Run("show");
		Assert.Contains("panel Levels", screen);
		Assert.Contains(shown, screen);
		Assert.DoesNotContain("panel Main", screen);
		Assert.DoesNotContain("_Dialog", screen);
		// Input is expected to be active again once the fade has ended.
		Assert.True(Camera2D.inputActive);
	}

	[Theory]
	[InlineData(false, 350f, "")]
	[InlineData(true, 250f, "Could not connect to the store.")]
	public void BillingUnavailableSlidesInTheConnectionNoticeOverTheLevels(bool unavailable, float y, string notice)
	{
		// Unibiller reporting billing unavailable is what brings the notice in; without it the
		// label stays empty and off screen.
		if (unavailable) Unibiller.Errors = new UnibillError[] { UnibillError.ANDROID_BILLING_UNAVAILABLE };
		Start();
		Run("click ButtonEasy", "wait 2");
		string screen = Run("show");
		Assert.Contains("panel Levels", screen);
		// The notice sits at local y 350 when hidden and at 250 once slid in, compared to one
		// decimal place.
		Assert.Equal(y, Menu.instance.noConnectionTransform.localPosition.y, 1);
		Assert.Equal(notice, Menu.instance.noConnectionLabel.text);
		// The player sees the notice only when it slid in.
		if (unavailable) Assert.Contains("NoConnectionLabel: \"" + notice + "\"", screen);
		else Assert.DoesNotContain("NoConnectionLabel", screen);
	}

	[Fact]
	public void StoreNotReadyShowsTheBusyDialogAndOpensTheLevelsOnceReady()
	{
		// Holding the ready report keeps the store from becoming ready, so the menu must show the
		// busy dialog and stay on Main until reportReady is called.
		Unibiller.holdReady = true;
		Start();
		Run("click ButtonEasy", "wait 1");
		string screen = Run("show");
		Assert.Contains("dialog _Dialog [busy]", screen);
		Assert.Contains("\"Please wait...\"", screen);
		Assert.Contains("panel Main", screen);
		Assert.DoesNotContain("panel Levels", screen);
		Unibiller.reportReady();
		Run("wait 1");
		screen = Run("show");
		Assert.Contains("panel Levels", screen);
		Assert.DoesNotContain("_Dialog", screen);
	}

	[Theory]
	[InlineData("key escape", "panel Main", "")]
	[InlineData("wait 10", "panel Levels", "Could not connect to the store.")]
	public void BusyDialogDismissedDropsTheReadyCallbackAndOpensTheLevelsOnlyAfterFiveSeconds(string dismiss, string panel, string notice)
	{
		// Escape closes the busy dialog, and the late ready report must then not open Levels;
		// waiting 10 s instead lets the five-second limit open Levels with the connection notice.
		Unibiller.holdReady = true;
		Start();
		Run("click ButtonEasy", "wait 1", dismiss, "wait 1");
		Unibiller.reportReady();
		Run("wait 1");
		string screen = Run("show");
		Assert.DoesNotContain("_Dialog", screen);
		Assert.Contains(panel, screen);
		Assert.Equal(notice, Menu.instance.noConnectionLabel.text);
		// A ready report that arrives after the dialog has gone must not raise engine errors.
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LanguageButtonStepsThroughTheLanguagesInOrderAndWraps()
	{
		// Starting from English, the first click gives French; twelve clicks pass through all
		// twelve sprites, and the last one wraps back to en.
		PlayerPrefs.SetString("application-language", "English");
		Start();
		List<string> sprites = new List<string>();
		for (int i = 0; i < 12; i++) {
			Run("click ButtonLanguage", "wait 0.2");
			sprites.Add(Menu.instance.buttonLang.spriteName);
		}
		Assert.Equal("fr de it ja ko pl ru es zh cs nl en", string.Join(" ", sprites));
		Assert.Contains("ButtonLanguage: [en]", Run("show"));
	}

	[Fact]
	public void LanguageChangeReachesTheDialogAndTheLevelsTexts()
	{
		// Spanish follows Russian in the cycle, so one click gives es, and both the quit question
		// and the Levels counter must then be in Spanish.
		PlayerPrefs.SetString("application-language", "Russian");
		Start();
		Run("click ButtonLanguage", "click ButtonExit", "wait 1");
		string screen = Run("show");
		Assert.Contains("ButtonLanguage: [es]", screen);
		Assert.Contains("\"¿Quieres salir del juego?\"", screen);
		Run("click No", "wait 1", "click ButtonEasy", "wait 1");
		Assert.Contains("LabelCompleted: \"Completados: 0/6\"", Run("show"));
		Assert.Equal("Spanish", PlayerPrefs.GetString("application-language"));
	}

	[Theory]
	[InlineData("es-ES", "es", "Spanish")]
	[InlineData("pt-PT", "en", "English")]
	public void FirstStartTakesTheSystemLanguageWhenListedElseEnglish(string culture, string sprite, string language)
	{
		// CurrentUICulture is shared by the whole thread, so the finally block puts it back even
		// if Start throws; the language is already chosen and stored by then, so the asserts can
		// run afterwards.
		CultureInfo before = CultureInfo.CurrentUICulture;
		try {
			// es-ES maps to a listed language; pt-PT does not, so English is chosen.
			CultureInfo.CurrentUICulture = new CultureInfo(culture);
			Start();
		} finally {
			CultureInfo.CurrentUICulture = before;
		}
		Assert.Contains("ButtonLanguage: [" + sprite + "]", Run("show"));
		Assert.Equal(language, PlayerPrefs.GetString("application-language"));
	}

	/// <summary>
	/// Returns the AudioSource on the object found by name, used to check the playback and volume
	/// of each sound.
	/// </summary>
	static AudioSource audio(string name)
	{
		return Named(name).GetComponent<AudioSource>();
	}

	[Fact]
	public void VolumeButtonMutesEverySoundStopsTheAmbientAndIsKeptAfterARestart()
	{
		Start();
		Assert.Contains("sounds playing: ambient", Run("show"));
		Run("click ButtonVolume");
		Assert.Equal(0, PlayerPrefs.GetInt("sound-enabled"));
		Assert.False(audio("ambient").isPlaying);
		// Muting sets each source's volume to 0 rather than only stopping the ambient sound.
		Assert.Equal(0f, audio("click").volume);
		Assert.Equal(0f, audio("ambient").volume);
		Assert.Contains("ButtonVolume: [sound_off]", Run("show"));
		// After a restart the mute must be applied again, including to the drop sound, which has
		// not been played yet.
		Restart();
		Assert.False(audio("ambient").isPlaying);
		Assert.Equal(0f, audio("drop").volume);
		Assert.Contains("ButtonVolume: [sound_off]", Run("show"));
		Run("click ButtonVolume");
		Assert.Equal(1, PlayerPrefs.GetInt("sound-enabled"));
		Assert.True(audio("ambient").isPlaying);
		// Unmuting restores each sound's own level: 0.5 for ambient and 1 for click.
		Assert.Equal(0.5f, audio("ambient").volume);
		Assert.Equal(1f, audio("click").volume);
		Assert.Contains("ButtonVolume: [sound_on]", Run("show"));
	}

	[Fact]
	public void AmbientFadedOutAndPlayedAgainIsHeard()
	{
		Start();
		// stop(0.5) fades the ambient sound out over half a second, so the 0.6 s wait lets it end;
		// play must then start it at a volume above zero instead of keeping the faded-out zero.
		GameApplication.instance.ambientSound.stop(0.5f);
		Run("wait 0.6");
		Assert.False(audio("ambient").isPlaying);
		GameApplication.instance.ambientSound.play();
		Assert.True(audio("ambient").isPlaying);
		Assert.True(audio("ambient").volume > 0);
	}

	[Fact]
	public void GameVolumeButtonStartsInStepAndSwitchesTheMenuOneToo()
	{
		Start();
		// Sound is muted in the menu before level 1 of Easy is opened and the game has had time to
		// load, so the game's volume button must start as sound_off.
		Run("click ButtonVolume", "click ButtonEasy", "wait 1", "click Level1", "wait 4");
		Assert.NotNull(Find<Game>());
		Assert.Contains("ButtonVolume: [sound_off]", Run("show"));
		Run("click ButtonVolume");
		Assert.Contains("ButtonVolume: [sound_on]", Run("show"));
		// The click in the game must also switch the menu's own button sprite, which is read
		// directly from Menu.instance.
		Assert.Equal("sound_on", Menu.instance.buttonVolume.GetComponent<UISprite>().spriteName);
		Assert.True(audio("ambient").isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("sound-enabled"));
	}

	[Theory]
	[InlineData("click ButtonExit")]
	[InlineData("key escape")]
	public void BackGoesFromTheLevelsToMainAndFromMainAsksToQuit(string back)
	{
		Start();
		// The same back action is used twice: from Levels it returns to Main with no dialog, and
		// from Main it asks to quit without quitting.
		Run("click ButtonEasy", "wait 1", back, "wait 1");
		string screen = Run("show");
		Assert.Contains("panel Main", screen);
		Assert.DoesNotContain("panel Levels", screen);
		Assert.DoesNotContain("_Dialog", screen);
		Run(back, "wait 1");
		screen = Run("show");
		Assert.Contains("dialog _Dialog [help]", screen);
		Assert.Contains("\"Do you want to quit the game?\"", screen);
		Assert.False(Engine.quit);
	}

	[Theory]
	[InlineData("click No")]
	[InlineData("key escape")]
	public void QuitQuestionClosesOnNoAndOnEscapeOnlyOnceShown(string no)
	{
		Start();
		// The escape sent while the quit dialog is still appearing must not close it; the dialog
		// is still shown after the wait.
		Run("click ButtonExit", "key escape", "wait 1");
		Assert.Contains("dialog _Dialog [help]", Run("show"));
		Run(no, "wait 1");
		string screen = Run("show");
		Assert.DoesNotContain("_Dialog", screen);
		Assert.Contains("panel Main", screen);
		Assert.False(Engine.quit);
		// Closing the question must also leave the mask hidden.
		Assert.False(GameApplication.instance.mask.visible);
	}

	[Fact]
	public void DialogTappedTwiceWhileItHidesAnswersOnce()
	{
		Start();
		int answers = 0;
		// Both taps arrive before the hide ends, so the counter shows whether the answer callback
		// runs more than once.
		Dialog.ask("Twice?", (bool yes) => answers++);
		Run("wait 1", "click Yes", "click Yes", "wait 1");
		Assert.Equal(1, answers);
		Assert.DoesNotContain("_Dialog", Run("show"));
	}

	[Fact]
	public void QuitQuestionYesFadesTheMaskInAndQuits()
	{
		Start();
		// At 0.1 s the mask is fading in and quit has not happened yet; quit comes only after the
		// fade, and the Mask panel stays on screen.
		Run("click ButtonExit", "wait 1", "click Yes", "wait 0.1");
		Assert.False(Engine.quit);
		Assert.True(GameApplication.instance.mask.visible);
		Run("wait 1");
		Assert.True(Engine.quit);
		Assert.Contains("panel Mask", Run("show"));
	}

	[Fact]
	public void TitleLettersPulseOneAfterAnother2sAfterTheMenuShowsAndEvery6sAfter()
	{
		// Host.Start is used instead of Start so that frames can be stepped until the menu is
		// active, and that moment becomes time zero.
		Host.Start();
		while (Menu.instance == null || !Menu.instance.gameObject.activeInHierarchy) Engine.Frame(Host.FRAME);
		float shown = Time.time;
		Transform first = Named("Letter1").transform, last = Named("Letter6").transform;
		List<float> firstStarts = new List<float>(), lastStarts = new List<float>();
		bool firstUp = false, lastUp = false;
		// Each rise of a letter's x scale above 1 is recorded as a pulse start; pulses at about 2
		// s and 8 s fall within 13 s, and the next one at about 14 s does not, so exactly two
		// starts are expected.
		while (Time.time < shown + 13) {
			Engine.Frame(Host.FRAME);
			if (!firstUp && first.localScale.x > 1) firstStarts.Add(Time.time - shown);
			if (!lastUp && last.localScale.x > 1) lastStarts.Add(Time.time - shown);
			firstUp = first.localScale.x > 1;
			lastUp = last.localScale.x > 1;
		}
		Assert.Equal(2, firstStarts.Count);
		Assert.InRange(firstStarts[0], 1.95f, 2.15f);
		Assert.InRange(firstStarts[1] - firstStarts[0], 5.9f, 6.2f);
		Assert.Equal(2, lastStarts.Count);
		// The sixth letter starts about 2 s after the first, so the pulse moves across the letters
		// over that span.
		Assert.InRange(lastStarts[0] - firstStarts[0], 1.9f, 2.1f);
		// No pulse is running at 13 s, so the first letter is back at scale 1.
		Assert.Equal(1f, first.localScale.x);
	}
}
