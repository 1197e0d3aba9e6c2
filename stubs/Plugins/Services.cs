// Stand-ins for the analytics (FlurryAndroid) and ad (TapjoyConnect) plugins, which print, and for the
// StoreKit product description.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
	public static void onStartSession (string apiKey) { Console.WriteLine ("Flurry session start"); }
	public static void onEndSession () { Console.WriteLine ("Flurry session end"); }
	public static void logEvent (string eventName) { Console.WriteLine ("Flurry event: " + eventName); }
	public static void logEvent (string eventName, bool isTimed) { Console.WriteLine ("Flurry event: " + eventName + (isTimed ? " (timed)" : "")); }

	public static void logEvent (string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Console.WriteLine ("Flurry event: " + eventName + " " + string.Join (", ", parameters) + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent (string eventName) { Console.WriteLine ("Flurry event end: " + eventName); }
}

public static class TapjoyConnect
{
	public static void init (string appId, string secretKey) { Console.WriteLine ("TapjoyConnect.init"); }
}

public class StoreKitProduct
{
	public string price;
	public string currencySymbol;
}
