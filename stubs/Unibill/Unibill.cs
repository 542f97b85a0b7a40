// A plain stand-in for the Unibill in-app purchase plug-in (a billing service that is not rebuilt).
// It reports ready at Initialise, owns nothing, and answers every purchase unpaid (cancelled).
// Only a test's own call to the test controls below may change what it reports.
using System;
using System.Collections.Generic;

public enum UnibillState {
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public enum UnibillError {
	BILLER_NOT_READY,
	ANDROID_BILLING_UNAVAILABLE,
	STOREKIT_BILLING_UNAVAILABLE,
	UNIBILL_MISSING_PRODUCT_ID
}

public class PurchasableItem {
	public string Id { get; private set; }
	/// <summary>The store's price text.</summary>
	public string localizedPriceString { get; private set; }

	public PurchasableItem(string id, string localizedPriceString) {
		Id = id;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller {
	private static readonly PurchasableItem[] catalogue = {
		new PurchasableItem("application.full_access", "$0.99")
	};
	private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
	private static UnibillError[] errors = new UnibillError[0];

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;

	/// <summary>The errors the store reported at initialisation; empty by default.</summary>
	public static UnibillError[] Errors {
		get { return errors; }
		set { errors = value ?? new UnibillError[0]; }
	}

	public static void Initialise() {
		if (!holdReady) reportReady();
	}

	public static PurchasableItem GetPurchasableItemById(string id) {
		return Array.Find(catalogue, item => item.Id == id);
	}

	public static int GetPurchaseCount(PurchasableItem item) {
		int count;
		return item != null && counts.TryGetValue(item.Id, out count) ? count : 0;
	}

	public static void restoreTransactions() {
		// Nothing was ever bought here, so nothing is restored.
	}

	public static void initiatePurchase(PurchasableItem item) {
		// Unpaid: the purchase is cancelled and the count stays as it is.
		if (onPurchaseCancelled != null) onPurchaseCancelled(item);
	}

	// ---- Test controls: only tests call these; the game and the host never do. ----

	/// <summary>When true, Initialise does not report; reportReady() does it later.</summary>
	public static bool holdReady;

	/// <summary>The state reported when ready (SUCCESS turns into SUCCESS_WITH_ERRORS when Errors is not empty).</summary>
	public static UnibillState state = UnibillState.SUCCESS;

	public static void reportReady() {
		UnibillState s = state == UnibillState.SUCCESS && errors.Length > 0 ? UnibillState.SUCCESS_WITH_ERRORS : state;
		if (onBillerReady != null) onBillerReady(s);
	}

	public static void setPurchaseCount(string id, int count) {
		counts[id] = count;
	}

	/// <summary>Clears the handlers and the test settings, as before the first game.</summary>
	public static void reset() {
		onBillerReady = null;
		onPurchaseComplete = null;
		onPurchaseCancelled = null;
		onPurchaseFailed = null;
		holdReady = false;
		state = UnibillState.SUCCESS;
		errors = new UnibillError[0];
		counts.Clear();
	}
}
