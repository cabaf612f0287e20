/*
 * Plain data holder for a month of attendance. It has thirty-one per-day boolean flags and a
 * consecutive-day count, all public get/set properties with no logic.
 */
namespace com.quaretra.superstar.client.model.account
{
	public class AttendanceInfo
	{
		/// <summary>
		/// Days are numbered from 1, so the flag for day n is dayN; there is no indexer, so code
		/// reading a day by number must map that number to its property.
		/// </summary>
		public bool day1 { get; set; }
		public bool day2 { get; set; }
		public bool day3 { get; set; }
		public bool day4 { get; set; }
		public bool day5 { get; set; }
		public bool day6 { get; set; }
		public bool day7 { get; set; }
		public bool day8 { get; set; }
		public bool day9 { get; set; }
		public bool day10 { get; set; }
		public bool day11 { get; set; }
		public bool day12 { get; set; }
		public bool day13 { get; set; }
		public bool day14 { get; set; }
		public bool day15 { get; set; }
		public bool day16 { get; set; }
		public bool day17 { get; set; }
		public bool day18 { get; set; }
		public bool day19 { get; set; }
		public bool day20 { get; set; }
		public bool day21 { get; set; }
		public bool day22 { get; set; }
		public bool day23 { get; set; }
		public bool day24 { get; set; }
		public bool day25 { get; set; }
		public bool day26 { get; set; }
		public bool day27 { get; set; }
		public bool day28 { get; set; }
		public bool day29 { get; set; }
		public bool day30 { get; set; }
		public bool day31 { get; set; }

		/// <summary>
		/// Stored as a short, so it holds values up to 32767.
		/// </summary>
		public short consecutiveCount { get; set; }
	}
}
