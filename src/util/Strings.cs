using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Reads the query part of URIs.</summary>
public static class UriQuery
{
	// The query of a URL as it stands, e.g. "http://h/a.png?v3" gives "v3"; no query gives "".
	public static string ParseSimple(string url)
	{
		if (string.IsNullOrEmpty(url)) return string.Empty;
		int q = url.IndexOf('?');
		if (q < 0) return string.Empty;
		int hash = url.IndexOf('#', q);
		return hash < 0 ? url.Substring(q + 1) : url.Substring(q + 1, hash - q - 1);
	}

	// "?a=1&b=x%20y" gives {a:"1", b:"x y"}; a key without '=' gets "".
	public static Dictionary<string, string> ParseKeyValues(string query)
	{
		var map = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(query)) return map;
		foreach (var pair in query.TrimStart('?').Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			map[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
		}
		return map;
	}
}

/// <summary>Input text checks.</summary>
public static class MUtilString
{
	// True when the text has min to max characters as the user sees them (a surrogate pair counts once).
	public static bool IsValidLengthEx(this string text, int min, int max)
	{
		if (text == null) return false;
		int length = new StringInfo(text).LengthInTextElements;
		return min <= length && length <= max;
	}

	// True for a plain address "name@domain.tld" without spaces.
	public static bool IsValidEmail(this string text)
	{
		return text != null && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}

/// <summary>Turns local file paths into file URLs for the loaders.</summary>
public static class MakeFileUrl
{
	// A plain path gets "file://" in front; a path that already has a scheme is kept.
	public static string Rebuild(string path)
	{
		if (path.Contains("://")) return path;
		return "file://" + (path.StartsWith("/") ? path : "/" + path.Replace('\\', '/'));
	}
}

/// <summary>The engine's writable folders.</summary>
public static class UnityPath
{
	public static string DocumentPath { get { return Application.persistentDataPath; } }
	public static string TempPath { get { return Application.temporaryCachePath; } }
}
