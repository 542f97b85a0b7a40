/*
 * Runs one puzzle round. Showing the scene, replaying and moving to the next level all go through
 * prepareBordAndPuzzle. It picks the Puzzle matching the level size, loads the level image,
 * chooses the board hints by difficulty, resets the UI, shuffles the board, and starts the camera
 * intro and a 3-second countdown. The intro's end calls onGameStart, which enables the shapes and
 * the FixedUpdate timer. Completion stops the timer, scores and saves the result, and animates the
 * score and buttons. An exit pressed before the score display ends is deferred until it ends.
 */
using UnityEngine;
using System;

public class Game : Scene
{
	public const string NAME = "Game";

	public Button		buttonExit;
	public Button		buttonRepeat;
	public Button		buttonNext;
	public Button		buttonVolume;
	public UISprite		buttonInfo;
	public CameraController cameraControler;
	public Puzzle[]		puzzles;
	public Board		board;
	public Texture2D	placeHolderTexture;
	public GameObject	centerButtons;
	public GameObject	bottomButtons;
	public UILabel		labelTimer;
	public UILabel		labelCounter;
	public Transform	timeRoot;
	public Level		level;
	public Transform	bottomButtonsTransform;
	public ScoreController scoreController;

	private Texture2D	puzzleTexture;
	private bool		view3D;
	private float		gameStartTime;
	/// <summary>
	/// The whole seconds last shown on the timer label, also used for scoring; -1 lets second 0
	/// render.
	/// </summary>
	private int			lastDuration;
	private DeltaAnimator countDownAnimator;
	private bool		puzzleComplered;
	private bool		requestExit;
	/// <summary>
	/// False from completion until the score display calls back; requestExit records an exit
	/// pressed meanwhile.
	/// </summary>
	private bool		exitAllowed = false;
	private int			lastCountValue;
	private UILabel		labelCounterClone;

	public	Game () : base (NAME)
	{
	}

	protected override void	Awake ()
	{
		base.Awake ();

		this.buttonExit.onClickDelegate += exitRequested;
		this.buttonRepeat.onClickDelegate += playAgain;
		this.buttonNext.onClickDelegate += playNext;

		this.application.registerVolumeButton (buttonVolume);

		UIEventListener.Get (buttonInfo.cachedGameObject).onClick = (GameObject go) =>
			{
				board.showPreviewFor(3);
			};
		
		this.board.onPuzzleCompleted = onPuzzleCompleted;
		this.puzzleTexture = new Texture2D (4, 4, TextureFormat.RGB24, false);
		
		// Each puzzle is activated once and then deactivated, so its components get their Awake
		// call while the puzzle ends up hidden.
		for (int i=0; i<this.puzzles.Length; i++) {
			this.puzzles [i].gameObject.SetActive (true);
			this.puzzles [i].gameObject.SetActive (false);
		}
		
		// Disabled so FixedUpdate does not count time until onGameStart.
		this.enabled = false;
	}

	void	FixedUpdate ()
	{
		// Whole seconds since the start; the label is rewritten only when this value grows.
		int p = (int)(Time.time - gameStartTime);

		if (p > lastDuration) {
			lastDuration = p;
			labelTimer.text = Utils.renderTimeSpan (p);
		}
	}

	public override void	onShow ()
	{
		this.prepareBordAndPuzzle ();
		this.notifyReady ();
	}

	public override void	handleEscKey ()
	{
		exitRequested ();
	}

