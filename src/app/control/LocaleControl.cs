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

		public static bool IsOpened
		{
			get;
			private set;
		}

		/// <summary>
		/// Loads the built-in locale, language and game-config tables from Resources. The game
		/// config is loaded before the loading-tip settings are read from it.
		/// </summary>
		public static void Open()
		{
			LocaleControl.Close();
			LocaleControl.IsOpened = true;
			// A locale row is a code followed by three strings, which are collected into the value
			// array. GetString indexes that array by language code, so codes must stay within 0 to
			// 2.
			string json = TypeUtility.CsvToJson(Resources.Load<TextAsset>("Data/locale_builtin").text, new TypeUtility.CsvToJsonParseInfo[]
			{
				new TypeUtility.CsvToJsonParseInfo("code", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.ArrayOpen),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.String),
				new TypeUtility.CsvToJsonParseInfo(string.Empty, TypeUtility.CsvToJsonParseInfo.TYPE.ArrayClose)
			}, true, 3, 1);
			AssetControl.OpenStorage<int, LocaleData>(json, (LocaleData v) => v.code32, null);
			string json2 = TypeUtility.CsvToJson(Resources.Load<TextAsset>("Data/language_builtin").text, new TypeUtility.CsvToJsonParseInfo[]
			{
				new TypeUtility.CsvToJsonParseInfo("code", TypeUtility.CsvToJsonParseInfo.TYPE.Plain),
				new TypeUtility.CsvToJsonParseInfo("value", TypeUtility.CsvToJsonParseInfo.TYPE.String)
			}, true, 3, 0);
			AssetControl.OpenStorage<short, LanguageData>(json2, (LanguageData v) => v.code, null);
			// Stores the build language when the saved preference reads -1.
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
			ViewControl.LoadingTipCount = ConfigControl.GetSafe(ViewControl.LoadingTipCount, GameConfig.LOADING_TIP_COUNT);
			ViewControl.LoadingTipTerm = ConfigControl.GetSafe(ViewControl.LoadingTipTerm, GameConfig.LOADING_TIP_TERM);
		}

		public static void Close()
		{
			if (LocaleControl.IsOpened)
			{
				LocaleControl.IsOpened = false;
			}
		}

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

		public static com.quaretra.superstar.client.model.type.Language LanguageBuiltInType
		{
			get
			{
				return (com.quaretra.superstar.client.model.type.Language)LocaleControl.LanguageCode;
			}
		}

		public static string GetString(int code32)
		{
			LocaleData localeData = Storage<int, LocaleData>.Find(code32);
			if (localeData != null)
			{
				// Throws if the stored language code is outside the value array.
				return localeData.value[(int)LocaleControl.LanguageCode];
			}
			return string.Empty;
		}

		/// <summary>
		/// tempStr is ignored and the result matches GetString(code32).
		/// </summary>
		public static string GetString(int code32, string tempStr)
		{
			return LocaleControl.GetString(code32);
		}

		/// <summary>
		/// Returns empty for text that is not an integer or for an unknown code.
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
