// Stand-in for the in-app billing plugin. Billing answers supported; every purchase fails, unpaid, unless a
// test's own call to succeedNextPurchase says otherwise for the next one.
using System;

public static class IABAndroid
{
	static bool nextPurchaseSucceeds;

	public static void init (string publicKey)
	{
		Console.WriteLine ("IABAndroid.init");
	}

	public static void startCheckBillingAvailableRequest ()
	{
		IABAndroidManager.Raise (IABAndroidManager.billingSupportedEvent, true);
	}

	public static void purchaseProduct (string productId)
	{
		Console.WriteLine ("IABAndroid.purchaseProduct: " + productId);
		if (nextPurchaseSucceeds) {
			nextPurchaseSucceeds = false;
			IABAndroidManager.Raise (IABAndroidManager.purchaseSucceededEvent, productId);
		} else {
			IABAndroidManager.Raise (IABAndroidManager.purchaseFailedEvent, productId);
		}
	}

	public static void succeedNextPurchase ()
	{
		nextPurchaseSucceeds = true;
	}
}

public static class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<string, string> purchaseSignatureVerifiedEvent;

	internal static void Raise<T> (Action<T> handler, T value)
	{
		if (handler != null) {
			handler (value);
		}
	}
}