	private void	prepareBordAndPuzzle ()
	{
		Puzzle puzzle = getPuzzleForSize(level.size);
		
		string path = "Images/" + level.index;
		
		// The image is stored as a byte asset named by the level index; a missing one throws.
		TextAsset bytes = Resources.Load (path) as TextAsset;
		
		if (bytes == null)
		{
			throw new System.Exception ("Texture not found: " + path);
		}
		
		// LoadImage replaces the 4x4 starting texture with the image's size and pixels.
		puzzleTexture.LoadImage (bytes.bytes);

		float		viewOpacity = 1;
		Texture2D	puzzleView = null;
		Texture2D	puzzleViewOpacity = null;

		// Easy shows a masked grayscale copy at 0.75 opacity with no info button. Medium shows the
		// mask and Hard the placeholder, each over a grayscale copy at 0.5 with an info button.
		switch (level.difficulty) {
			case Difficulty.Easy:
				viewOpacity = 0.75f;
				puzzleView = Utils.cloneAsGrayscale (puzzleTexture, puzzle.maskTexture);
				
				this.buttonInfo.cachedGameObject.SetActive (false);
				this.buttonExit.transform.localPosition = Vector3.zero;
				break;

			case Difficulty.Medium:
				viewOpacity = 0.5f;
				puzzleView = puzzle.maskTexture;
				puzzleViewOpacity = Utils.cloneAsGrayscale (puzzleTexture);

				this.buttonInfo.cachedGameObject.SetActive (true);
				// Kept disabled until the countdown finishes.
				this.buttonInfo.collider.enabled = false;
				this.buttonInfo.spriteName = "info";
				this.buttonExit.transform.localPosition = new Vector3 (-45, 0, 0);
				break;

			case Difficulty.Hard:
				viewOpacity = 0.5f;
				puzzleView = placeHolderTexture;
				puzzleViewOpacity = Utils.cloneAsGrayscale (puzzleTexture);
				
				this.buttonInfo.cachedGameObject.SetActive (true);
				this.buttonInfo.collider.enabled = false;
				this.buttonInfo.spriteName = "info";
				this.buttonExit.transform.localPosition = new Vector3 (-45, 0, 0);
				break;
		}

		this.requestExit = false;
		this.puzzleComplered = false;
		this.board.init (puzzle, puzzleTexture, puzzleView, puzzleViewOpacity, viewOpacity);
		Resources.UnloadUnusedAssets ();

		this.labelTimer.cachedTransform.localScale = new Vector3 (0.5f, 0.5f, 1);
		this.labelTimer.text = string.Empty;
		this.timeRoot.localPosition = Vector3.zero;
		this.lastDuration = -1;
		
		this.bottomButtonsTransform.localPosition = new Vector3 (0, 32, 0);
		this.bottomButtons.SetActive (true);
		this.centerButtons.SetActive (false);
		
		this.buttonRepeat.transform.localPosition = new Vector3 (-80, 0, 0);
		this.buttonNext.transform.localPosition = new Vector3 (80, 0, 0);
		
		this.board.randomizePuzzle ();
		this.cameraControler.playStartAnimation (onGameStart);
		this.board.puzzle.setShapesEnabled (false);
		this.scoreController.hide();

		// Matches the first count (3 at delta 0), so the opening frame plays no sound.
		lastCountValue = 3;

		// A leftover countdown from an earlier round is removed so two animators cannot drive the
		// label.
		if (countDownAnimator != null) {
			Destroy (countDownAnimator);
			countDownAnimator = null;
		}

		countDownAnimator = DeltaAnimator.createAndStart (this.gameObject, onCounterUpdate, 3);
	}

	private	void	onCounterUpdate (float delta, bool finished)
	{
		// delta 0.2 gives 2.4, so the count is 2. The count runs 3, 2, 1, 0, and 0 shows as empty
		// text.
		int count = (int)((1 - delta) * 3);
		labelCounter.text = count != 0 ? count.ToString () : string.Empty;

		if (count != lastCountValue) {
			GameApplication.instance.playSound("count-1");
			this.labelCounter.gameObject.SetActive (true);

			if (labelCounterClone == null) {
				labelCounterClone = UnityEngine.Object.Instantiate (this.labelCounter) as UILabel;
				labelCounterClone.cachedTransform.parent = this.labelCounter.cachedTransform.parent;
				labelCounterClone.cachedTransform.localPosition = Vector3.zero;
				labelCounterClone.cachedTransform.localScale = Vector3.one;
			}

			// The clone keeps the previous number and fades while it grows, as the main label
			// fades in.
			labelCounterClone.text = lastCountValue.ToString();
			lastCountValue = count;
		}

		if (this.labelCounterClone != null) {
			// At delta 0.5 the count is 1 and d is (0.5 - 0.3) / 0.3, about 0.67, giving clone
			// alpha 0.33, clone scale 2 and main alpha 0.17.
			float d = (1 - delta - count * 0.3f) / 0.3f;

			labelCounterClone.alpha = d * 0.5f;
			labelCounterClone.cachedTransform.localScale = Vector3.Lerp(Vector3.one, new Vector3(4, 4, 1), 1-d);
			labelCounter.alpha = 0.5f - (d * 0.5f);
		}
		
		if (finished) {
			GameApplication.instance.playSound("count-2");

			switch (level.difficulty) {
				case Difficulty.Medium:
				// Medium and Hard show a 3-second preview and only then make the info button
				// clickable.
				case Difficulty.Hard:
					board.showPreviewFor(3);
					this.buttonInfo.collider.enabled = true;
					break;
			}

			// Unity's null check treats the destroyed clone as null, so the next countdown makes a
			// new one.
			Destroy (this.labelCounterClone.gameObject);
			this.labelCounter.gameObject.SetActive (false);
		}
	}

