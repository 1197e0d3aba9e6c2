/*
 * Saves each achievement's progress in PlayerPrefs as a small JSON object, under a key made from
 * the achievement id plus a fixed suffix. AchievementStatus converts itself to and from that JSON.
 * SetAchievement writes it, GetAchievement reads it back, and MarkAchievementAsSentToGameCenter
 * chains the two to set one flag while keeping the stored percent. An id with no saved entry reads
 * back as 0 percent and not sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Achievements : MonoBehaviour {
	
	private const string PREFS_ACHIEVEMENT = "achievement";

	/// <summary>
	/// Returns the first id in the list, so changing the list's order changes this achievement.
	/// </summary>
	public static string THREE_BORDERS { get { return achievementIds[0]; } }

	private static readonly List<string> achievementIds = new List<string>(){
		"10",
	};
	public static List<string> AchievementIds {
		get { return achievementIds; }
	}
	
	public struct AchievementStatus
	{
		// Progress in percent.
		public float percentDone;
		
		// Has this data been once sent to GameCenter?
		public bool sentToGameCenter;
		
		public AchievementStatus(float progress)
		{
			percentDone = progress;
			sentToGameCenter = false;
		}
		public AchievementStatus(string json)
		{
			if(string.IsNullOrEmpty(json))
			{
				percentDone = 0;
				sentToGameCenter = false;
				return;
			}
			var data = (Hashtable)MiniJSON.jsonDecode(json);
			percentDone = 0f;
			// The value is read back through ToString, so if it fails to parse, TryParse leaves
			// percentDone at 0.
			float.TryParse(data["percent"].ToString(), out percentDone);
			// The cast needs the key to be present and to hold a boolean.
			sentToGameCenter = (bool)data["sentToGameCenter"];
		}
		public string ToJSON()
		{
			var tbl = new Hashtable();
			tbl["percent"] = percentDone;
			tbl["sentToGameCenter"] = sentToGameCenter;
			return MiniJSON.jsonEncode(tbl);
		}
	}
	
	public static void SetAchievement(string id, AchievementStatus status)
	{
		var json = status.ToJSON();
		// The key is the id followed by the suffix, so id "10" is stored under "10achievement".
		PlayerPrefs.SetString(id + PREFS_ACHIEVEMENT, json);
	}
	
	public static void MarkAchievementAsSentToGameCenter(string id)
	{
		var data = GetAchievement(id);
		data.sentToGameCenter = true;
		SetAchievement(id, data);
	}
	
	public static AchievementStatus GetAchievement(string id)
	{
		var json = PlayerPrefs.GetString(id + PREFS_ACHIEVEMENT);
		return new AchievementStatus(json);
	}
	
	public static string GetText(string id)
	{
		return "Three borders";
	}
}
