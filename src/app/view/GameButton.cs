using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.view
{
	/// <summary>
	/// A lobby menu button. Its event ids are the ones LobbyView sends for each button.
	/// </summary>
	public class GameButton : UnityEngine.MonoBehaviour
	{
		public enum EventType
		{
			Inventory = (int)LobbyView.EVENT.Inventory,
			Shop = (int)LobbyView.EVENT.Shop,
			Message = (int)LobbyView.EVENT.Message,
			Fandom = (int)LobbyView.EVENT.Fandom,
			DailyMission = (int)LobbyView.EVENT.Mission,
			Next = (int)LobbyView.EVENT.Next,
			GameNews = (int)LobbyView.EVENT.GameNews,
			RankItem = (int)LobbyView.EVENT.RankItem,
			DeclareExemption = (int)LobbyView.EVENT.About,
			MoreGame = (int)LobbyView.EVENT.MoreGame,
			ExitGame = (int)LobbyView.EVENT.GameExit,
			Help = (int)LobbyView.EVENT.opeHelp,
			CKEventIn = (int)LobbyView.EVENT.EventGate,
		}
	}
}
