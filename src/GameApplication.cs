/*
 * Acts as the central controller: it keeps the registered scenes, swaps the active one, and runs
 * each transition through the Mask, which fades in, calls back to change the scene, and fades out
 * when notifySceneIsReady is called. Language, sound, puzzle size and difficulty are read from
 * PlayerPrefs on every access. Turning sound on or off updates every child Sound, the ambient
 * sound and each registered volume button. Free-version limits from the Biller decide which levels
 * are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameApplication : MonoBehaviour {
	
	private const string PREF_LANG = "application-language";
	public const string PREF_SOUND_ENABLED = "sound-enabled";

	const string ENGLISH = "English";
	const string SPANISH = "Spanish";
	const string FRENCH = "French";
	const string ITALIAN = "Italian";
	const string RUSSIAN = "Russian";
	const string POLISH = "Polish";
	const string GERMAN = "German";
	const string CZECH = "Czech";
	const string DUTCH = "Dutch";
	const string JAPANESE = "Japanese";
	const string KOREAN = "Korean";
	const string CHINESE = "Chinese";
	
	private static GameApplication _instance;

	public Sound ambientSound;
	/// <summary>
	/// Keyed by each scene's GameObject name; menu and game read "Menu" and "Game" from it, so they
	/// throw KeyNotFoundException until that scene has registered.
	/// </summary>
	private Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();
	private List<SpriteSwitcher> spriteSwitchers = new List<SpriteSwitcher> ();
	[SerializeField] private Mask _mask;
	
	public int imagesCount;
	
	private VoidDelegate onSceneRegistered;
	private VoidDelegate onSceneReady;
	private Scene currentScene;
	private Sound[] sounds;
	private Biller biller;
	/// <summary>
	/// Kept in alphabetical order; nextLanguage cycles in this order, and a system language is
	/// accepted only if its name appears here.
	/// </summary>
	private string[] availableLangs = new string[] {CHINESE, CZECH, DUTCH, ENGLISH, FRENCH, GERMAN, ITALIAN, JAPANESE, KOREAN, POLISH, RUSSIAN, SPANISH};
	
	private Level level;


	private GameApplication() {
		_instance = this;
	}

	public static GameApplication instance {
		get {
			return _instance;
		}
	}

	public Menu menu {
		get {
			return scenes ["Menu"] as Menu;
		}
	}

	public Game game {
		get {
			return scenes ["Game"] as Game;
		}
	}

	public Mask mask {
		get {
			return _mask;
		}
	}

	public string language {
		get {
			string s = PlayerPrefs.GetString (PREF_LANG);
			if(string.IsNullOrEmpty(s)) {
				// doesn't currently have the preference, prepare it
				s = Application.systemLanguage.ToString();
				// For example, a device set to Portuguese stores English.
				if(Array.IndexOf(availableLangs, s) == -1) {
					// current system lang not in our list, use english as default
					s = SystemLanguage.English.ToString();
				}
				PlayerPrefs.SetString(PREF_LANG, s);
			}
			
			return s;
		}
	}

	public bool soundEnabled {
		get {
			return PlayerPrefs.GetInt(PREF_SOUND_ENABLED, 1) > 0;
		}
		set {
			PlayerPrefs.SetInt(PREF_SOUND_ENABLED, value ? 1 : 0);
			applySoundEnabled(value);
		}
	}

	public int puzzleSize {
		get {
			return PlayerPrefs.GetInt("puzzle-size", 3);
		}
		set {
			PlayerPrefs.SetInt("puzzle-size", value);
		}
	}

	public Difficulty puzzleDifficulty {
		get {
			return (Difficulty) PlayerPrefs.GetInt("game-difficulty", (int)Difficulty.Easy);
		}
		set {
			PlayerPrefs.SetInt("game-difficulty", (int)value);
		}
	}

	private void Awake() {
		_mask.showImmediate();
		// Level uses this static count to wrap nextLevel and to scan completedLevels, so it must
		// be set before those run.
		Level.levelsCount = imagesCount;

		// Each child AudioSource gets a Sound, reusing an existing one, so playSound and
		// applySoundEnabled reach every source through sounds.
		AudioSource[] audios = GetComponentsInChildren<AudioSource>();
		sounds = new Sound[audios.Length];
		for(int i = 0; i < sounds.Length; ++i) {
			Sound s = audios[i].GetComponent<Sound>();
			if (s == null) {
				sounds[i] = audios[i].gameObject.AddComponent<Sound>();
			} else {
				sounds[i] = s;
			}
		}	
		Localization.language = language;
		biller = Biller.instance;
	}

	private void Start() {
		// inicia el sonido
		applySoundEnabled(soundEnabled);
		
		setScene(menu);
	}

	private void Update() {
		// Escape is ignored while the mask is visible, as it is during a transition.
		if(Camera2D.inputActive && !mask.visible && Input.GetKeyUp(KeyCode.Escape)) {
			// if the current scene has a dialog visible, just close it
			if(Dialog.current != null) {
				Dialog.current.handleEscKey();
			} else {
				currentScene.handleEscKey();
			}		
		}
	}

	// ---------------------------
	// public methods
	// ---------------------------

	public void registerScene(Scene scene) {
		// Dictionary.Add throws on a duplicate scene name. Scenes stay inactive until setScene
		// picks one.
		scenes.Add (scene.name, scene);
		scene.gameObject.SetActive (false);
		// las escenas se registran en Awake, si estamos esperando cargar una, llamar el delegado de onSceneRegistered
		if(onSceneRegistered != null) {
			// Cleared before invoking so the callback fires for one registration only.
			VoidDelegate d = onSceneRegistered;
			onSceneRegistered = null;
			d ();
		}
	}
	
	public void registerVolumeButton(Button button) {
		button.onClickDelegate += this.changeVolume;
		this.spriteSwitchers.Add(button.GetComponent<SpriteSwitcher>());
		updateVolumeButtons(soundEnabled);
	}

	/// <summary>
	/// Devuelve en formato ai el id del lenguaje acctual (en, es, ...)
	/// </summary>
	/// <returns>
	/// Id el lenguaje acctual
	/// </returns>
	public string getSpriteNameForLanguage() {
		switch (language) {
		case ENGLISH:
		default:
			return "en";
		case SPANISH:
			return "es";
		case FRENCH:
			return "fr";
		case ITALIAN:
			return "it";
		case RUSSIAN:
			return "ru";
		case POLISH:
			return "pl";
		case GERMAN:
			return "de";
		case CZECH:
			return "cs";
		case DUTCH:
			return "nl";
		case JAPANESE:
			return "ja";
		case KOREAN:
			return "ko";
		case CHINESE:
			return "zh";
		}
	}

	/// <summary>
	/// Returns 1 to 3: one base point, one more if missedShapes is within the allowed misses and
	/// one more if time is within the time limit, both looked up from the saved difficulty and
	/// puzzle size. Example: Hard 4x4 with 80 seconds and 3 misses gives 1 + 0 (3 &gt; 2) + 1 (80
	/// &lt;= 90) = 2. Sizes other than 3, 4 or 6 keep the 0-miss, 30-second limits.
	/// </summary>
	public int getGameScore(int time, int missedShapes) {
		int score =	1;
		
		int maxMissed = 0;
		int maxTime = 30;
		switch(puzzleDifficulty) {
		case Difficulty.Easy:
			switch(puzzleSize) {
			case 3:
				maxMissed = 0;
				maxTime = 30;
				break;
			case 4:
				maxMissed = 0;
				maxTime = 60;
				break;
			case 6:
				maxMissed = 1;
				maxTime = 120;
				break;
			}					
			break;
		case Difficulty.Medium:
			switch(puzzleSize) {
			case 3:
				maxMissed = 0;
				maxTime = 30;
				break;
			case 4:
				maxMissed = 1;
				maxTime = 60;
				break;
			case 6:
				maxMissed = 2;
				maxTime = 120;
				break;
			}					
			break;
		case Difficulty.Hard:
			switch(puzzleSize) {
			case 3:
				maxMissed = 0;
				maxTime = 45;
				break;
			case 4:
				maxMissed = 2;
				maxTime = 90;
				break;
			case 6:
				maxMissed = 6;
				maxTime = 150;
				break;
			}
			break;
		}
		
		if(missedShapes <= maxMissed) {
			score ++;
		}
		
		if(time <= maxTime) {
			score ++;
		}
		
		return score;
	}

	public string nextLanguage() {
		string current = language;
		// An unlisted stored name restarts at index 0; otherwise the index wraps, so Spanish, the
		// last entry, is followed by Chinese.
		int idx = Array.IndexOf(availableLangs, current);
		if(idx == -1) {
			idx = 0;
		} else {
			idx = (idx + 1) % availableLangs.Length;
		}
		
		string next = availableLangs[idx];
		PlayerPrefs.SetString(PREF_LANG, next);
		Localization.language = next;
		
		// This returns the new code because the new name was saved first and
		// getSpriteNameForLanguage reads the preference.
		return getSpriteNameForLanguage();
	}

	private void applySoundEnabled(bool enabled) {
		for(int i = 0; i < sounds.Length; ++i) {
			sounds[i].updateVolume();
		}
		updateVolumeButtons(enabled);
		
		if(enabled) {
			ambientSound.play();
		} else {
			ambientSound.stop();
		}
	}

	private void updateVolumeButtons(bool enabled) {
		int spriteIdx = enabled ? 1 : 0;
		for(int i = 0; i < spriteSwitchers.Count; ++i) {
			spriteSwitchers[i].index = spriteIdx;
		}
	}

	public void maybeBuyFullVersion() {
		// {prize} becomes the price wrapped in [00FF00] and [-] color markup. On yes, the menu is
		// shown first and makePurchase runs as its completion callback.
		Dialog.ask(Localization.Get("full_access").Replace("{prize}", "[00FF00]" + Biller.instance.prize + "[-]"), delegate(bool b) {
			if(b) {
				showMenu(Biller.instance.makePurchase);
			}
		});
	}

	public void playSound(String name) {
		bool found = false;
		for(int i = 0; i < sounds.Length; ++i) {
			// Matches the GameObject name; only the first match plays.
			if(name.Equals(sounds[i].name)) {
				sounds[i].play ();
				found = true;
				break;
			}
		}
		if(!found) {
			Debug.LogWarning(name + " not found");
		}
	}

	public int? getMaxAvailableLevels(Difficulty difficulty) {
		// null means no limit; limits count 1-based level indices, so free Easy opens levels 1 to
		// 4.
		if(biller.isFullVersion) {
			return null;
		}

		switch(difficulty) {
		case Difficulty.Easy:
			return 4;
		case Difficulty.Medium:
			return 3;
		case Difficulty.Hard:
		default:
			return 2;
		}
	}

	public bool isLevelAvailable(Level level) {
		int? max = getMaxAvailableLevels(level.difficulty);
		if(max != null) {
			return level.index <= (int)max;
		}
		return true;
	}

	public void setDifficultyAndSize(Level level) {
		this.puzzleSize = level.size;
		this.puzzleDifficulty = level.difficulty;
	}

	public void requestQuit() {
		Dialog.ask(Localization.Get("ask_quit_game"), onExitDecision);	
	}

	public void startGame(int image) {
		this.level = new Level(image, puzzleSize, puzzleDifficulty);
		this.startGame();
	}

	public void startGame() {
		_mask.show(this.doStartGame);
	}

	public void showMenu() {
		showMenu(null);
	}

	public void showMenu(VoidDelegate done) {
		// If the menu is current it only returns to its main panel; otherwise done waits in
		// onSceneReady while the mask fades in and doShowMenu swaps scenes, and runs only after
		// notifySceneIsReady fades the mask out.
		Menu m = currentScene as Menu;
		if(m != null) {
			m.ensureMainPanel(done);
		} else {
			onSceneReady = done;
			_mask.show(doShowMenu);
		}
	}

	public void notifySceneIsReady() {
		VoidDelegate d = onSceneReady;
		onSceneReady = null;
		_mask.hide(d);
	}

	public string getSpriteNameFor(Difficulty difficulty) {
		switch (difficulty) {
		case Difficulty.Easy:
			return "easy";
		case Difficulty.Medium:
			return "medium";
		case Difficulty.Hard:
			return "hard";
		}
		return null;
	}

	public void changeVolume() {
		soundEnabled = !soundEnabled;
	}

	private void onExitDecision(bool exit) {
		if(exit) {
			_mask.show(Application.Quit);
		}
	}

	private void setScene(Scene scene) {
		// The old scene gets onHide before deactivation; the new one gets onShow after activation.
		if (currentScene != null) {
			currentScene.onHide();
			currentScene.gameObject.SetActive (false);
		}
		currentScene = scene;
		currentScene.gameObject.SetActive(true);
		currentScene.onShow();
	}

	private void doStartGame() {
		// If the Game scene is not registered yet it is loaded additively with the progress bar
		// showing, and registerScene resumes the start through onSceneRegistered.
		if(scenes.ContainsKey("Game")) {
			StartCoroutine(doStartGameImpl());
		} else {
			onSceneRegistered = delegate() {
				StartCoroutine(doStartGameImpl());
			};
			_mask.progressBar.operation = Application.LoadLevelAdditiveAsync("Game");
			_mask.progressBar.gameObject.SetActive(true);
		}
	}

	private IEnumerator doStartGameImpl() {
		// wait 1 frame before set game as current scene
		yield return null;
		Game g = game;
		g.level = this.level;
		this.setScene(g);
	}

	private void doShowMenu() {
		this.setScene(menu);
	}

}
