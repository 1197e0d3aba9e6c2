// Stand-ins for the Facebook, Twitter and leaderboard plugins: signed out at first, the login dialog signs in
// and raises the success event, posts print their text and raise the dialog's success event.
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
	static bool signedIn;

	public static void init (string appId) { Console.WriteLine ("FacebookAndroid.init"); }
	public static bool isSessionValid () { return signedIn; }
	public static void logout () { signedIn = false; }

	public static void showLoginDialog ()
	{
		signedIn = true;
		if (FacebookAndroidManager.authDidSucceedEvent != null) {
			FacebookAndroidManager.authDidSucceedEvent ();
		}
	}

	/// <summary>
	/// Every dialog type succeeds, so the fail and cancel events are never raised here, though in
	/// the plugin the user can cancel or the dialog can fail.
	/// </summary>
	public static void showDialog (string dialogType, Dictionary<string, string> parameters)
	{
		Console.WriteLine ("Facebook " + dialogType + ": " + string.Join (", ", parameters));
		if (FacebookAndroidManager.dialogDidSucceedEvent != null) {
			FacebookAndroidManager.dialogDidSucceedEvent (dialogType);
		}
	}
}

public static class FacebookAndroidManager
{
	public static Action authDidSucceedEvent;
	public static Action<string> authDidFailEvent;
	public static Action<string> dialogDidSucceedEvent;
	public static Action<string> dialogDidFailEvent;
	public static Action dialogWasCancelledEvent;
}

public static class TwitterAndroid
{
	static bool signedIn;

	public static void init (string consumerKey, string consumerSecret) { Console.WriteLine ("TwitterAndroid.init"); }
	public static bool isLoggedIn () { return signedIn; }

	public static void showLoginDialog ()
	{
		signedIn = true;
		if (TwitterAndroidManager.loginDidSucceedEvent != null) {
			// A fixed user name is passed here, where the plugin passes the name of the account
			// that signed in.
			TwitterAndroidManager.loginDidSucceedEvent ("player");
		}
	}

	public static void postUpdate (string update)
	{
		Console.WriteLine ("Twitter status: " + update);
	}
}

public static class TwitterAndroidManager
{
	public static Action<string> loginDidSucceedEvent;
	public static Action<string> loginDidFailEvent;
}

public static class OpenFeintFacade
{
	static bool initialized, signedIn;
	public static string lastLeaderboardId;
	public static int lastScore;

	public static void Init (string appName, string productKey, string productSecret, string clientId)
	{
		initialized = true;
		signedIn = false;
		Console.WriteLine ("OpenFeintFacade.Init: " + appName);
	}

	public static bool isInitialized () { return initialized; }
	public static bool isUserLoggedIn () { return signedIn; }
	public static void OpenDashboard () { signedIn = true; }
	public static void LaunchLeaderboards () { Console.WriteLine ("OpenFeint leaderboards"); }
	public static void LaunchDashboardWithLeaderboardID (string leaderboardId) { Console.WriteLine ("OpenFeint leaderboard " + leaderboardId); }

	public static void SubmitScore (string leaderboardId, int score)
	{
		lastLeaderboardId = leaderboardId;
		lastScore = score;
		Console.WriteLine ("OpenFeint score " + leaderboardId + "=" + score);
	}
}
