/*
 * Shows one level tile: the level's image, a padlock when locked, and for completed levels the
 * best time and a row of stars. Setting isActive to false locks the tile and hides the time and
 * stars; the timeInSeconds and score setters change nothing while the tile is locked, so isActive
 * must be set before them. A click passes the tile to clickCallback.
 */
using UnityEngine;

/// <summary>
/// Wrapper para el componente UISprite que además permite inicializar y obtener la imagen a mostrar con un objeto de la clase Level
/// Trabaja directamente en modo Edit, lo que resulta en objetos Prefab mucho más fáciles de trabajar.
/// </summary>

[ExecuteInEditMode]
public class LevelImage : MonoBehaviour {

	public delegate void ClickCallback(LevelImage levelImage);

	public Level level;
	public UISprite image;
	public ClickCallback clickCallback;
	public UISprite[] stars;
	[SerializeField] private UILabel time;
	[SerializeField] private UISprite padlock;
	[SerializeField] private GameObject completed;

	private bool _active;
	private ScaleFlasher scaleFlasher;

	public bool isActive {
		get {
			return _active;
		}
		set {
			_active = value;
			padlock.enabled = !value;
			image.alpha = value ? 1f : 0.9f;
			if(value) {
				image.color = Color.white;
			} else {
				completed.gameObject.SetActive(false);
				for(int i = 0; i < stars.Length; ++i) {
					stars[i].gameObject.SetActive(false);
				}
				image.color = new Color(0.8f, 0.8f, 0.8f, 1);
			}
		}
	}	

	public int? timeInSeconds {
		set {
			if(_active) {
				if(value != null) {
					completed.gameObject.SetActive(true);
					time.text = Utils.renderTimeSpan((int)value);
				} else {
					completed.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Each star below the score is lit and the rest show the grey sprite at 0.8 alpha; e.g. a
	/// score of 2 on three stars lights the first two.
	/// </summary>
	public int? score {
		set {
			if(_active) {
				if (value != null) {
					for(int i = 0; i < stars.Length; ++i) {
						stars[i].gameObject.SetActive(true);
						stars[i].spriteName = i < (int)value ? "star" : "star_bw" ;
						stars[i].alpha = i < (int)value ? 1f : 0.8f;
					}
				} else {
					for(int i = 0; i < stars.Length; ++i) {
						stars[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public bool scaleFlasherActive {
		get {
			ensureScaleFlasher();
			return scaleFlasher.enabled;
		}
		set {
			ensureScaleFlasher();
			scaleFlasher.isActive = _active && value;
			if(_active && value) {
				scaleFlasher.maybeStartFlashing();
			} else {
				scaleFlasher.maybeStopFlashing();
			}
		}
	}

	// ---------------------------
	// private methods
	// ---------------------------

	private void OnClick() {
		clickCallback(this);
	}

	/// <summary>
	/// The flasher is created on first use, not flashing at start and with a one-second delay.
	/// </summary>
	private void ensureScaleFlasher() {
		if(scaleFlasher == null) {
			scaleFlasher = this.gameObject.AddComponent<ScaleFlasher>();
			scaleFlasher.flashOnStart = false;
			scaleFlasher.target = this.gameObject;
			scaleFlasher.delay = 1f;
		}
	}

}
