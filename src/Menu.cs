/*
 * Runs the menu scene as a singleton and switches between its named child panels with a
 * cross-fade. Each switch goes through requestPanel, then showPanel, then onUpdatePanelChange, and
 * they share three fields: currentPanel, nextPanel and onPanelShown. Camera2D input is off from
 * the start of a switch until it finishes. Awake must run before onShow: it wires the buttons and
 * parks every panel. onShow then opens the Main panel. The Levels panel waits until Biller is
 * ready, and a sliding banner appears when the store connection fails.
 */
using System;
using UnityEngine;

public class Menu : Scene {
	public const string NAME = "Menu";
	private const string PANEL_MAIN = "Main";
	private const string PANEL_LEVELS = "Levels";

	/// <summary>
	/// Set in the constructor rather than in Awake, so the most recently constructed Menu is the
	/// one returned by instance.
	/// </summary>
	private static Menu _instance;

	public Button buttonExit;
	public Button buttonVolume;
	public UISprite buttonLang;

	public Panel[] panels;

	public Transform noConnectionTransform;
	public UILabel noConnectionLabel;	
	
	/// <summary>
	/// The banner only slides on y, 100 units between these two local positions. It rests at the
	/// invisible one until showNoConnectionInfo animates it.
	/// </summary>
	private readonly Vector3 NO_CONNECTION_VISIBLE = new Vector3(0f, 250f, 0f);
	private readonly Vector3 NO_CONNECTION_INVISIBLE = new Vector3(0f, 350f, 0f);

	public float panelChangeDuration = .5f;

	private DeltaAnimator animator;
	private Panel currentPanel;
	private Panel nextPanel;
	/// <summary>
	/// Callback for the transition in progress. Each showPanel call overwrites it, so a callback
	/// from an earlier, unfinished switch is dropped.
	/// </summary>
	private VoidDelegate onPanelShown;

	public Menu() : base(NAME) {
		_instance = this;
	}

	public static Menu instance {
		get {
			return _instance;
		}
	}

	protected override void Awake() {
		base.Awake();

		application.registerVolumeButton(buttonVolume);

		// Activating each panel's GameObject lets Panel.Awake run and record its positions. Hiding
		// then happens by moving the panel, not by deactivating it.
		for(int i=0;i<panels.Length;i++) {
			panels[i].gameObject.SetActive(true);
			panels[i].visible = false;
		}

		buttonExit.onClickDelegate += onExitButtonClick;

		UIEventListener.Get(buttonLang.cachedGameObject).onClick += delegate(GameObject go) {
			nextLang();
		};
	}

	void Start () {		
		buttonLang.spriteName = GameApplication.instance.getSpriteNameForLanguage();
	}
	
	public override void onShow() {
		// Reset on every show so a banner left from an earlier visit is gone.
		noConnectionTransform.localPosition = NO_CONNECTION_INVISIBLE;
		
		notifyReady();
		// If a panel is still current from an earlier visit, this cross-fades from it to Main.
		requestPanel(PANEL_MAIN, null);
	}

	public override void onHide() {
		for(int i=0;i<panels.Length;i++) {
			panels[i].visible = false;
		}
	}	
	
	/// <summary>
	/// Requires an earlier switch, because currentPanel is dereferenced. When Main is already
	/// current, no switch starts and done is not called.
	/// </summary>
	public void ensureMainPanel(VoidDelegate done) {
		if(!PANEL_MAIN.Equals(currentPanel.name)) {
			requestPanel(PANEL_MAIN, done);
		}
	}
	
