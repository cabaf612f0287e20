/*
 * Writes and reads whole text files as UTF-8, creating the target's missing parent directory
 * before writing; failures surface as the file API's exceptions.
 */
using System.IO;
using System.Text;

namespace com.quaretra.superstar.app.control
{
	public static class FileControl
	{
		public static void WriteAllText(string path, string text)
		{
			string directoryPath = Path.GetDirectoryName(path);
			if (!Directory.Exists(directoryPath))
			{
				Directory.CreateDirectory(directoryPath);
			}
			File.WriteAllText(path, text, Encoding.UTF8);
		}

		public static string ReadAllText(string path)
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}
	}
}
