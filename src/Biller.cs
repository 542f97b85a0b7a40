/*
 * Tracks whether the one store item that unlocks the full version is owned, through the Unibiller
 * API. The lazily created singleton subscribes to Unibiller events in Awake and initialises
 * billing in Start, so its handlers are attached before any ready event. When billing reports
 * ready, onBillerReady saves the error list, restores transactions once per install, caches
 * ownership, sets the ready flag and fires any callback parked by ensureReady. Purchases start
 * after a short coroutine delay, and each purchase outcome re-reads the owned count into the
 * cached flag.
 */
using System.Collections;
using UnityEngine;

public class Biller : MonoBehaviour {
    private const string PURCHASE_ID = "application.full_access";
    private const string PREF_TRANSACTIONS_RESTORED = "transactions-restored";
    private static Biller _instance;
    /// <summary>
    /// Holds a single pending callback; calling ensureReady again before billing is ready replaces
    /// the earlier one.
    /// </summary>
    private BoolDelegate readyCallback;
    private UnibillError[] errors;
    /// <summary>
    /// Null means ownership is unknown, either not yet read or reset after a critical store error;
    /// isFullVersion then queries Unibiller again.
    /// </summary>
    private bool? _fullVersion;
    private bool _ready;

    public static Biller instance {
		get {
			if (_instance == null) {
                GameObject o = new GameObject("_Biller");
				_instance = o.AddComponent<Biller>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// True only when an ANDROID_BILLING_UNAVAILABLE error was reported; other errors, or a null or
	/// empty list, give false.
	/// </summary>
	public bool isStoreConnectionProblem {
		get {
            if (errors != null && errors.Length > 0) {
                for (int i=0; i<errors.Length; i++) {
                    UnibillError error = errors[i];
                    if (error == UnibillError.ANDROID_BILLING_UNAVAILABLE) return true;
                }
            }
			return false;
		}
	}
	
	public bool isReady {
		get {
			return _ready;
		}
	}
	
	public string prize {
		get {
            return Unibiller.GetPurchasableItemById(PURCHASE_ID).localizedPriceString;
		}
	}
	
	public bool isFullVersion {
		get {
			if (_fullVersion == null) {
                _fullVersion = Unibiller.GetPurchaseCount(Unibiller.GetPurchasableItemById(PURCHASE_ID)) > 0;
			}
			return _fullVersion.Value;
		}
	}

    void Awake() {
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onPurchaseComplete += onPurchaseComplete;
        Unibiller.onPurchaseCancelled += onPurchaseCancelled;
        Unibiller.onPurchaseFailed += onPurchaseFailed;
    }
    
    void Start () {
         // After Awake
        Unibiller.Initialise();
    }

    /// <summary>
    /// Runs the callback at once if billing is ready; otherwise it is run once from onBillerReady.
    /// </summary>
    public void ensureReady(BoolDelegate callback) {
        if (_ready) {
            callback(isStoreConnectionProblem);
            return;
        }
        readyCallback = callback;
    }

    public void clearReadyCallback() {
        readyCallback = null;
    }

    private void onBillerReady(UnibillState result) {
        errors = Unibiller.Errors;
        if (result == UnibillState.SUCCESS || result == UnibillState.SUCCESS_WITH_ERRORS) {
            // Restore purchase on first time when store is ready, otherwise buying could fail
            if (!PlayerPrefs.HasKey(PREF_TRANSACTIONS_RESTORED)) {
                Unibiller.restoreTransactions(); // NOTE: this requires initialization
                // Setting the key right after the call limits the restore to the first successful
                // ready event on this device.
                PlayerPrefs.SetInt(PREF_TRANSACTIONS_RESTORED, 1);
            }
            _fullVersion = Unibiller.GetPurchaseCount(Unibiller.GetPurchasableItemById(PURCHASE_ID)) > 0;
        }
		else { // UnibillState.CRITICAL_ERROR
            _fullVersion = null;
		}
        // Ready is set even after a critical error, so waiting callers are still released and can
        // check isStoreConnectionProblem.
        _ready = true;
        if (readyCallback != null) {
            readyCallback(isStoreConnectionProblem);
            readyCallback = null;
        }
    }

	public void makePurchase() {
        // on iOS NGUI plane's collider stays under finger, this will make purchase
        // immediately after start
        StartCoroutine(doMakePurchase());
	}

    IEnumerator doMakePurchase() {
        yield return new WaitForSeconds(0.2f);
		Unibiller.initiatePurchase(Unibiller.GetPurchasableItemById(PURCHASE_ID));
    }

    private void onPurchaseComplete(PurchasableItem item) {
        // NOTE: item might return 0 ownership because Unibiller notifies ownership after updating observers
        _fullVersion = Unibiller.GetPurchaseCount(item) > 0;
    }

    private void onPurchaseCancelled(PurchasableItem item) {
        _fullVersion = Unibiller.GetPurchaseCount(item) > 0;
    }
    
    private void onPurchaseFailed(PurchasableItem item) {
        _fullVersion = Unibiller.GetPurchaseCount(item) > 0;
    }
	
}
