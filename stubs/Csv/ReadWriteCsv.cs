// Stand-in for the CSV reader/writer library (ReadWriteCsv): comma-separated rows, fields in double quotes may hold commas, quotes ("") and line breaks.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ReadWriteCsv
{
    public class CsvRow : List<string> { }

    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream) : base(stream) { }
        public CsvFileReader(string path) : base(path) { }

        public bool ReadRow(CsvRow row)
        {
            row.Clear();
            var line = ReadLine();
            if (null == line) { return false; }
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; ; ++i)
            {
                if (i == line.Length)
                {
                    if (!quoted) { break; }
                    var next = ReadLine();
                    if (null == next) { break; }
                    field.Append('\n');
                    line += "\n" + next;
                    continue;
                }
                char c = line[i];
                if (quoted)
                {
                    if ('"' != c) { field.Append(c); }
                    else if (i + 1 < line.Length && '"' == line[i + 1]) { field.Append('"'); ++i; }
                    else { quoted = false; }
                }
                else if ('"' == c) { quoted = true; }
                else if (',' == c) { row.Add(field.ToString()); field.Clear(); }
                else { field.Append(c); }
            }
            row.Add(field.ToString());
            return true;
        }
    }

    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(string path) : base(path) { }

        public void WriteRow(CsvRow row)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < row.Count; ++i)
            {
                if (0 < i) { sb.Append(','); }
                var v = row[i] ?? string.Empty;
                if (0 <= v.IndexOfAny(new[] { ',', '"', '\n', '\r' })) { sb.Append('"').Append(v.Replace("\"", "\"\"")).Append('"'); }
                else { sb.Append(v); }
            }
            WriteLine(sb.ToString());
        }
    }
}