	private	void	onGameStart ()
	{
		this.board.puzzle.setShapesEnabled (true);
		this.gameStartTime = Time.time;
		this.enabled = true;
	}

	private	void	exitRequested ()
	{
		// After completion, exit goes straight to the menu once the score is shown, or is deferred
		// until then; before completion the player must confirm.
		if (this.puzzleComplered) {
			if (this.exitAllowed) {
				this.scoreController.clear();
				this.application.showMenu ();
			}

			else {
				requestExit = true;
			}
		}

		else {
			Dialog.ask (Localization.Get ("ask_exit_game"), (bool yes) =>
				{
					if (yes) {
						// Disabling stops the timer before leaving.
						this.enabled = false;
						this.application.showMenu ();
					}
				});
		}
	}

	private void	changeView ()
	{
		this.view3D = !this.view3D;

		// The gyroscope is used only while the 3D view is on.
		this.cameraControler.useGyroscope = this.view3D;
	}

	private	void	onPuzzleCompleted ()
	{
		this.enabled = false;
		
		this.puzzleComplered = true;
		this.exitAllowed = false;

		// Scores with the whole seconds last shown and the board's missed-shape count.
		int score = application.getGameScore(this.lastDuration, this.board.missedShapes);

		this.scoreController.score = score;
		this.level.saveAsCompleted(lastDuration, score);
		this.board.showFull (this.puzzleTexture);
		this.centerButtons.SetActive (true);

		// Runs when the score display finishes. It performs a deferred exit, or else swaps Repeat
		// and Next between x -80 and 80 over 0.3 s.
		this.scoreController.show (() => {
			this.exitAllowed = true;

			if (this.requestExit) {
				this.application.showMenu();
			}

			else {
				DeltaAnimator animator = DeltaAnimator.createAndStart (this.gameObject, 
				                                                       (float delta, bool finished) => {
					this.buttonRepeat.transform.localPosition = Vector3.Lerp (new Vector3 (-80, 0, 0), new Vector3 (80, 0, 0), delta);
					this.buttonNext.transform.localPosition = Vector3.Lerp (new Vector3 (80, 0, 0), new Vector3 (-80, 0, 0), delta);
					}, 0.3f);
				
				animator.interpolation = DeltaAnimator.Interpolation.Decelerate;
			}
		});
		
		DeltaAnimator animator2 = DeltaAnimator.createAndStart (this.gameObject, 
		                                                        (float delta, bool finished) => {
			// The bottom bar slides from y 32 to y -50 and is then deactivated.
			this.bottomButtonsTransform.localPosition = Vector3.Lerp (new Vector3 (0, 32, 0), new Vector3 (0, -50, 0), delta);

			if (finished) {
				this.bottomButtons.SetActive (false);
			}
		}, 0.3f);

		animator2.interpolation = DeltaAnimator.Interpolation.Accelerate;

		this.application.playSound ("applause-cheering-children");

		this.cameraControler.playCompletedAnimation (null);
		
		DeltaAnimator.createAndStart (this.gameObject, 
                                      (float delta, bool finished) => {
			// The timer grows from half to full size and drops 40 units over 1 s.
			this.labelTimer.cachedTransform.localScale = Vector3.Lerp (new Vector3 (0.5f, 0.5f, 1), Vector3.one, delta);
			this.timeRoot.localPosition = Vector3.Lerp (Vector3.zero, new Vector3 (0, -40, 0), delta);
		    }, 1, DeltaAnimator.Interpolation.AccelerateDecelerate);
	}

	private	void	playNext()
	{
		Level next = level.nextLevel();

		if (application.isLevelAvailable (next)) {
			// The reload runs under the mask and the mask is then hidden; an unavailable level
			// leads to a purchase prompt instead.
			this.application.mask.show (doPlayNext);
		}

		else {
			application.maybeBuyFullVersion();
		}
	}

	private	void	playAgain()
	{
		this.application.mask.show (doPlayAgain);
	}
	
	private	void	doPlayAgain()
	{
		this.prepareBordAndPuzzle ();
		this.application.mask.hide (null);
	}

	private	void	doPlayNext()
	{
		// The level advances before the board is prepared, so the new level's size, difficulty and
		// image are used.
		level = level.nextLevel();
		application.setDifficultyAndSize (level);
		this.prepareBordAndPuzzle ();
		this.application.mask.hide (null);
	}

	private	Puzzle	getPuzzleForSize(int size)
	{
		for (int i=0; i<this.puzzles.Length; i++) {
			if (this.puzzles[i].size == size) {
				return this.puzzles[i];
			}
		}
		
		// Thrown when no configured puzzle has the level's size.
		throw new System.Exception ("Puzzle not found for size: " + size);
	}
}
