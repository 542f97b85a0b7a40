/*
 * Forwards press and drag events received here to target's OnPress and OnDrag handlers when target
 * is set.
 */
using UnityEngine;

public class DragProxy : MonoBehaviour
{
	public GameObject	target;
	
	void	OnPress (bool down)
	{
		if (target != null) target.SendMessage ("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}
	
	void	OnDrag (Vector2 delta)
	{
		if (target != null) target.SendMessage ("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
