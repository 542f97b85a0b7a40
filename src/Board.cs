/*
 * Runs the puzzle board: it sizes a play area from the main camera, walls it with invisible
 * colliders and handles dragging shapes onto their target centers. init binds a puzzle and hooks
 * onShapePress and onShapeMove into it. A press lifts the shape to height upY, and each move drags
 * it within spaceBounds and records its distance from its target center in lastMagnitude. A
 * release either locks the shape and starts a fall animation or hands it back to physics. Update
 * plays that fall, fires onPuzzleCompleted a frame after the last shape lands, and lifts shapes
 * that dropped below the board.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class Board : MonoBehaviour
{
#region Unity Editor
	public AudioSource shapeAccepted;
	public Bounds spaceBounds;
	public VoidDelegate onPuzzleCompleted;
	public UILabel labelPreview;
	public UISprite buttonInfo;

	[SerializeField]
	private Plane2D preview;
	[SerializeField]
	private Plane2D pattern;
	[SerializeField]
	private Plane2D full;
	[SerializeField]
	private Plane2D mask;
	[SerializeField]
	private BoxCollider boardCollider;
	[SerializeField]
	private Transform puzzelsRootTransform;
#endregion

	private Puzzle currentPuzzle;

	private float upY = 1.0f;
	private float magnitude = 0.4f;

	private Vector2[][] centers;
	private Vector2 currentCenter;
	private float? lastMagnitude = null;

	private Vector3 offset;

	private Shape fallingShape;
	private float fallStartTime;
	private Vector3 toPosition;
	private Vector3 fromPosition;

	private FixedTimer timer;

	private bool animateFallDown = false;

	/// <summary>
	/// Counts shapes of the current puzzle that are not locked yet; it reads currentPuzzle, so init
	/// must have run first.
	/// </summary>
	public int notPlacedShapesCount {
		get {
			int result = 0;
			for (int i = 0; i < currentPuzzle.shapes.Length; i++) {
				if (!currentPuzzle.shapes[i].locked) {
					result++;
				}
			}

			return result;
		}
	}

	public Puzzle puzzle {
		get { return currentPuzzle; }
	}

	/// <summary>
	/// Releases over the board that were too far from the target; reset to zero by init.
	/// </summary>
	public int missedShapes { get; private set; }
#region Unity

	private void Awake()
	{
		Camera cam = Camera.main;

		// Visible height of the perspective view 40 units from the camera, e.g. a 14 degree field
		// of view gives tan(7°)·80 ≈ 9.8 units.
		float height = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * 40 * 2; // at this distance
		float width = height * cam.aspect; // at this distance

		// Only the x and z extents are replaced, so the drag area matches what the camera sees
		// while the vertical extent keeps its editor value.
		spaceBounds.extents = new Vector3(width / 2, spaceBounds.extents.y, height / 2);

		timer = FixedTimer.create(gameObject, onTimerUpdate);
		timer.eventFireType = FixedTimer.EventFireType.OnValueChange;
	}

	private void Start()
	{	
		GameObject colliders = new GameObject("Colliders");
		colliders.transform.parent = transform;
		colliders.transform.localPosition = Vector3.zero;

		Vector3 max = spaceBounds.max;
		Vector3 min = spaceBounds.min;

		float width = 2;
		// Each wall is 2 thick and centered 2 beyond the bounds edge, so the North wall fills
		// max.z+1 to max.z+3.
		float widthHalf = width / 2 + 1;
		float posY = spaceBounds.extents.y / 2;
		float height = spaceBounds.size.y + 2;
		float depth = spaceBounds.size.x + 2;

		createCollider(colliders.transform, "North", new Vector3(0, posY, max.z + widthHalf), new Vector3(depth, height, width));
		createCollider(colliders.transform, "South", new Vector3(0, posY, min.z - widthHalf), new Vector3(depth, height, width));
		createCollider(colliders.transform, "East", new Vector3(max.x + widthHalf, posY, 0), new Vector3(width, height, depth));
		createCollider(colliders.transform, "West", new Vector3(min.x - widthHalf, posY, 0), new Vector3(width, height, depth));
	}

	private void Update()
	{
		if (animateFallDown) {
			// The fall to the target center takes 0.3 seconds.
			float t = Utils.interpolateAccelerate((Time.time - fallStartTime) / 0.3f);

			// Clamping to 1 makes the last frame land exactly on toPosition before animateFallDown
			// is cleared.
			if (t >= 1) {
				t = 1;

				animateFallDown = false;

				// Completion is checked only when a fall ends, and physics is switched off on
				// every shape before the callback.
				if (notPlacedShapesCount == 0) {
					foreach (Shape shape in currentPuzzle.shapes) {
						shape.enablePhysics = false;
					}

					if (onPuzzleCompleted != null) {
						// The callback is deferred one frame through callNextFrame instead of
						// running inside this Update.
						StartCoroutine(callNextFrame(onPuzzleCompleted));
					}
				}
			}

			fallingShape.t.position = Vector3.Lerp(fromPosition, toPosition, t);
		}

		// Lost shapes recovery typing.
		if (currentPuzzle != null) {
			Shape[] shapes = currentPuzzle.shapes;
			for (int i = 0; i < shapes.Length; i++) {
				// Only awake bodies are checked; a shape whose local y drops below -1 is put back
				// at y 2 with the same x and z.
				if (!shapes[i].rb.IsSleeping()) {
					Vector3 pos = shapes[i].t.localPosition;
					if (pos.y < -1) {
						shapes[i].t.localPosition = new Vector3(pos.x, 2, pos.z);
					}
				}
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(spaceBounds.center, spaceBounds.size);

		Gizmos.color = Color.yellow;
		if (centers != null) {
			for (int i = 0; i < centers.Length; i++) {
				for (int j = 0; j < centers[i].Length; j++) {
					Vector2 pos = centers[i][j];

					// Centers are stored as (x, z) pairs, so the Vector2 y becomes world z.
					Gizmos.DrawSphere(new Vector3(pos.x, 0.0f, pos.y), 0.1f);
				}
			}
		}
	}
#endregion

#region Puzzle activity
public void init(Puzzle puzzle, Texture2D puzzleTexture, Texture2D patternTexture, Texture2D previewTexture, float patternAlpha)
	{
		// The previous puzzle is cleared and hidden before the new one replaces it.
		if (currentPuzzle != null) {
			currentPuzzle.clear();
			currentPuzzle.gameObject.SetActive(false);
			currentPuzzle = null;
		}

		missedShapes = 0;

		currentPuzzle = puzzle;
		currentPuzzle.gameObject.SetActive(true);

		centers = currentPuzzle.centers;

		currentPuzzle.onShapePress = onShapePress;
		currentPuzzle.onShapeMove = onShapeMove;

		currentPuzzle.material.mainTexture = puzzleTexture;

		full.gameObject.SetActive(false);

		pattern.material.mainTexture = patternTexture;
		pattern.alpha = patternAlpha;
		pattern.gameObject.SetActive(true);

		if (previewTexture != null) {
			preview.material.mainTexture = previewTexture;
			// The preview overlay shows at 75% alpha; without a preview texture it stays hidden.
			preview.alpha = 0.75f;

			preview.gameObject.SetActive(true);
		} else {
			preview.gameObject.SetActive(false);
		}

		// Undoes the shift that showFull applies.
		puzzelsRootTransform.localPosition = Vector3.zero;
		enabled = true;
	}

	public void showFull(Texture2D texture)
	{
		full.gameObject.SetActive(true);
		full.material.mainTexture = texture;

		preview.gameObject.SetActive(false);
		pattern.gameObject.SetActive(false);

		// Over half a second the puzzle root slides from zero to 2 along z.
		DeltaAnimator.createAndStart(gameObject, (delta, finished) => {
			puzzelsRootTransform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, 2), delta);
		}, 0.5f);
	}

	public void showPreviewFor(int time)
	{
		preview.gameObject.SetActive(true);

		buttonInfo.spriteName = "empty";
		// The info icon is blanked while the countdown runs; onTimerUpdate restores it when the
		// timer finishes.
		timer.start(time);
	}

	public void randomizePuzzle()
	{
        currentPuzzle.randomizeShapesPosition();
    }
#endregion

#region Coroutines

	private System.Collections.IEnumerator callNextFrame(VoidDelegate call)
	{
		yield return null;
		call();
	}

#endregion

#region Private

	private void onTimerUpdate(FixedTimer timer)
	{
		if (timer.isFinisht) {
			preview.gameObject.SetActive(false);

			buttonInfo.spriteName = "info";
			labelPreview.text = string.Empty;
		} else {
			// Shows whole seconds rounded up in red NGUI color markup, e.g. 2.3 seconds left shows
			// 3.
			labelPreview.text = "[ff0000]" + Mathf.CeilToInt(timer.timeLeft) + "[-]";
		}
	}

	private void onShapePress(Shape shape, bool press)
	{
		if (press) {
			// Touching a shape stops the preview countdown.
			timer.end();

			currentCenter = centers[shape.row][shape.column];

			// Cancel current animation.
			shape.requestRotateReset();

			Vector3? hitPoint = getHitPointOrNull();

			if (hitPoint.HasValue) {
				Vector3 hp = hitPoint.Value;
				hp.y = upY;
				// The horizontal gap between touch point and shape is kept, so the shape does not
				// jump under the finger.
				offset = hp - shape.t.position;
				offset.y = 0;

				shape.t.position = hp - offset;
				shape.enablePhysics = false;
			}

			// Cleared so that a release with no move since the press counts as a miss, never as
			// placed.
			lastMagnitude = null;
		} else {
			bool hits = hitsBoard(shape);

			if (hits) {
				// A drop places the shape only if the last move left it under 0.4 units from its
				// target, e.g. 0.3 snaps and 0.5 misses.
				if (lastMagnitude != null && lastMagnitude < magnitude) {
					shape.locked = true;

					fallingShape = shape;

					fallStartTime = Time.time;
					animateFallDown = true;

					// The target's Vector2 y becomes world z, and the shape falls to height 0.
					toPosition = new Vector3(currentCenter.x, 0, currentCenter.y);

					fromPosition = shape.t.position;

					GameApplication.instance.playSound("drop");
				} else {
					// Missing the target over the board counts as a miss; a release off the board
					// does not.
					missedShapes++;
					shape.enablePhysics = true;
				}
			} else {
				shape.enablePhysics = true;
			}
		}
	}

	private void onShapeMove(Shape shape)
	{
		Vector3? hitPoint = getHitPointOrNull();

		if (hitPoint.HasValue) {
			Vector3 hp = hitPoint.Value;
			hp.y = upY;
			// Subtracting the press offset keeps the grab point under the touch; the result is
			// then clamped to spaceBounds.
			hp = hp - offset;
			
			Vector3 min = spaceBounds.min;
			Vector3 max = spaceBounds.max;

			hp.x = Mathf.Clamp(hp.x, min.x, max.x);
			hp.y = Mathf.Clamp(hp.y, min.y, max.y);
			hp.z = Mathf.Clamp(hp.z, min.z, max.z);

			shape.t.position = hp;

			currentCenter = centers[shape.row][shape.column];
			
			// Distance from the shape to its target center, read by the next release.
			lastMagnitude = (currentCenter - shape.worldPosition).magnitude;
		}
	}

	private BoxCollider createCollider(Transform parent, string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		// Layer 2 is Unity's built-in Ignore Raycast layer, so default raycasts such as
		// getHitPointOrNull pass through these walls.
		go.layer = 2;

		BoxCollider collider = go.AddComponent<BoxCollider>();

		collider.center = position;
		collider.size = size;

		collider.transform.parent = parent;
		collider.transform.localPosition = Vector3.zero;
		collider.transform.localScale = Vector3.one;
		collider.transform.localRotation = Quaternion.identity;

		return collider;
	}

	private bool hitsBoard(Shape shape)
	{
		Ray ray = new Ray(shape.center, Vector3.down);
		Debug.DrawRay(ray.origin, ray.direction, Color.black, 2.0f);
		RaycastHit[] hits = Physics.RaycastAll(ray);

		if (hits.Length > 0) {
			// RaycastAll returns hits in no set order, so they are sorted nearest first.
			System.Array.Sort(hits, (r1, r2) => r1.distance.CompareTo(r2.distance));

			// The shape's own collider is skipped and the first other collider decides, so another
			// shape lying between this one and the board counts as not over the board.
			for (int i = 0; i < hits.Length; i++) {
				Collider collider = hits[i].collider;
				if (collider == boardCollider) {
					return true;
				} else if (collider == shape.col) {
					continue;
				} else {
					return false;
				}
			}
		}

		return false;
	}

	private Vector3? getHitPointOrNull()
	{
		RaycastHit hit;
		// Casts through NGUI's current touch position with the camera that received it; returns
		// null when no collider is hit.
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		if (Physics.Raycast(ray, out hit)) {
			return hit.point;
		}

		return null;
	}
#endregion
}
