using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class MathUtils
{
	public enum ColorChangeType
	{
		Default,
		Emissive
	}

	/// <summary>
	/// Ease in and out on 0..1: 3t^2 - 2t^3.
	/// </summary>
	public static float Ease3(float t)
	{
		return t * t * (3f - 2f * t);
	}

	public static float EaseSine(float t)
	{
		return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
	}

	/// <summary>
	/// Cubic timing curve from 0 to 1 with its inner control points at easeOut and easeIn: 0 and 1 ease
	/// both ends (as Ease3), 1/3 and 2/3 are linear.
	/// </summary>
	public static float Ease(float t, float easeOut, float easeIn)
	{
		float u = 1f - t;
		return 3f * u * u * t * easeOut + 3f * u * t * t * easeIn + t * t * t;
	}

	public static float LerpNoClamp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	public static Vector3 LerpNoClamp(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * t;
	}

	public static void SetColor(GameObject obj, Color color)
	{
		SetColor(obj, color, ColorChangeType.Default);
	}

	public static void SetColor(GameObject obj, Color color, ColorChangeType type)
	{
		if (obj.renderer == null)
		{
			return;
		}
		if (type == ColorChangeType.Emissive)
		{
			obj.renderer.material.SetColor("_Emission", color);
		}
		else
		{
			obj.renderer.material.color = color;
		}
	}

	public static void SetColor(GUIText text, Color color)
	{
		text.material.color = color;
	}

	/// <summary>
	/// "BigDrop" gives "Big Drop": a space before each capital that follows a small letter.
	/// </summary>
	public static string ConvertCamelCase(string s)
	{
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
		{
			if (i > 0 && char.IsUpper(s[i]) && char.IsLower(s[i - 1]))
			{
				result.Append(' ');
			}
			result.Append(s[i]);
		}
		return result.ToString();
	}

	/// <summary>
	/// Breaks text at spaces into lines of at most maxCharsPerLine; a longer word stands on its own line.
	/// </summary>
	public static string[] WordWrap(string text, int maxCharsPerLine)
	{
		List<string> lines = new List<string>();
		string line = string.Empty;
		foreach (string word in text.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			if (line.Length > 0 && line.Length + 1 + word.Length > maxCharsPerLine)
			{
				lines.Add(line);
				line = string.Empty;
			}
			line = line.Length == 0 ? word : line + " " + word;
		}
		if (line.Length > 0)
		{
			lines.Add(line);
		}
		return lines.ToArray();
	}
}
