/*
 * Passes each analytics call unchanged to the FlurryAndroid plugin, one method per plugin
 * overload; a timed event begun by logEvent with isTimed true is closed by endTimedEvent with the
 * same name.
 */
using System.Collections.Generic;

/// <summary>
/// The game's analytics calls, handed to the Flurry plugin.
/// </summary>
public static class FlurryWrapper
{
	public static void logEvent(string eventName)
	{
		FlurryAndroid.logEvent(eventName);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, isTimed);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}

	public static void endTimedEvent(string eventName)
	{
		FlurryAndroid.endTimedEvent(eventName);
	}
}
