/*
 * Makes a target sway while it is dragged and spring back when released. A press records the touch
 * position. While dragging, the target's local x and z shift in proportion to the drag distance,
 * up to 2 units after 300 pixels. Release enables Update, which eases the target back. The
 * component is enabled only during that return, and presses are ignored while it runs.
 */
using UnityEngine;

public class DragController : MonoBehaviour
{
	public Transform	target;

	private Vector2	downPosition;
	private Vector3	basePosition;
	private Vector2 dragDelta;
	private Vector2 startDelta;
	private float animStartTime;
	private Vector3 upPosition;
	private bool isDown = false;
	private float timeFactor;
	private readonly Vector2 MAX_IN = new Vector2(300,300);
	private readonly Vector2 MAX_OUT = new Vector2(2,2);

	void	Start ()
	{
		this.basePosition = target.localPosition;
		this.enabled = false;
	}

	void	Update ()
	{
		// The return takes 0.5 s scaled by timeFactor, so a drag at half the cap returns in 0.25
		// s.
		float delta = (Time.time - animStartTime) / (0.5f * timeFactor);

		if (delta >= 1) {
			delta = 1;
			this.enabled = false;
		}

		target.localPosition = Vector3.Lerp (upPosition, basePosition, Utils.interpolateDecelerate(delta));
	}

	void	OnDrag (Vector2 delta)
	{
		if (isDown) {
			dragDelta = UICamera.currentTouch.pos - downPosition;

			Vector2 step = new Vector2 (Mathf.Clamp(dragDelta.x / MAX_IN.x , -1, 1),
										Mathf.Clamp(dragDelta.y / MAX_IN.y , -1, 1));

			Vector2 normal = MAX_OUT;
			normal.Scale (step);

			target.localPosition = new Vector3 (basePosition.x - normal.x,
												basePosition.y,
												basePosition.z - normal.y);

			timeFactor = Mathf.Max (Mathf.Abs (step.x), Mathf.Abs (step.y));
		}
	}

	void	OnPress (bool down)
	{
		if (this.enabled) return;

		if (isDown != down) {
			isDown = down;

			if (down) {
				downPosition = UICamera.currentTouch.pos;
			}

			else {
				animStartTime = Time.time;
				upPosition = target.localPosition;
				this.enabled = true;
			}
		}
	}
}
