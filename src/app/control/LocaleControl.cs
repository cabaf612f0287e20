/*
 * Loads three built-in CSV tables from Resources (locale strings, languages and game config),
 * converts each to JSON through TypeUtility.CsvToJson and opens a typed storage keyed by each
 * row's code. The chosen language code lives in PlayerPrefs and is read on every access; GetString
 * and TryParseString use it as the index into a locale row's per-language values. The lookups read
 * only the storages that Open fills.
 */
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using System;
using System.Text;
using UnityEngine;

namespace com.quaretra.superstar.app.control
{
	public static class LocaleControl
	{
		private const string CLASSNAME = "LocaleControl";

		/// <summary>
		/// Locale codes the music selection reads: SET_<n> is code n.
		/// </summary>
		public static class LANGUAGE_KEY
		{
			public const int SET_10600101 = LocaleCodes.THEME_RAVE_1;
			public const int SET_10600102 = LocaleCodes.THEME_RAVE_2;
			public const int SET_10600103 = LocaleCodes.THEME_RAVE_3;
			public const int SET_41403002 = LocaleCodes.USER_GRADE_SPECIAL_MEMBER;
			public const int SET_41403003 = LocaleCodes.USER_GRADE_SUPER_MEMBER;
			public const int SET_60101001 = LocaleCodes.SHOP_POP_ICON;
			public const int SET_60102001 = LocaleCodes.SHOP_POP_TITLE;
			public const int SET_60201001 = LocaleCodes.BUY_SHOP_POP_ICON;
			public const int SET_60202001 = LocaleCodes.BUY_SHOP_POP_TITLE;
			public const int SET_60204001 = LocaleCodes.BUY_SHOP_POP_BTN1;
			public const int SET_60401001 = LocaleCodes.FAILED_BUY_POP_ICON;
			public const int SET_60402001 = LocaleCodes.FAILED_BUY_POP_TITLE;
			public const int SET_60403003 = LocaleCodes.FAILED_BUY_POP_MSG_TICKET;
			public const int SET_60404001 = LocaleCodes.FAILED_BUY_POP_BTN1;
			public const int SET_62701001 = LocaleCodes.ITEM_BUY_CONFIRM_POP_ICON;
			public const int SET_62702001 = LocaleCodes.ITEM_BUY_CONFIRM_POP_TITLE;
			public const int SET_62703001 = LocaleCodes.ITEM_BUY_CONFIRM_POP_MSG;
			public const int SET_62704001 = LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN1;
			public const int SET_62704002 = LocaleCodes.ITEM_BUY_CONFIRM_POP_BTN2;
			public const int SET_80104001 = LocaleCodes.SELECT_MUSIC_BTN_START;
			public const int SET_80303001 = LocaleCodes.RECORD_TEXT_NO_USER;
			public const int SET_80303002 = LocaleCodes.RECORD_TEXT_NO_RECORD;
			public const int SET_80401001 = LocaleCodes.MUSIC_RANKING_POP_ICON;
			public const int SET_80402001 = LocaleCodes.MUSIC_RANKING_POP_TITLE;
			public const int SET_80404001 = LocaleCodes.MUSIC_RANKING_POP_BTN1;
			public const int SET_80604001 = LocaleCodes.SELECT_MUSIC_BTN_CANCEL_GEM;
			public const int SET_80604003 = LocaleCodes.SELECT_MUSIC_BTN_USE_GEM;
			public const int SET_80604004 = LocaleCodes.SELECT_MUSIC_BTN_UNLOCK;
			public const int SET_80604005 = LocaleCodes.SELECT_MUSIC_BTN_SHOP;
			public const int SET_80703003 = LocaleCodes.SELECT_MUSIC_CHAPTER_TEXT;
			public const int SET_80703004 = LocaleCodes.SELECT_MUSIC_TEXT_HEADER1;
			public const int SET_80703005 = LocaleCodes.SELECT_MUSIC_TEXT_HEADER2;
			public const int SET_80703006 = LocaleCodes.SELECT_MUSIC_TEXT_REWARD;
			public const int SET_90103001 = LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_EASY;
			public const int SET_90103002 = LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_NORMAL;
			public const int SET_90103003 = LocaleCodes.INGAME_LOADING_TEXT_DIFFICULT_HARD;
			public const int SET_120701001 = LocaleCodes.INSTALL_MUSIC_POP_ICON;
			public const int SET_120702001 = LocaleCodes.INSTALL_MUSIC_POP_TITLE;
			public const int SET_120704001 = LocaleCodes.INSTALL_MUSIC_POP_BTN2;
			public const int SET_120801001 = LocaleCodes.SUCCEED_INSTALL_POP_ICON;
			public const int SET_120802001 = LocaleCodes.SUCCEED_INSTALL_POP_TITLE;
			public const int SET_120804001 = LocaleCodes.SUCCEED_INSTALL_POP_BTN1;
			public const int SET_120901001 = LocaleCodes.FAILED_INSTALL_POP_ICON;
			public const int SET_120902001 = LocaleCodes.FAILED_INSTALL_POP_TITLE;
			public const int SET_120903001 = LocaleCodes.FAILED_INSTALL_POP_MSG;
			public const int SET_120904001 = LocaleCodes.FAILED_INSTALL_POP_BTN1;
			public const int SET_120904002 = LocaleCodes.FAILED_INSTALL_POP_BTN2;
		}

