// Stand-in for the native bundle-info plugin. The installed app is the lite edition; the full edition is a
// separate paid app that only a test's own call to setBundleIdentifier may report.
public static class NSMainBundleBinding
{
	static string bundleIdentifier = AppConfig.MARKET_FULL_ID + "lite";

	public static string getBundleIdentifier ()
	{
		return bundleIdentifier;
	}

	public static string getBundleVersion ()
	{
		return typeof(NSMainBundleBinding).Assembly.GetName ().Version.ToString ();
	}

	public static void setBundleIdentifier (string identifier)
	{
		bundleIdentifier = identifier;
	}
}
