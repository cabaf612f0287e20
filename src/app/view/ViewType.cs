namespace com.quaretra.superstar.app.view
{
	public static class ViewType
	{
		/// <summary>
		/// Events every scene view can send to its scene. They lie above the views' own EVENT ids;
		/// the views' back handlers send BACK as the fixed id 10001.
		/// </summary>
		public enum SceneEvent
		{
			BACK = 10001,
			APP_SUSPEND,
			APP_RESUME,
		}
	}
}
