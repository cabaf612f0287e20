/*
 * Builds the result screen's localized image download paths and keeps one reusable record per note
 * judgment. Open resets any earlier state through Close, queues the title, cleared and failed
 * images with AssetControl, and fills NoteList with one Note per NOTE_TYPE value below MaxNum,
 * queuing each note's image too. ClearNoteList zeroes every count and best flag and restores index
 * order so the same list can serve the next result. NoteList is null before Open and after Close,
 * so ClearNoteList only works between them.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

#pragma warning disable 0168
#pragma warning disable 1591

namespace com.quaretra.superstar.app.control.contents
{
	public class ResultControl
	{
		/// <summary>
		/// Each get builds a new path object. The URL comes from a locale string and the local path
		/// from the current language data.
		/// </summary>
		public static WWWFile.DownloadPath NoteTitleImageDownloadPath
		{
			get
			{
				string _NoteTitleImageURL = LocaleControl.GetString( LocaleCodes.RESULT_TEXT_NOTE_TITLE );
				string _NoteTitleImagePath = AssetControl.MakeResultNoteTitle( LocaleControl.LanguageData );
				return new WWWFile.DownloadPath( _NoteTitleImageURL, _NoteTitleImagePath, UriQuery.ParseSimple( _NoteTitleImageURL ), false );
			}
		}
		public static WWWFile.DownloadPath ClearedImageDownloadPath
		{
			get
			{
				string _OverImageURL = LocaleControl.GetString( LocaleCodes.RESULT_TEXT_CLEARED );
				string _OverImagePath = AssetControl.MakeResultCleared( LocaleControl.LanguageData );
				return new WWWFile.DownloadPath( _OverImageURL, _OverImagePath, UriQuery.ParseSimple( _OverImageURL ), false );
			}
		}
		public static WWWFile.DownloadPath FailedImageDownloadPath
		{
			get
			{
				string _FinishImageURL = LocaleControl.GetString( LocaleCodes.RESULT_TEXT_FAILED );
				string _FinishImagePath = AssetControl.MakeResultFailed( LocaleControl.LanguageData );
				return new WWWFile.DownloadPath( _FinishImageURL, _FinishImagePath, UriQuery.ParseSimple( _FinishImageURL ), false );
			}
		}
		public enum NOTE_TYPE
		{
			SuperPerfect = 0,	//!< Super Perfect 타입
			Perfect   	,	//!< Perfect 타입.
			Good      	,	//!< Good 타입.
			Miss      	,	//!< Miss 타입.
			/// <summary>
			/// MaxNum is the count of real types (4) and sizes NoteList; no Note is made for it.
			/// </summary>
			MaxNum		,	//!< 나올 수 있는 노트 수.
		}
		
		public class Note
		{
			private WWWFile.DownloadPath NoteImageDownloadPath_;
			public Note( int index )
			{
				Index         = index;
				// The URL string sits at the base code plus the note index, so Good (2) reads
				// 100703013.
				NoteURL            = LocaleControl.GetString( 100703011 + index );
				NotePath           = AssetControl.MakeResultNoteType( index, LocaleControl.LanguageData );
				Count	          = 0;
				IsBest            = false;
			}
			public int Index { get; private set; }
			public string NoteURL { get; private set; }
			public string NotePath { get; private set; }
			public int Count { get; set; }
			public bool IsBest { get; set; }
			public WWWFile.DownloadPath NoteImageDownloadPath 
			{ 
				get
				{
					// Built on first use and cached, so later calls return the same object.
					if( NoteImageDownloadPath_ == null )
					{
						NoteImageDownloadPath_ = new WWWFile.DownloadPath( NoteURL, NotePath, UriQuery.ParseSimple( NoteURL ), false );
					}
					return NoteImageDownloadPath_;
				}
			}
		}

		/// <summary>
		/// Cached on the first ClearNoteList so the comparison is created only once.
		/// </summary>
		static Comparison<Note> _Comp;
		
		public static void ClearNoteList()
		{
			for( int i = 0 ; i < NoteList.Count ; ++ i )
			{
				Note note = NoteList[i];
				note.Count = 0;
				note.IsBest = false;
			}
			// Ascending Index puts the notes back in NOTE_TYPE order if the list was reordered.
			NoteList.Sort( _Comp ?? (_Comp = (l, r) => {
				return l.Index > r.Index ?  1 : 
					   l.Index < r.Index ? -1 : 0;
			}) );
		}
		
		public static FastArray<Note> NoteList { get; private set; }
		
		public static bool IsOpened { get; private set; }
		
		public static void Open()
		{
			// Closing first means a second Open replaces the list instead of keeping old counts.
			Close();
			IsOpened = true;

			AssetControl.AddDownloadPath( NoteTitleImageDownloadPath );
			AssetControl.AddDownloadPath( ClearedImageDownloadPath );
			AssetControl.AddDownloadPath( FailedImageDownloadPath );

			NoteList = new FastArray<Note>( (int)NOTE_TYPE.MaxNum );
			for( int i = 0, n = (int)NOTE_TYPE.MaxNum; i < n; ++i )
			{
				Note note = new Note( i );
				
				NoteList.Add( note );
				AssetControl.AddDownloadPath( note.NoteImageDownloadPath );
			}
		}
		
		public static void Close()
		{
			if ( IsOpened )
			{
				IsOpened = false;
				
				NoteList = null;
			}
		}
	}
}
