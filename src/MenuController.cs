/*
 * Wires the difficulty buttons and the puzzle-size toggles on the main panel into GameApplication.
 * Each difficulty button stores its value and then asks Menu to open Levels. OnBeforeShow is
 * called by name through SendMessage, as Panel.onBeforeShow sends it, and checks the toggle
 * matching the stored size. onCheckChange writes the checked toggle back as the size.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	public UIToggle check3x3;
	public UIToggle check4x4;
	public UIToggle check6x6;
	public Button buttonEasy;
	public Button buttonNormal;
	public Button buttonHard;
	
	private void Awake() {
		buttonEasy.onClickDelegate += delegate {
			GameApplication.instance.puzzleDifficulty = Difficulty.Easy;
			Menu.instance.requestLevelsPanel();
		};
		buttonNormal.onClickDelegate += delegate {
			GameApplication.instance.puzzleDifficulty = Difficulty.Medium;
			Menu.instance.requestLevelsPanel();
		};
		buttonHard.onClickDelegate += delegate {
			GameApplication.instance.puzzleDifficulty = Difficulty.Hard;
			Menu.instance.requestLevelsPanel();
		};
	}
	
	private void OnBeforeShow() {
		GameApplication app = GameApplication.instance;

		// Sizes other than 3, 4 and 6 leave every toggle as it was.
		switch(app.puzzleSize) {
		case 3:
			check3x3.value = true;
			break;
		case 4:
			check4x4.value = true;
			break;
		case 6:
			check6x6.value = true;
			break;
		}
	}	
	
	public void onCheckChange() {
		GameApplication app = GameApplication.instance;
		// Ignores change events from other toggles. Checks run in order 3, 4, 6; with none
		// checked, puzzleSize is unchanged.
		if(UIToggle.current == check3x3 || UIToggle.current == check4x4 || UIToggle.current == check6x6) {
			if(check3x3.value) {
				app.puzzleSize = 3;
			} else if(check4x4.value) {
				app.puzzleSize = 4;
			} else if(check6x6.value) {
				app.puzzleSize = 6;
			}
		}
	}
}
