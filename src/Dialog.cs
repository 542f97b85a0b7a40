/*
 * Shows modal pop-up dialogs built from one prefab: info has a single confirm button, ask has yes
 * and no buttons, and busy has no buttons. Each factory instantiates the prefab through create,
 * fills the label, sizes the content widget to the printed text and calls show. Only one dialog is
 * current at a time, and show hides any earlier one. Button taps go through onClick, which hides
 * the dialog and then calls the stored callback. Hiding animates the dialog out and destroys its
 * object when the animation ends.
 */
using System;
using UnityEngine;

public class Dialog : MonoBehaviour
{
	public enum Type
	{
		Text,
		Busy
	}

	public delegate void BooleanCallback (bool b);

	/// <summary>
	/// Padding added to the label's printed size; a 200x40 label gives a 260x60 content widget.
	/// </summary>
	private const int MARGIN_HOR = 60;
	private const int MARGIN_VER = 20;

	public UISprite icon;
	public GameObject background;
	public GameObject buttonYes;
	public GameObject buttonNo;
	public GameObject busyGameObject;
	public UIWidget content;
	public UILabel busyLabel;
	public UILabel textLabel;
	public VoidDelegate onShown;
	public VoidDelegate onHidden;

	/// <summary>
	/// Set by show and cleared by hide; only this dialog reacts to button taps.
	/// </summary>
	public	static Dialog current { get; private set; }
	public	bool userEvent { get; private set; }
	public	bool autoHidden { get; private set; }
	/// <summary>
	/// Uses real time since startup, so the value keeps growing while the time scale is zero.
	/// </summary>
	public	float showDuration
	{
		get {
			return Time.realtimeSinceStartup - showTime;
		}
	}

	private static GameObject _dialog;
	private BooleanCallback	callback;
	private UIPanel panel;
	private float showTime;
	private Vector3 maxScale = Vector3.one;
	private Vector3 minScale = new Vector3 (0.4f, 0.4f, 1.0f);
	private bool visible = false;

	/// <summary>
	/// Loaded from Resources on first use and cached in _dialog for later dialogs.
	/// </summary>
	private	static GameObject prefab
	{
		get {
			if (_dialog == null) {
				_dialog = Resources.Load ("Dialog") as GameObject;
			}
			return _dialog;
		}
	}

	public static Dialog	info (string text)
	{
		return info (text, null);
	}

	public static Dialog	info (string text, System.Action callback)
	{
		Dialog d = create ("info", Type.Text);

		d.textLabel.text = text;

		// Read after the text is assigned, because the printed size is measured from the current
		// text.
		Vector2 size = d.textLabel.printedSize;

		d.content.width = (int)size.x + MARGIN_HOR;
		d.content.height = (int)size.y + MARGIN_VER;

		d.buttonNo.SetActive (false);
		d.buttonYes.SetActive (true);

		if (callback != null) {
			// Wraps the parameterless action to fit BooleanCallback; the yes/no answer is dropped.
			d.callback += (bool yes) =>
				{
					callback();
				};
		}

		else d.callback = null;

		d.show ();
		return d;
	}

	public	static Dialog	busy (string text)
	{
		// With no buttons this dialog closes only through hide, autoHideAfter or handleEscKey once
		// it is fully shown.
		Dialog d = create ("busy", Type.Busy);
		d.busyLabel.text = text;
		d.show ();
		return d;
	}

	public	static Dialog	ask (string text, BooleanCallback callback)
	{
		Dialog d = create ("help", Type.Text);
		d.textLabel.text = text;

		Vector2 size = d.textLabel.printedSize;

		d.content.width = (int)size.x + MARGIN_HOR;
		d.content.height = (int)size.y + MARGIN_VER;

		d.buttonNo.SetActive (true);
		d.buttonYes.SetActive (true);

		d.callback = callback;

		d.show ();
		return d;
	}

