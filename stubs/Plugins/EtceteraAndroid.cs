// Stand-in for the native alert plugin: alerts, prompts, web views and the review prompt print; the host
// answers through EtceteraAndroidManager, which raises the matching event.
using System;

public static class EtceteraAndroid
{
	/// <summary>
	/// Prints on every call, ignoring the launch and hour counts that the plugin waits out before
	/// it prompts.
	/// </summary>
	public static void askForReview (int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string updateUrl)
	{
		Console.WriteLine ("Review prompt: " + title);
	}

	public static void showAlert (string title, string message, string positiveButton)
	{
		Console.WriteLine ("Alert: " + title + ": " + message + " [" + positiveButton + "]");
	}

	public static void showAlert (string title, string message, string positiveButton, string negativeButton)
	{
		Console.WriteLine ("Alert: " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	/// <summary>
	/// The hint, default text and button labels are ignored, though the plugin's prompt shows them.
	/// </summary>
	public static void showAlertPrompt (string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
	{
		Console.WriteLine ("Prompt: " + title + ": " + message);
	}

	public static void showWebView (string title, string url)
	{
		Console.WriteLine ("Web view: " + title + " " + url);
	}
}

public static class EtceteraAndroidManager
{
	public static Action<string> alertButtonClickedEvent;
	public static Action<string> promptFinishedWithTextEvent;
	public static Action promptCancelledEvent;

	public static void alertButtonClicked (string positiveButton)
	{
		if (alertButtonClickedEvent != null) {
			alertButtonClickedEvent (positiveButton);
		}
	}

	public static void promptFinishedWithText (string text)
	{
		if (promptFinishedWithTextEvent != null) {
			promptFinishedWithTextEvent (text);
		}
	}

	public static void promptCancelled ()
	{
		if (promptCancelledEvent != null) {
			promptCancelledEvent ();
		}
	}
}