		public static bool IsOpened
		{
			get;
			private set;
		}

		public static void Open()
		{
			LocaleControl.Close();
			LocaleControl.IsOpened = true;
			// The three string columns between the ArrayOpen and ArrayClose entries are gathered
			// into one array named value, which GetString indexes by language code.
			string json = TypeUtility.CsvToJson(Resources.Load<TextAsset>("Data/locale_builtin").text, new TypeUtility.CsvToJsonParseInfo[]
			{
				new TypeUtility.CsvToJsonParseInfo("code", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.ArrayOpen),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.ArrayClose)
			}, true, 3, 1);
			// Locale rows are keyed by code32 as an int; the language and config rows below are
			// keyed by code as a short.
			AssetControl.OpenStorage<int, LocaleData>(json, (LocaleData v) => v.code32, null);
			string json2 = TypeUtility.CsvToJson(Resources.Load<TextAsset>("Data/language_builtin").text, new TypeUtility.CsvToJsonParseInfo[]
			{
				new TypeUtility.CsvToJsonParseInfo("code", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.String)
			}, true, 3, 0);
			AssetControl.OpenStorage<short, LanguageData>(json2, (LanguageData v) => v.code, null);
			// The getter falls back to the build language only when no value is stored, so -1 can
			// only come from a stored value; it is replaced here by the build language.
			if (LocaleControl.LanguageCode == -1)
			{
				LocaleControl.LanguageCode = (short)VersionControl.BuildLanguage;
			}
			string json3 = TypeUtility.CsvToJson(Resources.Load<TextAsset>("Data/game_config_builtin").text, new TypeUtility.CsvToJsonParseInfo[]
			{
				new TypeUtility.CsvToJsonParseInfo("code", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("stringValue", TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo("integerValue", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("floatValue", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("booleanValue", TypeUtility.CsvToJsonParseInfo.TYPE.Plain)
			}, true, 3, 1);
			AssetControl.OpenStorage<short, GameConfigData>(json3, (GameConfigData v) => v.code, null);
			// These reads come after the config table has been opened in the line above.
			ViewControl.LoadingTipCount = ConfigControl.GetSafe(ViewControl.LoadingTipCount, GameConfig.LOADING_TIP_COUNT);
			ViewControl.LoadingTipTerm = ConfigControl.GetSafe(ViewControl.LoadingTipTerm, GameConfig.LOADING_TIP_TERM);
		}

		/// <summary>
		/// Only the flag is cleared and no storage is closed; a later Open reloads every table.
		/// </summary>
		public static void Close()
		{
			if (LocaleControl.IsOpened)
			{
				LocaleControl.IsOpened = false;
			}
		}

		/// <summary>
		/// Stored under the PlayerPrefs key "language", so the choice persists across runs; an
		/// unset key yields the build language.
		/// </summary>
		public static short LanguageCode
		{
			get
			{
				return (short)PlayerPrefs.GetInt("language", (int)VersionControl.BuildLanguage);
			}
			set
			{
				PlayerPrefs.SetInt("language", (int)value);
			}
		}

		public static LanguageData LanguageData
		{
			get
			{
				return Storage<short, LanguageData>.Find(LocaleControl.LanguageCode);
			}
		}

		/// <summary>
		/// A plain cast: any stored number becomes a Language value, whether or not the enum
		/// defines it.
		/// </summary>
		public static com.quaretra.superstar.client.model.type.Language LanguageBuiltInType
		{
			get
			{
				return (com.quaretra.superstar.client.model.type.Language)LocaleControl.LanguageCode;
			}
		}

		/// <summary>
		/// Returns the entry for the current language, or an empty string for an unknown code;
		/// LanguageCode must lie within the row's value array, or the indexing fails.
		/// </summary>
		public static string GetString(int code32)
		{
			LocaleData localeData = Storage<int, LocaleData>.Find(code32);
			if (localeData != null)
			{
				return localeData.value[(int)LocaleControl.LanguageCode];
			}
			return string.Empty;
		}

		/// <summary>
		/// tempStr is ignored; the result is the same as GetString(code32).
		/// </summary>
		public static string GetString(int code32, string tempStr)
		{
			return LocaleControl.GetString(code32);
		}

		/// <summary>
		/// Takes a numeric string, so "80104001" is looked up as code 80104001; non-numeric text,
		/// text out of int range and unknown codes give an empty string.
		/// </summary>
		public static string TryParseString(string codeStr)
		{
			int num;
			if (int.TryParse(codeStr, out num))
			{
				LocaleData localeData = Storage<int, LocaleData>.Find(num);
				if (localeData != null)
				{
					return localeData.value[(int)LocaleControl.LanguageCode];
				}
			}
			return string.Empty;
		}
	}
}
