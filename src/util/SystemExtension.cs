using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>Formatting helpers on numbers, bytes and text.</summary>
public static class SystemExtension
{
	// Stands for "no date" where a timestamp is missing; it sorts before every real date.
	public static readonly DateTime DateNone = DateTime.MinValue;

	// Digits grouped by thousands, e.g. 1234567 gives "1,234,567".
	public static string ToCommaSeparatedString(this int value) { return value.ToString("#,0", CultureInfo.InvariantCulture); }
	public static string ToCommaSeparatedString(this long value) { return value.ToString("#,0", CultureInfo.InvariantCulture); }
	public static string ToCommaSeparatedString(this short value) { return value.ToString("#,0", CultureInfo.InvariantCulture); }
	// Keeps up to two decimals, e.g. 1234.5 gives "1,234.5".
	public static string ToCommaSeparatedString(this double value) { return value.ToString("#,0.##", CultureInfo.InvariantCulture); }

	// value zero-filled to digit digits. With a divider (the server number), the leading digits must be either
	// the divider or zeros; fillHead writes the divider over those zeros, e.g. 0 with divider 3 gives
	// "3000000000000000" (the order base), and 123 without fillHead stays "0000000000000123". Throws when value
	// is negative, needs more than digit digits, or starts with another divider.
	public static string ToZeroFilledString(this long value, int digit, long? nullOrDivider = null, bool fillHead = false)
	{
		string text = value.ToString(CultureInfo.InvariantCulture);
		if (value < 0 || text.Length > digit) throw new OverflowException("value " + value + " does not fit " + digit + " digits");
		text = text.PadLeft(digit, '0');
		if (!nullOrDivider.HasValue) return text;
		string divider = nullOrDivider.Value.ToString(CultureInfo.InvariantCulture);
		string head = text.Substring(0, divider.Length);
		if (head == divider) return text;
		if (head.Trim('0').Length != 0) throw new FormatException("value " + value + " does not start with divider " + divider);
		return fillHead ? divider + text.Substring(divider.Length) : text;
	}

	public static long ToLong(this string text) { return long.Parse(text, CultureInfo.InvariantCulture); }

	public static MemoryStream ToStream(this byte[] bytes) { return new MemoryStream(bytes, false); }

	// Indented JSON for logs; text that is not JSON comes back unchanged.
	public static string FormatJson(this string json)
	{
		try { return JToken.Parse(json).ToString(Formatting.Indented); }
		catch (Exception) { return json; }
	}
}

/// <summary>Millisecond timestamps (since 1970-01-01, as the server sends them) to dates and seconds.</summary>
public static class TimeExtension
{
	static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime MsToDateTime(this long ms) { return Epoch.AddMilliseconds(ms); }

	public static long MsToSec(this long ms) { return ms / 1000L; }
}
