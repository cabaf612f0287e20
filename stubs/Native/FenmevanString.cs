// Stand-in for the native string plug-in (FenmevanString): keeps the character ranges the game marks valid.
using System.Collections.Generic;

public static class FenmevanString
{
    public static readonly List<KeyValuePair<int, int>> ValidateRanges = new List<KeyValuePair<int, int>>();

    public static void AddValidateDataRange(int min, int max) { ValidateRanges.Add(new KeyValuePair<int, int>(min, max)); }
    public static void ClearValidateData() { ValidateRanges.Clear(); }
}
