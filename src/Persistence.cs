/*
 * Stores the game's save data in PlayerPrefs through static methods: per-level score records,
 * collected feathers, tier unlocks, shop unlocks, money, the equipped skin and several one-time
 * flags. Score records and money are saved together with an MD5 digest computed from the value and
 * the device identifier. When a read's digest does not match, that value is reset to zero. Level
 * locks are derived from score records, and feather counts drive the suit-part thresholds. ToJson
 * and FromJson copy the stored strings, digests included, to and from one JSON snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class Persistence
{
	private const string PREFS_TIMES_BEFORE_SHOPATTRACT	= "timesBeforeShopAttract";
	private const string PREFS_SEEN_INTRO				= "seenIntro";
	private const string PREFS_EQUIPSKIN				= "equippedSkin";
	/// <summary>
	/// Money is stored under this key as a signed string rather than a plain int; SetMoney
	/// describes the layout.
	/// </summary>
	private const string PREFS_MONEY					= "featherHash";
	private const string PREFS_SHOPITEM_UNLOCKED		= "shopItemUnlocked";
	private const string PREFS_TIER_UNLOCK_SHOWN		= "tierUnlockShowm";
	private const string PREFS_TIER_UNLOCKED			= "tierUnlocked";
	private const string PREFS_LEVELSTATUS				= "levelStatus";
	private const string PREFS_NEWSLETTER_SUBSCRIBED	= "newsLetterSubscribed";
	private const string PREFS_UNLOCKED_FEATHERS		= "unlockedFeathers";
	private const string PREFS_TOTAL_UNLOCKED_FEATHERS	= "numUnlockedFeathers";
	private const string PREFS_SUIT_PART_PENDING		= "featherSuitPartPending";
	private const string PREFS_NEW_VERSION				= "NewVersion";
	
	#region Inner classes
	
	public delegate void ChangeHandler();
	
	/// <summary>
	/// Holds a level's best score, its medal count, and whether the score still awaits upload to
	/// GC. It round-trips through JSON in which every value is a string.
	/// </summary>
	public class ScoreStatus
	{
		public int bestScore;
		public int medals;
		public bool pendingUploadToGC;
		
		/// <summary>
		/// Null or empty JSON yields a zeroed status. Otherwise the score is floored at 0 and
		/// medals are clamped to 0..3, so a stored 5 reads back as 3. The pendingGC key is
		/// optional, and a value that TryParse cannot read leaves the flag false.
		/// </summary>
		public ScoreStatus(string json)
		{
			bestScore = 0;
			medals = 0;
			pendingUploadToGC = false;
			
			if (string.IsNullOrEmpty(json)) return;
			
			Hashtable hashtable = MiniJSON.jsonDecode(json) as Hashtable;
			this.bestScore = Mathf.Max(int.Parse(hashtable["score"].ToString()), 0);
			this.medals = Mathf.Clamp(int.Parse(hashtable["medals"].ToString()), 0, 3);
			if (hashtable.ContainsKey("pendingGC"))
			{
				bool.TryParse(hashtable["pendingGC"].ToString(), out pendingUploadToGC);
			}
		}
		
		/// <summary>
		/// Writes the numbers and the flag as strings, for example "1200", "2" and "False". That is
		/// why the constructor parses via ToString, and bool.TryParse accepts the capitalized
		/// "False".
		/// </summary>
		public string ToJSON()
		{
			Hashtable hashtable = new Hashtable();
			hashtable["score"] = this.bestScore.ToString();
			hashtable["medals"] = this.medals.ToString();
			hashtable["pendingGC"] = this.pendingUploadToGC.ToString();
			return MiniJSON.jsonEncode(hashtable);
		}
	}
	
	#endregion
	
	public static ChangeHandler OnChanged;
	
	#region Feathers

	/// <summary>
	/// Totals of unlocked feathers at which a new suit part is earned. The last entry is the sum of
	/// featherCount over all tiers, computed once when the class is first used.
	/// </summary>
	public static readonly int[] SUIT_PART_THRESHOLDS;

	static Persistence()
	{
		int numFeathers = 0;
		foreach (var tier in DataScript.Tiers)
		{
			numFeathers += tier.featherCount;
		}
		SUIT_PART_THRESHOLDS = new int[] { 25, 100, 250, numFeathers };
	}
	
	
	/// <summary>
	/// Returns the MD5 digest as 32 lowercase hex characters: 16 bytes, each padded to two digits.
	/// The hashed buffer includes the device identifier's bytes, so a value signed on one device
	/// normally fails verification on another.
	/// </summary>
	static string GetMd5Hash(string input, byte salt)
	{
		var utf8 = new UTF8Encoding();
		byte[] inputBytes = utf8.GetBytes(input);
		byte[] featherBytes = ApplyFeather(salt);
		byte[] deviceId = utf8.GetBytes(SystemInfo.deviceUniqueIdentifier);
		var inputAndFeatherBytes = new byte[inputBytes.Length + featherBytes.Length + deviceId.Length];
		
		for (int i = 0; i < inputBytes.Length; ++i)
		{
		    inputAndFeatherBytes[i] = inputBytes[i];
		}
		
		for (int i = 0; i < featherBytes.Length; ++i)
		{
		    inputAndFeatherBytes[inputBytes.Length + i] = featherBytes[i];
		}
		
		for (int i = 0; i < deviceId.Length; ++i)
		{
		    inputAndFeatherBytes[inputBytes.Length + i] = deviceId[i];
		}
		
		var md5Provider = new MD5CryptoServiceProvider();
		byte[] hash = md5Provider.ComputeHash(inputAndFeatherBytes);
		
		string result = String.Empty;
		for (int i = 0; i < hash.Length; ++i)
		{
			result += Convert.ToString(hash[i], 16).PadLeft(2, '0');
		}
		return result.PadLeft(32, '0');
	}

	static bool VerifyMd5Hash(string input, string hash, byte salt)
	{
		string hashOfInput = GetMd5Hash(input, salt);
		
		// Hex case is ignored, so an uppercase copy of the digest still verifies.
		var stringComparer = StringComparer.OrdinalIgnoreCase;
		if (stringComparer.Compare(hashOfInput, hash) == 0)
		{
			return true;
		}
		return false;
	}
	
	#endregion
	
	#region Unlocking levels/tiers

	/// <summary>
	/// Rewrites the record only when the pending flag is set, so repeated calls after the first
	/// write nothing.
	/// </summary>
	public static void MarkScoreAsSentToGC(int tierIndex, int levelIndex)
	{
		var status = Persistence.GetScoreStatus(tierIndex, levelIndex);
		if (status.pendingUploadToGC)
		{
			status.pendingUploadToGC = false;
			Persistence.SetScoreStatus(tierIndex, levelIndex, status);
		}
	}

	public static bool LevelHasBeenPlayed(int tierIndex, int levelIndex)
	{
		var status = Persistence.GetScoreStatus(tierIndex, levelIndex);
		// A best score of 0 counts as unplayed, so level locking treats a zero-score finish the
		// same as never playing.
		return status.bestScore > 0;
	}
	
	public static ScoreStatus GetScoreStatus(int tierIndex, int levelIndex)
	{
		// String only contains bytes from the acceptable json results, so this
		// following substring will be okay.
		string statusString = PlayerPrefs.GetString(GetStatusKey(tierIndex, levelIndex));
		// A missing key returns a zeroed status without writing anything.
		if (String.IsNullOrEmpty(statusString))
		{
			return new ScoreStatus(null);
		}

		// Expects the layout written by SetScoreStatus: JSON, then "_", then 32 hex digits.
		// Dropping the last 33 characters leaves the JSON, and the last 32 are the digest.
		string status = statusString.Substring(0, statusString.Length - 32 - 1);
		string signature = statusString.Substring(statusString.Length - 32);
		if (!Persistence.VerifyMd5Hash(status, signature, 5)) 
		{
			ScoreStatus defaultLevelStatus = new ScoreStatus(null);
			// A failed check overwrites the stored record with the zeroed status, so later reads
			// verify and return zeros.
			Persistence.SetScoreStatus(tierIndex, levelIndex, defaultLevelStatus);
			return defaultLevelStatus;
		}

		return new ScoreStatus(status);
	}
	
	public static void SetScoreStatus(int tierIndex, int levelIndex, ScoreStatus status)
	{
		string statusJSON = status.ToJSON();
		string hash = GetMd5Hash(statusJSON, 5);
		PlayerPrefs.SetString(GetStatusKey(tierIndex, levelIndex), statusJSON + "_" + hash);
	}
	
	public static List<int> GetUnlockedFeathers()
	{
		string unlockedFeathersString = PlayerPrefs.GetString(PREFS_UNLOCKED_FEATHERS);
		
		var result = new List<int>();
		var list = MiniJSON.jsonDecode(unlockedFeathersString) as ArrayList;
		if (list != null)
		{
			// Decoded numbers are doubles, so each is cast back to an int id. When the stored text
			// does not decode to a list, the result is empty.
			foreach (double d in list)
			{
				result.Add((int)d);
			}
		}
		return result;
	}
	
	public static int GetTotalUnlockedFeathers()
	{
		return PlayerPrefs.GetInt(PREFS_TOTAL_UNLOCKED_FEATHERS);
	}
	
	/// <summary>
	/// The first read records 1 if no feathers are unlocked yet and 0 otherwise. Later reads return
	/// that recorded answer even after feathers are collected.
	/// </summary>
	public static bool IsNewVersion
	{
		get
		{
			if (!PlayerPrefs.HasKey(PREFS_NEW_VERSION))
			{
				// first time playing this game, so you are new to it
				PlayerPrefs.SetInt(PREFS_NEW_VERSION, GetTotalUnlockedFeathers() == 0 ? 1 : 0);
			}
			
			return PlayerPrefs.GetInt(PREFS_NEW_VERSION) == 1;
		}
	}
	
	/// <summary>
	/// Merges the collected ids into the stored set without duplicates. For example, 20 stored ids
	/// plus 12 new ids, 2 of them already known, gives 30.
	/// </summary>
	public static void UpdateUnlockedFeathers(List<int> collectedFeathers)
	{
		var existingFeathers = Persistence.GetUnlockedFeathers();
		
		int prevNumFeathers = existingFeathers.Count;
		foreach (int feather in collectedFeathers)
		{
			if (!existingFeathers.Contains(feather))
			{
				existingFeathers.Add(feather);
			}
		}
		int newNumFeathers = existingFeathers.Count;
		
		// Each threshold this call crosses, such as 25 when the count goes from 20 to 30, sets the
		// pending suit-part flag; this method never clears it.
		foreach (var threshold in SUIT_PART_THRESHOLDS)
		{
			if (prevNumFeathers < threshold && newNumFeathers >= threshold)
			{
				Persistence.SetFeatherSuitPartPending(true);
			}
		}
		
		string updatedUnlockedFeathers = MiniJSON.jsonEncode(new ArrayList(existingFeathers));
		PlayerPrefs.SetString(PREFS_UNLOCKED_FEATHERS, updatedUnlockedFeathers);
		PlayerPrefs.SetInt(PREFS_TOTAL_UNLOCKED_FEATHERS, existingFeathers.Count);
	}
	
	public static bool IsTierLocked(int tierIndex)
	{
		// Tier 0 is always open. Other tiers are locked until a key such as "2tierUnlocked" holds
		// a nonzero value.
		if (tierIndex == 0) return false;
		
		return PlayerPrefs.GetInt(tierIndex + PREFS_TIER_UNLOCKED, 0) == 0;
	}
	
	public static void UnlockTier(int tierIndex)
	{
		PlayerPrefs.SetInt(tierIndex + PREFS_TIER_UNLOCKED, 1);
	}
	
	public static int GetFirstUnplayedLevel(int tierIndex)
	{
		var tier = DataScript.Tiers[tierIndex];
		
		for (int i = 0; i < tier.levels.Count; ++i)
		{
			if (!LevelHasBeenPlayed(tierIndex, i))
			{
				return i;
			}
		}
		
		// When every level has a score the last index is returned, and a tier with no levels gives
		// -1.
		return tier.levels.Count - 1;
	}

	public static void EraseAll()
	{
		PlayerPrefs.DeleteAll();
	}
	
	public static bool IsLevelLocked(int tierIndex, int levelIndex)
	{
		if (IsTierLocked(tierIndex)) return true;
		
		// Example: with levels 0 and 1 scored, level 2 is the first unplayed one, so 2 is playable
		// and 3 onward are locked.
		return (levelIndex > GetFirstUnplayedLevel(tierIndex));
	}
	
	public static bool HasTierUnlockBeenShown(int tierIndex)
	{
		return PlayerPrefs.GetInt(tierIndex + PREFS_TIER_UNLOCK_SHOWN, 0) != 0;
	}
	
	public static void MarkTierUnlockHasBeenShown(int tierIndex)
	{
		PlayerPrefs.SetInt(tierIndex + PREFS_TIER_UNLOCK_SHOWN, 1);
	}
	
	public static void UnlockAllLevels()
	{
		for (int tierIdx = 0; tierIdx < DataScript.Tiers.Count; ++tierIdx)
		{
			UnlockTier(tierIdx);
			// Writes a score of 1000 for indices 0 to 8 of each tier, so those levels count as
			// played.
			for (int level = 0; level < 9; ++level)
			{
				ScoreStatus status = new ScoreStatus(null);
				status.bestScore = 1000;
				status.medals = 0;
				status.pendingUploadToGC = false;
				SetScoreStatus(tierIdx, level, status);
			}
		}
	}

	
	/// <summary>
	/// Keeps the higher score and the higher medal count independently. It always marks the record
	/// as pending upload, even when nothing improved.
	/// </summary>
	public static void ImproveLevelStats(int tierIndex, int levelIndex, int score, int medals)
	{
		ScoreStatus status = GetScoreStatus(tierIndex, levelIndex);
		status.bestScore = Math.Max(score, status.bestScore);
		status.medals = Math.Max(medals, status.medals);
		status.pendingUploadToGC = true;
		SetScoreStatus(tierIndex, levelIndex, status);
	}

	private static void RaiseChanged()
	{
		if (OnChanged != null)
		{
			OnChanged.Invoke();
		}
	}
	
	#endregion
	
	
	#region shop
	/// <summary>
	/// Each level is a separate shop item named by the id plus the level number. Returns the
	/// highest unlocked level in 1..maxLevels, or 0 if none: unlocking "boost1" and "boost3" gives
	/// 3.
	/// </summary>
	public static int GetShopItemLevel(string id, int maxLevels)
	{
		int result = 0;
		
		for (int i = 1; i <= maxLevels; ++i)
		{
			if (Persistence.IsShopItemUnlocked(id + i))
			{
				result = Math.Max(i, result);
			}
		}
		
		return result;
	}
	
	public static void UnlockShopItemLevel(string id, int level)
	{
		UnlockShopItem(id + level);
	}
	
	public static int GetMoney()
	{
		var hashed = PlayerPrefs.GetString(PREFS_MONEY);
		if (string.IsNullOrEmpty(hashed))
		{
			return 0;
		}
		
		// Uses the layout from SetMoney: the digest's first 16 characters, the decimal value, then
		// its last 16. For a stored value of 250 this takes "250" and joins the two 16-character
		// halves back into the signature.
		string money = hashed.Substring(16, hashed.Length - 32);
		string signature = hashed.Substring(0, 16) + hashed.Substring(hashed.Length - 16);
		if (!Persistence.VerifyMd5Hash(money, signature, 17)) 
		{
			// A mismatch stores 0 without raising OnChanged.
			SetMoney(0, false);
			return 0;
		}
		
		// A value that verifies but cannot be parsed reads as 0, and storage is left unchanged.
		try
		{
			return int.Parse(money);
		}
		catch (Exception)
		{
			return 0;
		}
		
	}
	
	public static void SetMoney(int value)
	{
		SetMoney(value, true);
	}
	
	public static void SetMoney(int value, bool raiseChanged)
	{
		string moneyString = value.ToString();
		string hash = GetMd5Hash(moneyString, 17);
		
		// Splits the digest (salt 17) into halves around the decimal value, the layout that
		// GetMoney reverses.
		PlayerPrefs.SetString(PREFS_MONEY, hash.Substring(0, 16) + moneyString + hash.Substring(16));
		
		if (raiseChanged)
		{
			RaiseChanged();
		}
	}
	
	/// <summary>
	/// The new total is GetMoney plus the value, so a balance that fails verification counts as 0
	/// before the addition.
	/// </summary>
	public static void AddMoney(int value)
	{
		SetMoney(GetMoney() + value);
	}
	
	public static bool IsShopItemUnlocked(string identifier)
	{
		return (PlayerPrefs.GetInt(identifier + PREFS_SHOPITEM_UNLOCKED, 0) != 0);
	}
	
	public static void UnlockShopItem(string identifier)
	{
		PlayerPrefs.SetInt(identifier + PREFS_SHOPITEM_UNLOCKED, 1);
		RaiseChanged();
	}
	
	public static bool IsSkinEquipped(string identifier)
	{
		return String.Compare(EquippedSkin(), identifier) == 0;
	}
	
	public static void EquipSkin(string identifier)
	{
		PlayerPrefs.SetString(PREFS_EQUIPSKIN, identifier);
		RaiseChanged();
	}
	
	public static string EquippedSkin()
	{
		string skin = PlayerPrefs.GetString(PREFS_EQUIPSKIN, String.Empty);
		return skin;
	}
	
	/// <summary>
	/// For example, tier 1 and level 4 give the key "1:4levelStatus".
	/// </summary>
	private static string GetStatusKey(int tierIndex, int levelIndex)
	{
		return tierIndex + ":" + levelIndex + PREFS_LEVELSTATUS;
	}
	
	#endregion
	
	public static bool HasNewsLetterBeenSubscribed()
	{
		return PlayerPrefs.GetInt(PREFS_NEWSLETTER_SUBSCRIBED, 0) != 0;
	}
	
	/// <summary>
	/// Returns true as soon as one feather id listed for the level is missing from the unlocked
	/// ids.
	/// </summary>
	public static bool AnyUniqueFeathersLeftInLevel(int tier, int level)
	{
		var levelInfo = DataScript.GetLevelInfo(tier, level);
		var unlockedFeahers = Persistence.GetUnlockedFeathers();
		foreach (int id in levelInfo.featherIds)
		{
			if (!unlockedFeahers.Contains(id))
			{
				return true;
			}
		}
		return false;
	}
	
	public static void SetNewsLetterHasBeenSubscribed()
	{
		PlayerPrefs.SetInt(PREFS_NEWSLETTER_SUBSCRIBED, 1);
	}
	
	public static void SetIntroHasBeenSeen()
	{
		PlayerPrefs.SetInt(PREFS_SEEN_INTRO, 1);
	}
	
	public static bool HasIntroBeenSeen()
	{
		return (PlayerPrefs.GetInt(PREFS_SEEN_INTRO, 0) != 0);
	}

	// Feather suit
	public static bool IsNewFeatherSuitPartPending()
	{
		return PlayerPrefs.GetInt(PREFS_SUIT_PART_PENDING, 0) != 0;
	}

	public static void SetFeatherSuitPartPending(bool value)
	{
		PlayerPrefs.SetInt(PREFS_SUIT_PART_PENDING, value ? 1 : 0);
	}
	
	public static int GetTimesLeftBeforeShopAttract()
	{
		return PlayerPrefs.GetInt(PREFS_TIMES_BEFORE_SHOPATTRACT, 0);
	}
	
	public static void SetTimesLeftBeforeShopAttract(int value)
	{
		PlayerPrefs.SetInt(PREFS_TIMES_BEFORE_SHOPATTRACT, value);
	}
	
	/// <summary>
	/// Counts the thresholds reached, where reaching one means having at least that many. With 120
	/// feathers, 25 and 100 are reached but 250 is not, giving 2; reaching every threshold gives 4.
	/// </summary>
	public static int GetNumFeatherSuitParts()
	{
		int numFeathers = GetTotalUnlockedFeathers();
		for (int i = 0; i < Persistence.SUIT_PART_THRESHOLDS.Length; ++i)
		{
			if (numFeathers < Persistence.SUIT_PART_THRESHOLDS[i])
			{
				return i;
			}
		}
		return Persistence.SUIT_PART_THRESHOLDS.Length;
	}
	
	/// <summary>
	/// Returns five bytes with the given value in the middle and zeros on either side.
	/// </summary>
	static byte[] ApplyFeather(byte feather)
	{
		var applied = new byte[]
		  {
			0x00,
			0x00,
			feather,
			0x00,
			0x00
		  };
		return applied;
	}


	
	// Return json serialized result.
	public static string ToJson(ShopItemDatabase shopItemDatabase)
	{
		// Values are copied exactly as stored, so ints become strings and the score and money
		// entries keep their digests.
		Hashtable result = new Hashtable();
		
		result[Persistence.PREFS_UNLOCKED_FEATHERS] = PlayerPrefs.GetString(PREFS_UNLOCKED_FEATHERS);
		result[PREFS_TOTAL_UNLOCKED_FEATHERS] = PlayerPrefs.GetInt(PREFS_TOTAL_UNLOCKED_FEATHERS).ToString();
		if (PlayerPrefs.HasKey(PREFS_NEW_VERSION))
		{
			result[PREFS_NEW_VERSION] = PlayerPrefs.GetInt(PREFS_NEW_VERSION).ToString();
		}
		
		// Store the unlocked tiers and levels
		for (int i = 0; i < DataScript.Tiers.Count; ++i)
		{
			result[i + Persistence.PREFS_TIER_UNLOCKED] = PlayerPrefs.GetInt(i + Persistence.PREFS_TIER_UNLOCKED, 0).ToString();
			result[i + Persistence.PREFS_TIER_UNLOCK_SHOWN] = PlayerPrefs.GetInt(i + Persistence.PREFS_TIER_UNLOCK_SHOWN, 0).ToString();
			var tier = DataScript.Tiers[i];
			for (int j = 0; j < tier.levels.Count; ++j)
			{
				var statusKey = Persistence.GetStatusKey(i, j);
				result[statusKey] = PlayerPrefs.GetString(statusKey);
			}
		}


		result[PREFS_MONEY] = PlayerPrefs.GetString(PREFS_MONEY);
		result[PREFS_NEWSLETTER_SUBSCRIBED] = PlayerPrefs.GetInt(PREFS_NEWSLETTER_SUBSCRIBED, 0).ToString();
		result[PREFS_SEEN_INTRO] = PlayerPrefs.GetInt(PREFS_SEEN_INTRO, 0).ToString();
		result[PREFS_SUIT_PART_PENDING] = PlayerPrefs.GetInt(PREFS_SUIT_PART_PENDING, 0).ToString();
		result[PREFS_TIMES_BEFORE_SHOPATTRACT] = PlayerPrefs.GetInt(PREFS_TIMES_BEFORE_SHOPATTRACT, 0).ToString();
		result[PREFS_EQUIPSKIN] = PlayerPrefs.GetString(PREFS_EQUIPSKIN, String.Empty);
		
		// Store ownership and state of our items
		if (shopItemDatabase != null)
		{
			var items = new List<ShopItemDatabase.ShopItem>(shopItemDatabase.skins);
			items.AddRange(shopItemDatabase.extras);
			
			ArrayList unlockedItems = new ArrayList();
			foreach (var item in items)
			{
				// Skin, BuyCoins and GetFeathers items export their identifier when unlocked.
				// UnlockInLevels items export each unlocked identifier-plus-level for levels 1 to
				// NUM_ITEM_LEVELS, and any other type exports nothing.
				switch (item.type)
				{
				case ShopItemDatabase.ShopItemType.Skin:
				case ShopItemDatabase.ShopItemType.BuyCoins:
				case ShopItemDatabase.ShopItemType.GetFeathers:
					if (Persistence.IsShopItemUnlocked(item.uniqueIdentifier))
					{
						unlockedItems.Add(item.uniqueIdentifier);
					}
					break;
				case ShopItemDatabase.ShopItemType.UnlockInLevels:
					for (int i = 1; i <= AppConfig.NUM_ITEM_LEVELS; ++i)
					{
						if (Persistence.IsShopItemUnlocked(item.uniqueIdentifier + i))
						{
							unlockedItems.Add(item.uniqueIdentifier + i);
						}
					}
					break;
				}
			}
			// This key exists only when a database was given, which is why FromJson falls back to
			// an empty list.
			result[PREFS_SHOPITEM_UNLOCKED] = unlockedItems;
		}
		
		return MiniJSON.jsonEncode(result);
	}
	
	// Return true for success.
	public static bool FromJson(string json)
	{
		try
		{
			// Every key except the version flag and the shop list must be present and parseable; a
			// missing one throws inside the try.
			var hashtable = MiniJSON.jsonDecode(json) as Hashtable;
			
			if (hashtable.ContainsKey(PREFS_NEW_VERSION))
			{
				PlayerPrefs.SetInt(PREFS_NEW_VERSION, int.Parse(hashtable[PREFS_NEW_VERSION].ToString()));
			}
			
			// The feather list is restored as nested JSON text, the same string ToJson copied out.
			PlayerPrefs.SetString(Persistence.PREFS_UNLOCKED_FEATHERS, hashtable[Persistence.PREFS_UNLOCKED_FEATHERS].ToString());
			PlayerPrefs.SetInt(Persistence.PREFS_TOTAL_UNLOCKED_FEATHERS, int.Parse(hashtable[Persistence.PREFS_TOTAL_UNLOCKED_FEATHERS].ToString()));
			
			// Handle the unlocked tiers and levels
			for (int i = 0; i < DataScript.Tiers.Count; ++i)
			{
				// Keys are looked up for the tier and level counts of the current data, so a
				// snapshot with fewer tiers or levels throws here.
				PlayerPrefs.SetInt(i + Persistence.PREFS_TIER_UNLOCKED, int.Parse(hashtable[i + Persistence.PREFS_TIER_UNLOCKED].ToString()));
				PlayerPrefs.SetInt(i + Persistence.PREFS_TIER_UNLOCK_SHOWN, int.Parse(hashtable[i + Persistence.PREFS_TIER_UNLOCK_SHOWN].ToString()));
				var tier = DataScript.Tiers[i];
				for (int j = 0; j < tier.levels.Count; ++j)
				{
					PlayerPrefs.SetString(Persistence.GetStatusKey(i, j), hashtable[Persistence.GetStatusKey(i, j)].ToString());
				}
			}


			// Store our money.
			PlayerPrefs.SetString(Persistence.PREFS_MONEY, hashtable[Persistence.PREFS_MONEY].ToString());

			PlayerPrefs.SetInt(Persistence.PREFS_NEWSLETTER_SUBSCRIBED, int.Parse(hashtable[PREFS_NEWSLETTER_SUBSCRIBED].ToString()));
			PlayerPrefs.SetInt(Persistence.PREFS_SEEN_INTRO, int.Parse(hashtable[PREFS_SEEN_INTRO].ToString()));
			PlayerPrefs.SetInt(Persistence.PREFS_SUIT_PART_PENDING, int.Parse(hashtable[PREFS_SUIT_PART_PENDING].ToString()));
			PlayerPrefs.SetInt(Persistence.PREFS_TIMES_BEFORE_SHOPATTRACT, int.Parse(hashtable[PREFS_TIMES_BEFORE_SHOPATTRACT].ToString()));
			PlayerPrefs.SetString(PREFS_EQUIPSKIN, hashtable[PREFS_EQUIPSKIN].ToString());
			
			// Store ownership of our items
			// An export made without a shop database has no item list.
			var shopItemUnlocked = hashtable[PREFS_SHOPITEM_UNLOCKED] as ArrayList ?? new ArrayList();
			// Unlocks are only added, so items already unlocked on this device stay unlocked.
			foreach (string shopItemIdentifier in shopItemUnlocked)
			{
				PlayerPrefs.SetInt(shopItemIdentifier + PREFS_SHOPITEM_UNLOCKED, 1);
			}
			
			return true;
		}
		catch (Exception)
		{
			// Any failure, including one after some keys were already written, erases all
			// PlayerPrefs and not just the values restored so far.
			Persistence.EraseAll();
			return false;
		}
	}
}
