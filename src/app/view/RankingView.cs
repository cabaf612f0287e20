/*
 * Two ranking views. TopRanking sets its header and total-score labels and holds an array of
 * slots. TopSlot switches a slot between a filled album entry and an empty placeholder.
 */
using System.Text;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view
{
    public class TopRanking : View
	{
		public UILabel						Header;
		/// <summary>
		/// Held here but not filled by TopRanking; callers set each TopSlot directly.
		/// </summary>
		public TopSlot[]					Slots;
		public UILabel						TotalScoreHeader;
		public UILabel						TotalScoreText;
		
		//---------------------------------------------------------
		public void Init( string header, string totalScoreHeader )
		{
			Header.text			 = header;
			TotalScoreHeader.text = totalScoreHeader;
		}
		
		public void SetTotalScore( string TotalScore )
		{
			TotalScoreText.text = TotalScore;
		}
	}
	
	public class TopSlot : View
	{
		public UICache						AlbumEmptyBox;
		public UICache						AlbumEmptyName;
		
		public UICache						AlbumBox;
		public UICache						AlbumName;
		
		public UICache						Score;
		//---------------------------------------------------------
		public void SetSlotInfo(TexturePath path, string name, string score )
		{
			// The filled and empty object pairs are toggled opposite to each other, so a slot
			// never shows both.
			AlbumBox.gameObject.SetActive( true );
			AlbumName.gameObject.SetActive( true );
			
			AlbumEmptyBox.gameObject.SetActive( false );
			AlbumEmptyName.gameObject.SetActive( false );
			
			
			AlbumBox.texture.SetTexture( path );
			AlbumName.label.text = name;
			Score.label.text = score;
		}
		
		public void SetSlotDefault()
		{
			AlbumBox.gameObject.SetActive( false );
			AlbumName.gameObject.SetActive( false );
			
			AlbumEmptyBox.gameObject.SetActive( true );
			AlbumEmptyName.gameObject.SetActive( true );
			
			// The empty state shows the localized no-record text, with a dash in place of the
			// score.
			AlbumEmptyName.label.text = LocaleControl.GetString( LocaleCodes.RECORD_TEXT_NO_RECORD );
			
			Score.label.text = "-";
		}
	}
}
