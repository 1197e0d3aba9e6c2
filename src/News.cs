/*
 * Keeps an in-memory list of news entries parsed from JSON stored in PlayerPrefs under "news". The
 * static constructor loads the list on first use, and Update saves new JSON, rebuilds the list and
 * then notifies Changed subscribers. The JSON is read as an object whose "news" key holds an array
 * of objects with date, link, story and title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class News
{
	public class Entry
	{
		public string date;
		public string link;
		public string story;
		public string title;	
	}

	public const string PLAYERPREFS_NEWS = "news";

	static List<Entry> entries;

	public static List<Entry> Entries
	{
		get
		{
			return entries;
		}
	}

	static News()
	{
		entries = new List<Entry>();
		RebuildEntries();
	}

	public delegate void ChangeHandler();

	public static ChangeHandler Changed;


	public static void Update(string json)
	{
		PlayerPrefs.SetString(PLAYERPREFS_NEWS, json);

		RebuildEntries();

		if (Changed != null)
		{
			Changed.Invoke();
		}
	}

	static void RebuildEntries()
	{
		string json = PlayerPrefs.GetString(PLAYERPREFS_NEWS, string.Empty);
		entries.Clear();

		// With no stored JSON the list stays empty.
		if (string.IsNullOrEmpty(json)) return;

		Hashtable hashtable = json.hashtableFromJson();
		ArrayList list = hashtable[PLAYERPREFS_NEWS] as ArrayList;

		foreach (Hashtable data in list)
		{
			Entry entry = new Entry();
			entry.date = data["date"] as string;
			entry.link = data["link"] as string;
			entry.story = data["story"] as string;
			entry.title = data["title"] as string;

			entries.Add(entry);
		}
	}
}
