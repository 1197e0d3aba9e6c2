/// <summary>
/// Holds the app's static settings. Most values are picked on each access by reading the running
/// bundle identifier and switching over the known identifiers, and any identifier not listed gets
/// an empty string. Nothing is cached, so every property call asks the native binding again. The
/// four identifiers split into full and lite builds, each with an HD variant, and every switch
/// decides which of these variants gets a value.
/// </summary>
public class AppConfig
{
	public static bool ALLOW_RESET = false;

	public static string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	public static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";

	public static string PROVISIONING_TYPE = "appstore";

	public static string MARKET_FULL_ID = "com.talmerix.eggpunch";
	public static string GAME_WEB_PAGE = "http://www.game-homepage.example";
	
	public static int NUM_ITEM_LEVELS = 5;

	public static bool IS_LITE {
		get {
			string bundleId = NSMainBundleBinding.getBundleIdentifier();
			// True only for the two lite identifiers; either HD or non-HD lite counts.
			return bundleId == "com.talmerix.eggpunchlite" || bundleId == "com.talmerix.eggpunchhdlite";
		}
	}
	/// <summary>
	/// Gives each of the four builds its own prefix, so each build looks up its own product ids.
	/// </summary>
	public static string STOREKIT_PREFIX {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "egg_punch_lite_";
				case "com.talmerix.eggpunchhdlite": return "egg_punch_hd_lite_";
				case "com.talmerix.eggpunch": return "egg_punch_";
				case "com.talmerix.eggpunchhd": return "egg_punch_hd_";
				default: return string.Empty;
			}
		}
	}
	
	public static string DEVELOPER_PUBLIC_KEY = "YOUR_DEVELOPER_PUBLIC_KEY";

	/// <summary>
	/// Only the two non-HD identifiers have tables, so HD builds always get an empty string. A
	/// tierIndex of 99 is a special case with its own id. Any other index must be 0 to 5 to fit the
	/// six-entry arrays; outside that range, the array access throws IndexOutOfRangeException. For
	/// example, tier 2 on the full build returns the third entry of normalLeaderboards.
	/// </summary>
	public static string GET_LEADERBOARD_ID(int tierIndex) {
		switch (NSMainBundleBinding.getBundleIdentifier()) {
			case "com.talmerix.eggpunch":
				string[] normalLeaderboards = {"1108317", "1108327", "1108337", "1108307", "1108347", "1108357"};
				if (tierIndex == 99)
					return "1107807";
				return normalLeaderboards[tierIndex];
			case "com.talmerix.eggpunchlite":
				string[] liteLeaderboards = {"1108817", "1108827", "1108837", "1108847", "1108857", "1108867"};
				if (tierIndex == 99)
					return "1109037";
				return liteLeaderboards[tierIndex];
			default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns exactly the same string as STOREKIT_PREFIX for each identifier.
	/// </summary>
	public static string GAMEKIT_PREFIX {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "egg_punch_lite_";
				case "com.talmerix.eggpunchhdlite": return "egg_punch_hd_lite_";
				case "com.talmerix.eggpunch": return "egg_punch_";
				case "com.talmerix.eggpunchhd": return "egg_punch_hd_";
				default: return string.Empty;
			}
		}
	}

	public static string ITUNES_ID {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "YOUR_ITUNES_ID_LITE";
				case "com.talmerix.eggpunchhdlite": return "YOUR_ITUNES_ID_HD_LITE";
				case "com.talmerix.eggpunch": return "YOUR_ITUNES_ID";
				case "com.talmerix.eggpunchhd": return "YOUR_ITUNES_ID_HD";
				default: return string.Empty;
			}
		}
	}

	/// <summary>
	/// This property and the ones below list only the non-HD identifiers, so both HD builds fall
	/// through to an empty string.
	/// </summary>
	public static string TAPJOY_APP_ID {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "YOUR_TAPJOY_APP_ID_LITE";
				case "com.talmerix.eggpunch": return "YOUR_TAPJOY_APP_ID";
				default: return string.Empty;
			}
		}
	}
	
	public static string TAPJOY_APP_SECRET {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "YOUR_TAPJOY_APP_SECRET_LITE";
				case "com.talmerix.eggpunch": return "YOUR_TAPJOY_APP_SECRET";
				default: return string.Empty;
			}
		}
	}
	
	public static string FLURRY_ID {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunchlite": return "YOUR_FLURRY_ID_LITE";
				case "com.talmerix.eggpunch": return "YOUR_FLURRY_ID";
				default: return string.Empty;
			}
		}
	}

	public static string OPENFEINT_CLIENT_ID {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunch": return "YOUR_OPENFEINT_CLIENT_ID";
				case "com.talmerix.eggpunchlite": return "YOUR_OPENFEINT_CLIENT_ID_LITE";
				default: return string.Empty;
			}
		}
	}

	public static string OPENFEINT_PRODUCT_KEY {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunch": return "YOUR_OPENFEINT_PRODUCT_KEY";
				case "com.talmerix.eggpunchlite": return "YOUR_OPENFEINT_PRODUCT_KEY_LITE";
				default: return string.Empty;
			}
		}
	}

	public static string OPENFEINT_PRODUCT_SECRET {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunch": return "YOUR_OPENFEINT_PRODUCT_SECRET";
				case "com.talmerix.eggpunchlite": return "YOUR_OPENFEINT_PRODUCT_SECRET_LITE";
				default: return string.Empty;
			}
		}
	}

	/// <summary>
	/// Maps the two non-HD identifiers to readable app names and gives every other build an empty
	/// name.
	/// </summary>
	public static string OPENFEINT_APP_NAME {
		get {
			switch (NSMainBundleBinding.getBundleIdentifier()) {
				case "com.talmerix.eggpunch": return "Egg Punch";
				case "com.talmerix.eggpunchlite": return "Egg Punch Lite";
				default: return string.Empty;
			}
		}
	}
}
