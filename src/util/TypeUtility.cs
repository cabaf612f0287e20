using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using com.quaretra.superstar.client.itf;

namespace com.quaretra.superstar.app
{
	/// <summary>A time window from server millisecond timestamps; a missing bound leaves that side open.</summary>
	public class Term
	{
		readonly DateTime? StartAt, End;

		// The margins (seconds) move the bounds: start + startMarginSec, end + endMarginSec.
		public Term(long? startMs, long? endMs, int startMarginSec, int endMarginSec)
		{
			if (startMs.HasValue) StartAt = startMs.Value.MsToDateTime().AddSeconds(startMarginSec);
			if (endMs.HasValue) End = endMs.Value.MsToDateTime().AddSeconds(endMarginSec);
		}

		// The end, or DateTime.MaxValue for an open end.
		public DateTime EndAt { get { return End ?? DateTime.MaxValue; } }

		// Start <= now < end.
		public bool Contains(DateTime now)
		{
			return (!StartAt.HasValue || StartAt.Value <= now) && (!End.HasValue || now < End.Value);
		}

		// True while the window has not started yet.
		public bool IsFuture(DateTime now) { return StartAt.HasValue && now < StartAt.Value; }
	}
}

namespace com.quaretra.superstar.app.util
{
	/// <summary>Conversions between data shapes: built-in CSV tables to JSON arrays, asset timings to Terms.</summary>
	public static class TypeUtility
	{
		/// <summary>How one CSV column (or an array bracket, which takes no column) is written to JSON.</summary>
		public sealed class CsvToJsonParseInfo
		{
			public enum TYPE
			{
				// The cell as a JSON literal (number, true/false); an empty cell gives null.
				Plain,
				// The cell as a JSON string.
				String,
				// Opens an array named Name; the following columns are its items.
				ArrayOpen,
				// Closes the open array.
				ArrayClose,
			}

			public readonly string Name;
			public readonly TYPE Type;

			public CsvToJsonParseInfo(string name, TYPE type)
			{
				Name = name;
				Type = type;
			}
		}

		// CSV text to a JSON array with one object per row, e.g. with infos code:Plain, value:ArrayOpen, String,
		// String, ArrayClose the row "7,a,b" gives {"code":7,"value":["a","b"]}. skipEmptyRows: Rows whose cells
		// are all empty are left out. skipRows: Header lines at the top that are not data. skipColumns: Leading
		// columns of each row that are not data (e.g. a name column).
		public static string CsvToJson(string csv, CsvToJsonParseInfo[] infos, bool skipEmptyRows, int skipRows, int skipColumns)
		{
			var sb = new StringBuilder(csv.Length * 2);
			var writer = new JsonTextWriter(new System.IO.StringWriter(sb));
			writer.WriteStartArray();
			var rows = ParseCsv(csv);
			for (int r = skipRows; r < rows.Count; ++r)
			{
				var row = rows[r];
				if (skipEmptyRows && row.TrueForAll(string.IsNullOrEmpty)) continue;
				writer.WriteStartObject();
				int column = skipColumns;
				foreach (var info in infos)
				{
					if (info.Type == CsvToJsonParseInfo.TYPE.ArrayClose) { writer.WriteEndArray(); continue; }
					if (!string.IsNullOrEmpty(info.Name)) writer.WritePropertyName(info.Name);
					if (info.Type == CsvToJsonParseInfo.TYPE.ArrayOpen) { writer.WriteStartArray(); continue; }
					string cell = column < row.Count ? row[column] : string.Empty;
					++column;
					if (info.Type == CsvToJsonParseInfo.TYPE.String) writer.WriteValue(cell);
					else if (cell.Trim().Length == 0) writer.WriteNull();
					else writer.WriteRawValue(cell.Trim());
				}
				writer.WriteEndObject();
			}
			writer.WriteEndArray();
			writer.Flush();
			return sb.ToString();
		}

		// RFC 4180 CSV: quoted cells may hold commas, line breaks and doubled quotes.
		static List<List<string>> ParseCsv(string csv)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < csv.Length; ++i)
			{
				char c = csv[i];
				if (quoted)
				{
					if (c != '"') cell.Append(c);
					else if (i + 1 < csv.Length && csv[i + 1] == '"') { cell.Append('"'); ++i; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') ++i;
					row.Add(cell.ToString()); cell.Length = 0;
					rows.Add(row); row = new List<string>();
				}
				else if (c != '\uFEFF' || i != 0) cell.Append(c);
			}
			if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
			return rows;
		}

		// The asset's start/end timestamps as a Term, with the margins Term takes.
		public static Term ToTerm(ITiming timing, int startMarginSec, int endMarginSec)
		{
			return new Term(timing.timeStartAt, timing.timeEndAt, startMarginSec, endMarginSec);
		}
	}
}
