/*
 * A countdown component that runs only while enabled. start records start and end times from
 * Time.time and enables it. Each FixedUpdate then updates the elapsed time and calls onUpdate, and
 * the component disables itself at the end. In OnValueChange mode the callback fires once per
 * whole second and once more on finishing. In Allways mode it fires every fixed step.
 */
using UnityEngine;

public class FixedTimer : MonoBehaviour
{
	public delegate void OnUpdate (FixedTimer timer);

	public enum EventFireType
	{
		Allways,
		OnValueChange
	}

	public EventFireType	eventFireType;

	private float startTime;
	private float endTime;
	private float duration;
	private OnUpdate onUpdate;
	private float _time;
	private float _intTime;

	public bool	isFinisht {
		get {
			return !this.enabled;
		}
	}
	
	public bool	isRunning {
		get {
			return this.enabled;
		}
	}
	
	public float	time {
		get {
			return _time;
		}
	}
	
	public float	timeLeft {
		get {
			return duration - _time;
		}
	}

	/// <summary>
	/// onUpdate is called without a null check, so it must be given.
	/// </summary>
	public	static FixedTimer	create (GameObject gameObject, OnUpdate onUpdate)
	{
		FixedTimer timer = gameObject.AddComponent<FixedTimer> ();
		timer.onUpdate = onUpdate;
		return timer;
	}

	void	Awake ()
	{
		this.enabled = false;
	}

	void	FixedUpdate ()
	{
		if (Time.time >= endTime) {
			// Clamped so the last callback sees exactly the duration.
			_time = duration;
			this.enabled = false;
		}

		else {
			_time = Time.time - startTime;
		}

		if (eventFireType == EventFireType.OnValueChange) {
			int intTime = (int)_time;

			// start resets _intTime to -1, so second 0 fires. The !enabled test forces the final
			// call.
			if (_intTime != intTime || !this.enabled) {
				_intTime = intTime;
				onUpdate (this);
			}
		}

		else
			onUpdate (this);
	}

	public	void	start (float duration)
	{
		startTime = Time.time;
		this.duration = duration;
		endTime = startTime + duration;
		this.enabled = true;
		_intTime = -1;
	}

	public	void	restart ()
	{
		// Needs an earlier start with a positive duration.
		if (duration > 0) {
			start(duration);
		}
	}

	public	void	end ()
	{
		if (this.enabled) {
			// The next FixedUpdate then finishes the timer and delivers the final callback; cancel
			// stops without one.
			endTime = Time.time;
		}
	}

	public	void	cancel ()
	{
		this.enabled = false;
	}
}
