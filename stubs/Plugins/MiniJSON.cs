// Stand-in for the MiniJSON class bundled with the plugins: JSON to Hashtable, ArrayList, string, double, bool
// or null and back, with the parsing and writing handed to LitJson. Malformed text decodes to null.
using System;
using System.Collections;
using LitJson;

public static class MiniJSON
{
	public static object jsonDecode (string json)
	{
		try {
			return FromData (JsonMapper.ToObject (json));
		} catch (Exception) {
			return null;
		}
	}

	static object FromData (JsonData data)
	{
		if (data == null) {
			return null;
		}
		if (data.IsObject) {
			Hashtable table = new Hashtable ();
			foreach (string key in data.Keys) {
				table[key] = FromData (data[key]);
			}
			return table;
		}
		if (data.IsArray) {
			ArrayList list = new ArrayList ();
			foreach (JsonData item in data) {
				list.Add (FromData (item));
			}
			return list;
		}
		if (data.IsString) {
			return (string)data;
		}
		if (data.IsBoolean) {
			return (bool)data;
		}
		if (data.IsInt) {
			return (double)(int)data;
		}
		if (data.IsLong) {
			return (double)(long)data;
		}
		return (double)data;
	}

	public static string jsonEncode (object json)
	{
		JsonWriter writer = new JsonWriter ();
		Write (writer, json);
		return writer.ToString ();
	}

	static void Write (JsonWriter writer, object value)
	{
		if (value == null) {
			writer.Write (null);
		} else if (value is string) {
			writer.Write ((string)value);
		} else if (value is bool) {
			writer.Write ((bool)value);
		} else if (value is IDictionary) {
			writer.WriteObjectStart ();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName (entry.Key.ToString ());
				Write (writer, entry.Value);
			}
			writer.WriteObjectEnd ();
		} else if (value is IList) {
			writer.WriteArrayStart ();
			foreach (object item in (IList)value) {
				Write (writer, item);
			}
			writer.WriteArrayEnd ();
		} else if (value is int || value is long) {
			writer.Write (Convert.ToInt64 (value));
		} else {
			writer.Write (Convert.ToDouble (value));
		}
	}
}

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson (this string json)
	{
		return MiniJSON.jsonDecode (json) as Hashtable;
	}
}
