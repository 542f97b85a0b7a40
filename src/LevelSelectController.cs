/*
 * Rebuilds the level grid before the screen shows: every grid child gets the level for its
 * position at the saved size and difficulty, is locked beyond the free-version limit, and shows
 * its best time and score if completed. The first unlocked, incomplete tile flashes and is
 * scrolled to the centre once the screen is shown. Clicking an unlocked tile starts that level; a
 * locked one offers the purchase.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectController : MonoBehaviour {

	[SerializeField] private UIPanel clipPanel;
	[SerializeField] private UIGrid grid;
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private LevelImage levelImagePrefab;
	[SerializeField] private LevelImage[] images;
	[SerializeField] private UILabel labelSize;
	[SerializeField] private UILabel labelCompletedCount;	
	[SerializeField] private UISprite spriteDifficultyEasy;
	[SerializeField] private UISprite spriteDifficultyMedium;
	[SerializeField] private UISprite spriteDifficultyHard;	
	[SerializeField] private UIAtlas atlas;

	private LevelImage nextToComplate;

	// -----------------------
	// MonoBehaviour methods
	// -----------------------

	#region MonoBehaviour methods

	private void Awake() {
		// A mismatch is only logged and startup continues.
		if(images.Length != GameApplication.instance.imagesCount) {
			Debug.LogError("images.Length != GameApplication.instance.imagesCount");
		}
		for(int i = 0; i < images.Length; ++i) {
			images[i].clickCallback = onClick;
			images[i].scaleFlasherActive = false;
		}
	}

	/// <summary>
	/// Called when the level select screen is going to be shown.
	/// </summary>
	private void OnBeforeShow() {
		GameApplication app = GameApplication.instance;
		int size = app.puzzleSize;
		Difficulty diff = app.puzzleDifficulty;

		spriteDifficultyEasy.gameObject.SetActive(diff == Difficulty.Easy);
		spriteDifficultyMedium.gameObject.SetActive(diff == Difficulty.Medium);
		spriteDifficultyHard.gameObject.SetActive(diff == Difficulty.Hard);

		int? maxAvailable = app.getMaxAvailableLevels(diff);
				
		nextToComplate = null;

		Transform panel = grid.transform;
		int completedCount = 0;
		for(int i = 0, max = panel.childCount; i < max; ++i) {
			LevelImage li = panel.GetChild(i).GetComponent<LevelImage>();
			// Levels are 1-based, so i < maxAvailable unlocks the same levels as isLevelAvailable:
			// with a limit of 4, children 0 to 3 become levels 1 to 4.
			int index = i + 1;

			li.level = new Level(index, size, diff);
			li.scaleFlasherActive = false;

			if(maxAvailable == null || i < (int)maxAvailable) {
				// isActive is set before the time and score, since their setters do nothing on a
				// locked tile.
				li.isActive = true;
				if(Level.isComplete (index, size, diff)) {
					completedCount ++;
					// The cast holds because isComplete and completedTime check the same key.
					int time = (int)li.level.completedTime;
					li.image.color = new Color(0.9f, 0.9f, 0.9f, 1);
					li.timeInSeconds = time;
					li.score = li.level.completedScore;
				} else {
					li.image.color = Color.white;
					li.timeInSeconds = null;
					li.score = null;
					if(nextToComplate == null) {
						nextToComplate = li;
					}
				}
			} else {
				li.isActive = false;
			}
		}

		labelSize.text = size + "x" + size;

		// Only unlocked tiles are counted, so the complete message needs every level unlocked and
		// finished.
		if(completedCount == Level.levelsCount) {
			labelCompletedCount.color = Color.green;
			labelCompletedCount.text = Localization.Get("level_complete");
		} else {
			labelCompletedCount.color = Color.yellow;
			labelCompletedCount.text = Localization.Get("complete") + ": " + completedCount + "/" + Level.levelsCount;
		}

		grid.transform.localPosition = new Vector3(0, 5, 0);
	}

	private void OnShown() {
		if(nextToComplate != null) {
			nextToComplate.scaleFlasherActive = true;
			UICenterOnChild c = scrollView.GetComponent<UICenterOnChild>();
			// Enabled only around the CenterOn call and disabled right after, so centering happens
			// for this show only.
			c.enabled = true;
			c.CenterOn(nextToComplate.transform);
			c.enabled = false;
		}
	}

	private void OnBeforeHide() {
		
	}

	private void OnHidden() {
		
	}

	#endregion

	// -----------------------
	// private methods
	// -----------------------

	private IEnumerator resetPosition() {
		yield return null;
		this.scrollView.ResetPosition();
	}

	private void onClick(LevelImage levelImage) {
		GameApplication.instance.playSound("click");
		if(levelImage.isActive) {
			GameApplication.instance.startGame(levelImage.level.index);
		} else {
			GameApplication.instance.maybeBuyFullVersion();
		}
	}

	private bool allowAutoScroll(Transform target) {
		// if target is out of lower rigth corner of current panel, then auto scrll is not allowed
		Vector3[] scrollWorldCorners = scrollView.panel.worldCorners;
		// Midpoint of two opposite panel corners; the result is true when the target lies right of
		// that midpoint, measured in the panel's local space.
		Vector3 scrollCenter = (scrollWorldCorners[2] + scrollWorldCorners[0]) * 0.5f;
		Transform scrollTransform = scrollView.panel.cachedTransform;
		Vector3 inTarget = scrollTransform.InverseTransformPoint(target.position);
		Vector3 inCenter = scrollTransform.InverseTransformPoint(scrollCenter);
		return (inTarget - inCenter).x > 0;
	}
}
