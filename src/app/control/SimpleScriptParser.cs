using System.Collections.Generic;

namespace com.quaretra.superstar.app.control
{
	/// <summary>
	/// Reads a condition script of "keyword = value" statements, one per line or separated by ';'.
	/// Quotes around a value are dropped, so "ScoreMinMax = \"0,500000\"" gives ScoreMinMax and 0,500000.
	/// </summary>
	public static class SimpleScriptParser
	{
		public class Statement
		{
			public string keyword;
			public string value;
		}

		public static List<Statement> Parse(string script)
		{
			var result = new List<Statement>();
			if (string.IsNullOrEmpty(script)) return result;
			foreach (var line in script.Split('\n', '\r', ';'))
			{
				int at = line.IndexOf('=');
				if (0 > at) continue;
				var keyword = line.Substring(0, at).Trim();
				if (0 == keyword.Length) continue;
				result.Add(new Statement { keyword = keyword, value = line.Substring(at + 1).Trim().Trim('"', '\'') });
			}
			return result;
		}
	}
}
