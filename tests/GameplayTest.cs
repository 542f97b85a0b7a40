/*
 * Plays the game end to end through typed host commands. Each test starts the program, taps
 * buttons, advances time with "wait", and reads back the text that "show" prints. Pieces() parses
 * that text with PIECE into positions and slots, and Drag and Solve send them back as drag
 * commands, so the tests depend on the exact line format of show. Some checks read live objects
 * instead: Find and Named from the base class, the current Game through GameApplication, and a
 * private Puzzle field read by reflection.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>A game played through the host: load, countdown, board, dragging, completion and after.</summary>
public class GameplayTest : GameTest
{
	/// <summary>
	/// Matches one piece line of show: two leading spaces, a name starting with Piece, "at x z",
	/// "slot x z" and an optional ", locked". Multiline lets ^ and $ match at each line, so Matches
	/// finds every piece on one screen. Groups 1 to 5 hold the name and four numbers, and group 6
	/// succeeds only for a locked piece.
	/// </summary>
	static readonly Regex PIECE = new Regex(@"^  (Piece\S+): at (\S+) (\S+), slot (\S+) (\S+)(, locked)?$", RegexOptions.Multiline);

	/// <summary>
	/// One parsed line: x and z are where the piece is now, sx and sz are its slot, and locked
	/// comes from the optional suffix.
	/// </summary>
	class Piece
	{
		public string name;
		public float x, z, sx, sz;
		public bool locked;
	}

	/// <summary>
	/// Runs after the base constructor has pointed PlayerPrefs at this test's new file, so the
	/// language is stored there before Start and the English texts asserted below appear.
	/// </summary>
	public GameplayTest()
	{
		PlayerPrefs.SetString("application-language", "English");
	}

	/// <summary>
	/// Uses the invariant culture, so dot-decimal numbers from show parse the same way on every
	/// machine locale.
	/// </summary>
	static float number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// For example, Drag("Piece1-1", 0.5f, -1) gives "drag Piece1-1 0.5 -1", because invariant
	/// formatting always writes a dot.
	/// </summary>
	static string Drag(string name, float x, float z)
	{
		return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2}", name, x, z);
	}

	/// <summary>The pieces as `show` prints them.</summary>
	List<Piece> Pieces()
	{
		List<Piece> pieces = new List<Piece>();
		// Each call runs a fresh show, so the list reflects the screen at that moment.
		foreach (Match m in PIECE.Matches(Run("show"))) {
			pieces.Add(new Piece {
				name = m.Groups[1].Value, x = number(m.Groups[2].Value), z = number(m.Groups[3].Value),
				sx = number(m.Groups[4].Value), sz = number(m.Groups[5].Value), locked = m.Groups[6].Success
			});
		}
		return pieces;
	}

	Piece PieceNamed(string name)
	{
		// Returns null when no line has that name, so a caller that reads a field then fails with
		// a NullReferenceException instead of an assertion.
		return Pieces().Find(p => p.name == name);
	}

	/// <summary>Taps the difficulty and the level, and waits out the load and the 3 s countdown.</summary>
	string Play(string difficulty, int level)
	{
		// Run returns only the last command's reply, so the replies to the taps are dropped and a
		// separate show gives the screen.
		Run("click " + difficulty, "wait 1.2", "click Level" + level, "wait 4.2");
		return Run("show");
	}

	/// <summary>Drags every loose piece to its slot as `show` prints it.</summary>
	void Solve()
	{
		// The list is read once, before any drag. Locked pieces are skipped because pressing one
		// leans the board instead of moving the piece.
		foreach (Piece p in Pieces()) {
			if (!p.locked) Run(Drag(p.name, p.sx, p.sz));
		}
	}

	/// <summary>
	/// True when some stored layout matches: every shape lies within 0.01 of that layout's entry at
	/// the same index, and no shape is locked. False when there are no layouts. GetField needs the
	/// private field name randomLayouts exactly, or it returns null and GetValue throws.
	/// </summary>
	static bool AtAScatterLayout(Puzzle puzzle)
	{
		PuzzleRandomLayout[] layouts = (PuzzleRandomLayout[])typeof(Puzzle).GetField("randomLayouts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(puzzle);
		foreach (PuzzleRandomLayout layout in layouts) {
			bool all = true;
			// Stops at the first shape that fails. Assumes posotions has at least as many entries
			// as shapes.
			for (int i = 0; i < puzzle.shapes.Length && all; i++) {
				all = (puzzle.shapes[i].t.localPosition - layout.posotions[i]).magnitude < 0.01f && !puzzle.shapes[i].locked;
			}
			if (all) return true;
		}
		return false;
	}

	/// <summary>
	/// Read on each use, so after Repeat or Next it gives whichever Game GameApplication holds at
	/// that time.
	/// </summary>
	static Game game
	{
		get { return GameApplication.instance.game; }
	}

	// ---------------------------
	// load, countdown and intro
	// ---------------------------

	[Fact]
	public void FirstGameFadesTheMaskInLoadsTheGameSceneWithTheProgressBarAndLaterGamesReuseIt()
	{
		Start();
		Run("click ButtonEasy", "wait 1.2", "click Level1");
		// The mask is visible right after the tap, before any time passes.
		Assert.True(GameApplication.instance.mask.visible);
		bool progress = false;
		string screen = "";
		// Polls up to 60 times at 0.03 s (about 1.8 s) until the Game panel shows. progress
		// records whether the progress label appeared on some frame before that.
		for (int i = 0; i < 60 && !screen.Contains("panel Game"); i++) {
			screen = Run("wait 0.03", "show");
			progress |= screen.Contains("ProgressLabel") && !screen.Contains("panel Game");
		}
		Assert.True(progress);
		Run("wait 1");
		screen = Run("show");
		Assert.Contains("panel Game", screen);
		Assert.DoesNotContain("panel Menu", screen);
		Assert.DoesNotContain("panel Mask", screen);

		// Escape and Yes return to the menu, then level 2 is chosen. In the loop below the
		// progress label must never appear, because the game scene is reused.
		Run("key escape", "wait 0.5", "click Yes", "wait 1.5", "click ButtonEasy", "wait 1.2", "click Level2");
		screen = "";
		for (int i = 0; i < 60 && !screen.Contains("panel Game"); i++) {
			screen = Run("wait 0.03", "show");
			Assert.DoesNotContain("ProgressLabel", screen);
		}
		Assert.Contains("board 3x3, 9 pieces to place", screen);
		// Exactly one Game object exists, so the scene was not loaded a second time.
		Assert.Single(Engine.sceneObjects, o => o.GetComponent<Game>() != null);
		Assert.Equal(2, game.level.index);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void CountdownShowsTwoThenOneWithItsSoundsAndAGrowingFadingCloneOfTheLastNumber()
	{
		Start();
		Run("click ButtonEasy", "wait 1.2", "click Level1");
		List<string> numbers = new List<string>();
		bool count1 = false, count2 = false, cloneGrows = false, cloneFades = false;
		Vector3 scale = Vector3.zero;
		float alpha = 0;
		// 150 rounds of 0.03 s, about 4.5 s, cover the whole countdown and the clone's end.
		for (int i = 0; i < 150; i++) {
			string screen = Run("wait 0.03", "show");
			Match m = Regex.Match(screen, "LabelCounter: \"(\\d)\"");
			// Adds a digit only when it differs from the last one added, so numbers lists the
			// distinct digits in order. count1 is true only if count-1 plays on the frame where
			// the first digit appears.
			if (m.Success && (numbers.Count == 0 || numbers[numbers.Count - 1] != m.Groups[1].Value)) {
				numbers.Add(m.Groups[1].Value);
				if (numbers.Count == 1) count1 = screen.Contains("count-1");
				// When "1" first appears there must be a clone still showing "2". Its scale and
				// alpha become the baseline for later frames.
				if (numbers.Count == 2) {
					Assert.Contains("LabelCounter(Clone): \"2\"", screen);
					UILabel clone = Named("LabelCounter(Clone)").GetComponent<UILabel>();
					scale = clone.transform.localScale;
					alpha = clone.alpha;
				}
			} else if (m.Success && numbers.Count == 2 && scale != Vector3.zero) {
				UILabel clone = Named("LabelCounter(Clone)").GetComponent<UILabel>();
				cloneGrows = clone.transform.localScale.x > scale.x;
				cloneFades = clone.alpha < alpha;
			}
			count2 |= screen.Contains("count-2");
		}
		Assert.Equal(new string[] { "2", "1" }, numbers);
		Assert.True(count1);
		Assert.True(cloneGrows);
		Assert.True(cloneFades);
		Assert.True(count2);
		string end = Run("show");
		Assert.DoesNotContain("LabelCounter", end);
		Assert.Null(Named("LabelCounter(Clone)"));
	}

	[Fact]
	public void IntroDropsAndLevelsTheCameraThenThePiecesTakeInputAndTheTimerCountsSeconds()
	{
		Start();
		// After only 1 s the intro is still running, so the camera is above y 50 and the rig is
		// tilted more than 20 degrees.
		Run("click ButtonEasy", "wait 1.2", "click Level1", "wait 1");
		Transform rig = Find<CameraController>().transform;
		Assert.True(Camera.main.transform.localPosition.y > 50);
		Assert.True(Quaternion.Angle(rig.localRotation, Quaternion.identity) > 20);
		Piece before = PieceNamed("Piece1-1");
		// During the intro a drag reaches Table instead of the piece, so the piece keeps its place
		// and stays loose.
		Assert.Equal("the tap reached Table\n", Run(Drag("Piece1-1", before.sx, before.sz)));
		Piece after = PieceNamed("Piece1-1");
		Assert.Equal(before.x, after.x);
		Assert.Equal(before.z, after.z);
		Assert.False(after.locked);

		// A non-empty timer marks the end of the intro. Then the camera sits at y 40 and the rig
		// is level, and the same drag now locks the piece.
		for (int i = 0; i < 150 && game.labelTimer.text.Length == 0; i++) Run("wait 0.03");
		Assert.Equal("0:00", game.labelTimer.text);
		Assert.Equal(40f, Camera.main.transform.localPosition.y, 2);
		Assert.True(Quaternion.Angle(rig.localRotation, Quaternion.identity) < 0.1f);
		Run("wait 1.05");
		Assert.Contains("LabelTimer: \"0:01\"", Run("show"));
		Run(Drag("Piece1-1", before.sx, before.sz), "wait 0.5");
		Assert.True(PieceNamed("Piece1-1").locked);
	}

	[Theory]
	[InlineData(10, 20)]
	[InlineData(10, 0)]
	public void ViewTurnedBackFromTheGyroscopeLevelsTheCameraFromAnyTilt(float x, float y)
	{
		Start();
		Play("ButtonEasy", 1);
		Transform rig = Find<CameraController>().transform;
		// The attitude is set before changeView. The finally block restores identity so later
		// tests, which run one at a time against shared input, start level.
		Input.gyro.attitude = Quaternion.Euler(x, y, 0);
		try {
			// The first changeView turns the rig more than 5 degrees for both attitudes, including
			// the one with y 0. The second brings it back level within 0.4 s.
			game.SendMessage("changeView");
			Run("wait 0.1");
			Assert.True(Quaternion.Angle(rig.localRotation, Quaternion.identity) > 5);
			game.SendMessage("changeView");
			Run("wait 0.4");
			Assert.True(Quaternion.Angle(rig.localRotation, Quaternion.identity) < 0.1f);
		} finally {
			Input.gyro.attitude = Quaternion.identity;
		}
	}

	// ---------------------------
	// the board per difficulty
	// ---------------------------

	[Fact]
	public void EasyShowsTheGrayscalePictureAsPatternWithoutInfoButtonAndPiecesAtAScatterLayout()
	{
		Start();
		string screen = Play("ButtonEasy", 1);
		Assert.Contains("board 3x3, 9 pieces to place, 0 missed", screen);
		Assert.Contains("Pattern: picture(Clone), alpha 0.75", screen);
		Assert.DoesNotContain("Preview:", screen);
		Assert.DoesNotContain("ButtonInfo", screen);
		Assert.True(AtAScatterLayout(Find<Board>().puzzle));
	}

	[Fact]
	public void MediumShowsTheMaskAndAfterTheCountdownAThreeSecondPreviewThatTheInfoButtonShowsAgain()
	{
		Start();
		// The size checkbox is tapped before the difficulty, so the medium board is 4x4.
		Run("click Check4x4");
		string screen = Play("ButtonMedium", 1);
		Assert.Contains("board 4x4, 16 pieces to place", screen);
		Assert.True(AtAScatterLayout(Find<Board>().puzzle));
		Assert.Contains("Pattern: mask, alpha 0.50", screen);
		Assert.Contains("Preview: picture(Clone), alpha 0.75", screen);
		// The preview label starts at 3 in red markup. While the preview runs, ButtonInfo shows an
		// empty sprite and switches to info once the preview ends.
		Assert.Contains("LabelPreview: \"[ff0000]3[-]\"", screen);
		Assert.Contains("ButtonInfo: [empty] (tap)", screen);
		Run("wait 3");
		screen = Run("show");
		Assert.DoesNotContain("Preview:", screen);
		Assert.DoesNotContain("LabelPreview", screen);
		Assert.Contains("ButtonInfo: [info] (tap)", screen);
		// 1.1 s after the info tap the label reads 2, so the replay counts down from 3 once a
		// second. It is gone 2.1 s later.
		Run("click ButtonInfo", "wait 1.1");
		screen = Run("show");
		Assert.Contains("Preview: picture(Clone), alpha 0.75", screen);
		Assert.Contains("LabelPreview: \"[ff0000]2[-]\"", screen);
		Run("wait 2.1");
		Assert.DoesNotContain("Preview:", Run("show"));
	}

	[Fact]
	public void HardShowsThePlaceholderPatternAndThePreview()
	{
		Start();
		// Chooses 6x6 so the hard board shows 36 pieces.
		Run("click Check6x6");
		string screen = Play("ButtonHard", 1);
		Assert.Contains("board 6x6, 36 pieces to place", screen);
		Assert.True(AtAScatterLayout(Find<Board>().puzzle));
		Assert.Contains("Pattern: placeholder, alpha 0.50", screen);
		Assert.Contains("Preview: picture(Clone), alpha 0.75", screen);
		Assert.Contains("LabelPreview: \"[ff0000]3[-]\"", screen);
	}

	// ---------------------------
	// dragging
	// ---------------------------

	[Fact]
	public void PieceReleasedNearItsSlotPlaysDropFallsIntoItAndLocks()
	{
		Start();
		Play("ButtonEasy", 1);
		Piece p = PieceNamed("Piece1-1");
		// 0.25 from the slot counts as near. The reply is empty, and the piece is still above y
		// 0.9 at release. Within 0.5 s it falls to y 0, sits exactly on its slot and becomes
		// kinematic.
		string reply = Run(Drag(p.name, p.sx + 0.25f, p.sz));
		Assert.Equal("", reply);
		Assert.True(Named(p.name).transform.position.y > 0.9f);
		Assert.Contains("drop", Run("show"));
		Run("wait 0.5");
		Assert.Contains(string.Format(CultureInfo.InvariantCulture, "{0}: at {1:0.00} {2:0.00}, slot {1:0.00} {2:0.00}, locked", p.name, p.sx, p.sz), Run("show"));
		Assert.Contains("8 pieces to place, 0 missed", Run("show"));
		Assert.Equal(0f, Named(p.name).transform.position.y, 3);
		Assert.True(Named(p.name).GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void PieceReleasedAwayFromItsSlotTurnsOnPhysicsAndCountsAMissOnlyOnTheBoard()
	{
		Start();
		Play("ButtonEasy", 1);
		Piece p = PieceNamed("Piece1-1");
		// 0.6 from its slot towards the board's centre: on the board.
		Run(Drag(p.name, p.sx - 0.6f * Mathf.Sign(p.sx), p.sz));
		string screen = Run("show");
		Assert.Contains("9 pieces to place, 1 missed", screen);
		Assert.DoesNotContain("drop", screen);
		Assert.False(Named(p.name).GetComponent<Rigidbody>().isKinematic);
		Piece q = PieceNamed("Piece1-2");
		// (2.5, 0) lies off the board: physics turns on, but the miss count stays at 1.
		Run(Drag(q.name, 2.5f, 0));
		Assert.Contains("9 pieces to place, 1 missed", Run("show"));
		Assert.False(Named(q.name).GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void DraggedPieceStaysInsideThePlayArea()
	{
		Start();
		Play("ButtonEasy", 1);
		// z 8 and x -12 lie outside the play area. Each piece stops at the matching edge of
		// board.spaceBounds.
		Run(Drag("Piece1-1", 0, 8));
		Board board = Find<Board>();
		Assert.Equal(board.spaceBounds.max.z, Named("Piece1-1").transform.position.z, 2);
		Run(Drag("Piece1-2", -12, 0));
		Assert.Equal(board.spaceBounds.min.x, Named("Piece1-2").transform.position.x, 2);
	}

	[Fact]
	public void PressOnALockedPieceLeansTheBoardWhichSpringsBack()
	{
		Start();
		Play("ButtonEasy", 1);
		Piece p = PieceNamed("Piece1-1");
		Run(Drag(p.name, p.sx, p.sz), "wait 0.5");
		Transform board = Find<Board>().transform;
		// Pressing the locked piece shifts the board more than 0.3 on both x and z. After 1 s it
		// is back at zero, and the piece is still locked on its slot.
		Run(Drag(p.name, 1, -1));
		Assert.True(Mathf.Abs(board.localPosition.x) > 0.3f && Mathf.Abs(board.localPosition.z) > 0.3f);
		Run("wait 1");
		Assert.Equal(Vector3.zero, board.localPosition);
		string screen = Run("show");
		Assert.Contains(string.Format(CultureInfo.InvariantCulture, "{0}: at {1:0.00} {2:0.00}, slot {1:0.00} {2:0.00}, locked", p.name, p.sx, p.sz), screen);
		Assert.Contains("8 pieces to place, 0 missed", screen);
	}

	[Fact]
	public void PressingAPieceEndsARunningPreview()
	{
		Start();
		Assert.Contains("LabelPreview", Play("ButtonMedium", 1));
		Piece p = PieceNamed("Piece2-2");
		// A drag on a medium board ends the 3 s preview at once, and the info button takes its
		// info sprite.
		Run(Drag(p.name, p.sx, p.sz));
		string screen = Run("show");
		Assert.DoesNotContain("Preview:", screen);
		Assert.DoesNotContain("LabelPreview", screen);
		Assert.Contains("ButtonInfo: [info] (tap)", screen);
	}

	// ---------------------------
	// completion and after
	// ---------------------------

	[Fact]
	public void CompletingALevelByDragsSavesItsScoreShowsThePictureAndLightsTheStarsWithApplause()
	{
		Start();
		Play("ButtonEasy", 1);
		// Dropping Piece2-2 at (0.5, 0.5) away from its slot costs one miss. So the level ends
		// with 1 missed and a saved score of 2, and star3 never plays.
		Run(Drag("Piece2-2", 0.5f, 0.5f));
		Solve();
		string seconds = "";
		List<string> sounds = new List<string>();
		float growing = 1;
		for (int i = 0; i < 150; i++) {
			string screen = Run("wait 0.03", "show");
			// Records the timer and the Score scale on the first frame the score controller is
			// active. The scale is below 0.5 there and reaches 1 at the end.
			if (seconds.Length == 0 && game.scoreController.gameObject.activeSelf) {
				seconds = game.labelTimer.text;
				growing = Named("Score").transform.localScale.x;
			}
			// Sounds are kept in first-heard order, so the assertion checks their sequence as
			// well.
			foreach (string s in new string[] { "applause-cheering-children", "star1", "star2", "star3" }) {
				if (screen.Contains(s) && !sounds.Contains(s)) sounds.Add(s);
			}
		}
		Assert.Equal(new string[] { "applause-cheering-children", "star1", "star2" }, sounds);
		Assert.True(growing < 0.5f);
		// A new Level for index 1, size 3, Easy reads back the score and time saved in
		// preferences.
		Level level = new Level(1, 3, Difficulty.Easy);
		Assert.Equal(2, level.completedScore);
		Assert.Equal(seconds, Utils.renderTimeSpan((int)level.completedTime));
		string end = Run("show");
		Assert.Contains("board 3x3, 0 pieces to place, 1 missed", end);
		Assert.Contains("Full: picture, alpha", end);
		Assert.DoesNotContain("Pattern:", end);
		Assert.Contains("0: [star] (tap)", end);
		Assert.Contains("1: [star] (tap)", end);
		Assert.Contains("2: [star_bw] alpha 0.75", end);
		Assert.Equal(Vector3.one, Named("Score").transform.localScale);
	}

	[Fact]
	public void AfterTheStarsALitStarPlaysAgainTheBottomButtonsAreGoneRepeatAndNextSwapAndTheTimerMoves()
	{
		Start();
		Play("ButtonEasy", 1);
		Run(Drag("Piece2-2", 0.5f, 0.5f));
		Solve();
		Run("wait 4");
		Run("click 0");
		Assert.Contains("star1", Run("show"));
		// Tapping the unlit third star gives a non-empty reply and plays no star3.
		Assert.NotEqual("", Run("click 2"));
		string screen = Run("show");
		Assert.DoesNotContain("star3", screen);
		Assert.DoesNotContain("ButtonExit", screen);
		Assert.Contains("ButtonRepeat: [repeat] (tap)", screen);
		Assert.Contains("ButtonNext: [next] (tap)", screen);
		// After the stars, Repeat sits at x 80 and Next at x -80. The timer is back to scale 1,
		// and timeRoot is at y -40.
		Assert.Equal(80f, Named("ButtonRepeat").transform.localPosition.x, 2);
		Assert.Equal(-80f, Named("ButtonNext").transform.localPosition.x, 2);
		Assert.Equal(Vector3.one, game.labelTimer.transform.localScale);
		Assert.Equal(-40f, game.timeRoot.localPosition.y, 2);
	}

	[Fact]
	public void RepeatPlaysTheSameLevelAnewFromAFreshScatterCountdownAndTimer()
	{
		Start();
		Play("ButtonEasy", 1);
		Run(Drag("Piece2-2", 0.5f, 0.5f));
		Solve();
		Run("wait 4", "click ButtonRepeat");
		// The mask shows right after Repeat is tapped. After 0.5 s the counter runs, and the
		// stars, timer and Repeat button are gone.
		Assert.True(GameApplication.instance.mask.visible);
		Run("wait 0.5");
		string screen = Run("show");
		Assert.Contains("board 3x3, 9 pieces to place, 0 missed", screen);
		Assert.True(AtAScatterLayout(Find<Board>().puzzle));
		Assert.DoesNotContain("Full:", screen);
		Assert.DoesNotContain("LabelTimer", screen);
		Assert.DoesNotContain("ButtonRepeat", screen);
		Assert.DoesNotContain("0: [star", screen);
		Assert.Contains("LabelCounter", screen);
		Assert.Contains("ButtonExit: [exit] (tap)", screen);
		Run("wait 3.5");
		Assert.Contains("LabelTimer: \"0:00\"", Run("show"));
		Assert.Equal(1, game.level.index);
		Piece p = PieceNamed("Piece1-1");
		Run(Drag(p.name, p.sx, p.sz), "wait 0.5");
		Assert.True(PieceNamed("Piece1-1").locked);
	}

	[Fact]
	public void NextPlaysTheNextUncompletedLevelOfTheSameSizeAndDifficulty()
	{
		Start();
		// Level 2 is saved as completed before level 1 is played, so Next skips it and goes to 3.
		new Level(2, 3, Difficulty.Easy).saveAsCompleted(10, 3);
		Play("ButtonEasy", 1);
		Solve();
		Run("wait 4", "click ButtonNext", "wait 0.5");
		Assert.Equal(3, game.level.index);
		Assert.Equal(3, game.level.size);
		Assert.Equal(Difficulty.Easy, game.level.difficulty);
		Assert.Contains("board 3x3, 9 pieces to place, 0 missed", Run("show"));
		Assert.True(AtAScatterLayout(Find<Board>().puzzle));
	}

	[Fact]
	public void NextToALockedLevelOffersTheFullVersion()
	{
		Start();
		// Levels 2 to 4 are completed, so the next uncompleted level is locked. Next then shows
		// the store offer and stays on level 1.
		for (int i = 2; i <= 4; i++) new Level(i, 3, Difficulty.Easy).saveAsCompleted(10, 3);
		Play("ButtonEasy", 1);
		Solve();
		Run("wait 4", "click ButtonNext", "wait 0.5");
		string screen = Run("show");
		Assert.Contains("Text: \"Buy the full version for [00FF00]$0.99[-] and unlock all levels?\"", screen);
		Assert.Equal(1, game.level.index);
		Assert.Contains("panel Game", screen);
	}

	[Fact]
	public void ExitDuringTheStarsWaitsForThemThenTheLevelSelectShowsTheTimeAndStars()
	{
		Start();
		Play("ButtonEasy", 1);
		Solve();
		Run("wait 0.5");
		string seconds = game.labelTimer.text;
		// Escape while the stars play opens no dialog. The Game panel stays for 2.5 s with the
		// first star lit, and 2 s later the screen is Main.
		Run("key escape", "wait 2.5");
		string screen = Run("show");
		Assert.DoesNotContain("_Dialog", screen);
		Assert.Contains("panel Game", screen);
		Assert.Contains("1: [star]", screen);
		Run("wait 2");
		screen = Run("show");
		Assert.Contains("panel Main", screen);
		Assert.DoesNotContain("panel Game", screen);
		Run("click ButtonEasy", "wait 1.2");
		screen = Run("show");
		// Solving with no miss gives the third star, and the level select shows the time recorded
		// at completion.
		Assert.Contains("Time1: \"" + seconds + "\"", screen);
		Assert.Contains("Level1Star3: [star]", screen);
		Assert.Contains("LabelCompleted: \"Complete: 1/6\"", screen);
	}

	[Fact]
	public void ExitMidGameAsksAndNoKeepsPlayingWhileYesReturnsToTheMenu()
	{
		Start();
		Play("ButtonEasy", 1);
		Run("click ButtonExit", "wait 0.5");
		string screen = Run("show");
		Assert.Contains("Text: \"Exit this puzzle and return to the menu?\"", screen);
		// No closes the dialog and play goes on: a drag still locks a piece and the timer
		// advances.
		Run("click No", "wait 0.5");
		Assert.DoesNotContain("_Dialog", Run("show"));
		string timer = game.labelTimer.text;
		Piece p = PieceNamed("Piece1-1");
		Run(Drag(p.name, p.sx, p.sz), "wait 1");
		Assert.True(PieceNamed("Piece1-1").locked);
		Assert.NotEqual(timer, game.labelTimer.text);
		Run("key escape", "wait 0.5");
		Assert.Contains("Exit this puzzle", Run("show"));
		Run("click Yes", "wait 1.5");
		screen = Run("show");
		Assert.Contains("panel Main", screen);
		Assert.DoesNotContain("panel Game", screen);
		// Yes leaves mid-game without saving level 1 as completed.
		Assert.False(Level.isComplete(1, 3, Difficulty.Easy));
	}
}