	void	Awake ()
	{
		// Both buttons funnel into onClick, with yes for the confirm button and no for the other.
		UIEventListener.Get (buttonYes).onClick = (GameObject go) =>
			{
				this.onClick(true);
			};

		UIEventListener.Get (buttonNo).onClick = (GameObject go) =>
			{
				this.onClick (false);
			};

		panel = this.GetComponent<UIPanel>();
		// Starts transparent so nothing flashes before the show animation runs.
		panel.alpha = 0;

		visible = false;
	}

	public	void	show ()
	{
		if (current != null) {
			// The replaced dialog is hidden without calling its callback.
			current.hide();
		}

		current = this;
		showTime = Time.realtimeSinceStartup;

		// create placed the instance at z -1000; here it is moved back to the local origin at z
		// -4.
		panel.cachedTransform.localPosition = new Vector3(0, 0, -4);

		DeltaAnimator.createAndStart (this.gameObject, onShow, 0.3f, DeltaAnimator.Interpolation.Decelerate);
	}

	public	void	hide ()
	{
		// Cleared first so a dialog opened from inside the callback becomes current without being
		// hidden again; an older dialog leaves the newer one current.
		if (current == this) {
			current = null;
		}
		visible = false;
		// Drops a pending autoHide so it cannot fire on a dialog that is already hiding.
		this.CancelInvoke ();

		DeltaAnimator.createAndStart (this.gameObject, onHide, 0.3f, DeltaAnimator.Interpolation.Accelerate);
	}

	public	void	autoHideAfter (float time)
	{
		if (time > 0) {
			// The method is called by name, so renaming autoHide would stop the timer silently.
			this.Invoke ("autoHide", time);
		}
	}

	public	void	handleEscKey ()
	{
		// visible is true only after the show animation ends and becomes false once hide starts,
		// so Esc is ignored during either animation.
		if (visible) {
			this.onClick(false);
		}
	}

	private	void	autoHide ()
	{
		this.autoHidden = true;
		this.hide();
	}

	private	static Dialog	create (string header, Type type)
	{
		Dialog d = (UnityEngine.Object.Instantiate (prefab, new Vector3 (0, 0, -1000), Quaternion.identity) as GameObject).GetComponent<Dialog> ();
		d.name = "_Dialog [" + header + "]";

		switch (type)
		{
			case Type.Text:
				// The header doubles as the icon sprite name, for example "info" or "help".
				d.icon.spriteName = header;
				d.busyGameObject.SetActive (false);
				d.textLabel.cachedGameObject.SetActive (true);
				d.icon.cachedGameObject.SetActive (true);
				break;

			case Type.Busy:
				d.busyGameObject.SetActive (true);
				d.textLabel.cachedGameObject.SetActive (false);
				d.icon.cachedGameObject.SetActive (false);

				d.buttonYes.SetActive (false);
				d.buttonNo.SetActive (false);

				d.content.width = 480;
				d.content.height = MARGIN_VER;
			break;
		}

		return d;
	}

	private	void	onShow(float delta, bool finished)
	{
		panel.alpha = delta;
		// At delta 0.5 the scale is 0.7 in x and y and the alpha is 0.5.
		panel.cachedTransform.localScale = Vector3.Lerp (minScale, maxScale, delta);

		if (finished) {
			this.visible = true;
			if (onShown != null) onShown();
		}
	}

	private	void	onHide(float delta, bool finished)
	{
		panel.alpha = 1 - delta;
		panel.cachedTransform.localScale = Vector3.Lerp (maxScale, minScale, delta);

		if (finished) {
			if (onHidden != null) onHidden();
			// onHidden runs before the destroy, so handlers can still read userEvent and
			// autoHidden.
			Destroy (this.gameObject);
		}
	}

	private	void	onClick(bool yes)
	{
		// A dialog that is already hiding ignores further taps.
		if (current != this) {
			return;
		}

		// Set before the callback runs, so the callback and onHidden can tell a tap from an
		// auto-hide.
		this.userEvent = true;
		this.hide ();

		if (callback != null) {
			callback (yes);
		}
	}
}
