// Stand-in for the NGUI widget library: UILabel, a text widget (keeps its text; size is estimated, nothing draws).
using UnityEngine;

public class UILabel : UIWidget
{
	public int fontSize = 20;
	public int spacingY;
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	// Printed size estimated without a font: half a font size per character, one font size plus spacing per line.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int width = 0;
			foreach (string line in lines) if (line.Length > width) width = line.Length;
			return new Vector2(width * fontSize * 0.5f, lines.Length * fontSize + (lines.Length - 1) * spacingY);
		}
	}
}