	public void requestLevelsPanel() {
		Biller biller = Biller.instance;
		
		// Hidden first, so the banner only reappears when the current check reports a problem.
		noConnectionTransform.localPosition = NO_CONNECTION_INVISIBLE;
		
		if(biller.isReady) {
			requestPanel(PANEL_LEVELS, null);
			
			if(biller.isStoreConnectionProblem) {
				showNoConnectionInfo();
			}
		} else {
			// The busy dialog closes itself after 10 s. The onHidden handler below decides what
			// happens on that timeout.
			Dialog dialog = Dialog.busy(Localization.Get("please_wait"));
			dialog.autoHideAfter(10f);
			
			// Biller is only asked once the dialog is on screen. Its callback closes the dialog
			// and opens Levels, with the banner if the store had trouble.
			dialog.onShown = delegate {
				// request biller ready state.
				biller.ensureReady(delegate(bool storeConnectionProblem) {
					Dialog.current.hide();
					requestPanel(PANEL_LEVELS, null);				
					
					if(storeConnectionProblem) {
						showNoConnectionInfo();
					}
				});
			};
			
			// Only a user dismissal or the 10 s timeout counts here. In either case the pending
			// ready callback is cleared so it cannot open Levels later. Example: a timeout at 10 s
			// passes the > 5 s test, so Levels opens with the banner. A user cancel at 3 s leaves
			// the current panel in place.
			dialog.onHidden = delegate {
				if(dialog.userEvent || dialog.autoHidden) {
					biller.clearReadyCallback();
					
					if(dialog.showDuration > 5f) {
						requestPanel(PANEL_LEVELS, null);
						showNoConnectionInfo();
					}
				}
			};
		}
	}
	
	private void showNoConnectionInfo() {
		noConnectionLabel.text = Localization.Get("connection_problem");
		// Bounce-interpolated over 1 s, with delta 0 at the invisible position and 1 at the
		// visible one.
		DeltaAnimator.createAndStart(gameObject, delegate(float delta, bool finished) {
			noConnectionTransform.localPosition = Vector3.Lerp(NO_CONNECTION_INVISIBLE, NO_CONNECTION_VISIBLE, delta);
		}, 1f, DeltaAnimator.Interpolation.Bounce);
	}
	
	/// <summary>
	/// Linear search on GameObject names; the first match wins. An unknown name throws instead of
	/// being ignored.
	/// </summary>
	public void requestPanel(string name, VoidDelegate done) {
		for(int i=0;i<panels.Length;i++) {
			if(name.Equals(panels[i].name)) {
				showPanel(panels[i], done);
				return;
			}
		}
		
		throw new Exception("Panel not found: "+name);
	}

	public override void handleEscKey() {
		onExitButtonClick();
	}

	private void nextLang() {
		buttonLang.spriteName = GameApplication.instance.nextLanguage();
	}

	private void onExitButtonClick() {
		// Back goes from Levels to Main; from any other panel it quits.
		if(currentPanel.name.Equals(PANEL_LEVELS)) {
			requestPanel(PANEL_MAIN, null);
		} else {
			application.requestQuit();
		}
	}

	private void showPanel(Panel panel, VoidDelegate done) {
		// remove previous callback
		onPanelShown = done;
		
		// Turned back on only when onUpdatePanelChange reports finished.
		Camera2D.inputActive = false;

		this.nextPanel = panel;
		
		// The incoming panel is made transparent before it is moved into view, so it does not
		// flash at full alpha.
		nextPanel.panel.alpha = 0f;
		nextPanel.visible = true;

		if(currentPanel != null) {
			currentPanel.onBeforeHide();
		}

		DeltaAnimator.createAndStart(gameObject, onUpdatePanelChange, panelChangeDuration, DeltaAnimator.Interpolation.None).onNearestUpdate = nextPanel.onBeforeShow;
	}

	/// <summary>
	/// Both panels are driven from the same delta. The outgoing one uses the accelerate curve and
	/// the incoming one the decelerate curve. Panel.hide reaches 0 at input 0.6 and Panel.show
	/// starts at 0.4, so the two overlap in between.
	/// </summary>
	private void onUpdatePanelChange(float delta, bool finished) {
		if(currentPanel != null) {
			currentPanel.hide(Utils.interpolateAccelerate(delta));
		}

		nextPanel.show(Utils.interpolateDecelerate(delta));

		if(finished) {
			if(currentPanel != null) {
				currentPanel.onHidden();
				currentPanel.visible = false;
			}

			// The swap happens only at the end. Until then currentPanel is still the outgoing
			// panel, and onExitButtonClick checks it.
			currentPanel = nextPanel;
			currentPanel.onShown();

			Camera2D.inputActive = true;			
			
			if(onPanelShown != null) {
				// Cleared before the call, so a callback that starts another switch keeps its new
				// onPanelShown.
				VoidDelegate tmpOnPanelShown = onPanelShown;
				onPanelShown = null;
				tmpOnPanelShown();
			}
		}
	}
}
