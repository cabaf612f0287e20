/*
 * Short code constants for videos per difficulty, the emblem icon, an icon start and end pair, and
 * store unlock.
 */
namespace com.quaretra.superstar.client.model.type
{
	public static class ExtraResourceCodes
	{
		public const short VIDEO_MAIN			= 1;
		public const short VIDEO_EASY			= 2;
		public const short VIDEO_NORMAL			= 3;
		public const short VIDEO_HARD			= 4;

		public const short EMBLEM_ICON			= 101;

		/// <summary>
		/// ICON_START and ICON_END are 201 and 1000, lying between EMBLEM_ICON and STORE_UNLOCK.
		/// </summary>
		public const short ICON_START			= 201;
		public const short ICON_END			= 1000;

		public const short STORE_UNLOCK		= 1002;
	}
}
