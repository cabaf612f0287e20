/*
 * Exposes build and version facts as static properties backed by one BuildConfig, which is loaded
 * lazily from the Resources JSON asset at Data/build on first access and falls back to default
 * values when that asset is absent. Enum values become short codes through fixed lookup tables,
 * and those codes are joined into a development version string and a market key. Server selection
 * can be redirected at runtime through IsRedirectedServerDatas, which makes ServerType read
 * RedirectedServerType instead of the config. IsLessVersion compares the bundle version against a
 * dotted cutoff.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;
using com.quaretra.superstar.client;

using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control
{
	public static class VersionControl
	{
		public enum SUPERSTAR
		{
			SM,
			SM_M,
			SYSALIX,
		}
		public enum SERVER_TYPE
		{
			Dev,
			Qa,
			Telecom,
			Real,
			StressTest,
			Formal,
			Submission,

			CBT,
            CBT2,
        }
		public enum MARKET_STATE
		{
			AppStore,
			GooglePlay,
			China,
		}

		/// <summary>
		/// Serialized with Json.NET, so field names must match the keys in the Data/build asset;
		/// fields absent from the JSON keep the initial values shown here.
		/// </summary>
		public class BuildConfig
		{
			public int buildNumber;
			public int versionBuiltIn = 1;
			
			public SUPERSTAR superStar;

			public SERVER_TYPE serverType;
			public bool useSelectableServer;

			public Language buildLanguage;

			public MARKET_STATE marketStatus = MARKET_STATE.GooglePlay;

			public bool useTestChannel;
			public Channel testChannel = Channel.UNITY3D;

			public bool useFiveRocks;

			public override string ToString()
			{
				return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
			}
		}

		/// <summary>
		/// Each lookup table must hold every value that can reach it, because the indexers throw on
		/// a missing key.
		/// </summary>
		static readonly Dictionary<Channel, string> ChannelCodeMap = new Dictionary<Channel, string>()
		{
			{ Channel.UNITY3D, "u3d" },
			{ Channel.IOS, "i" },
			{ Channel.ANDROID, "a" },
			{ Channel.TEST, "t" },
			{ Channel.QA_MAIN, "q" },
		};
		static readonly Dictionary<SUPERSTAR, string> AppCodeMap = new Dictionary<SUPERSTAR, string>()
		{
			{ SUPERSTAR.SM, "ss-sm" },
			{ SUPERSTAR.SM_M, "ss-sm-m" },
			{ SUPERSTAR.SYSALIX, "ss-sysalix" },
		};
		static readonly Dictionary<SERVER_TYPE, string> ServerCodeMap = new Dictionary<SERVER_TYPE, string>()
		{
			{ SERVER_TYPE.Dev, "dev" },
			{ SERVER_TYPE.Qa, "qa" },
			{ SERVER_TYPE.Telecom, "telecom" },
			{ SERVER_TYPE.Real, "real" },
			{ SERVER_TYPE.StressTest, "stress-test" },
			{ SERVER_TYPE.Formal, "formal" },
			{ SERVER_TYPE.Submission, "submission" },

			{ SERVER_TYPE.CBT, "cbt" },
            { SERVER_TYPE.CBT2, "cbt2" },
        };

		/// <summary>
		/// When set, ServerType reads RedirectedServerType and ignores the configured server.
		/// </summary>
		public static bool IsRedirectedServerDatas;
		public static SERVER_TYPE RedirectedServerType;

		static readonly Dictionary<MARKET_STATE, string> MarketStatusCodeMap = new Dictionary<MARKET_STATE, string>()
		{
			{ MARKET_STATE.AppStore, "as" },
			{ MARKET_STATE.GooglePlay, "gp" },
			{ MARKET_STATE.China, "cn" },
		};

		static string VersionString_ = null;
		static StringBuilder sbVersionDev;
		static BuildConfig Config_ = null;

		/// <summary>
		/// Reading Config forces the build configuration to load and be cached before it is
		/// otherwise needed.
		/// </summary>
		public static void Open()
		{
			BuildConfig config = Config;
		}

		#region Version Status
		public static Channel ChannelValue
		{
			get
			{
				// Always reports Android, whatever testChannel or useTestChannel hold in the
				// config.
				return Channel.ANDROID;
			}
		}
		public static string ChannelNickname
		{
			get
			{
				try
				{
					return ChannelCodeMap[ChannelValue];
				}
				catch (Exception ex)
				{
					Debug.LogWarning(ex);
					// On a failed lookup the exception is logged, testChannel is reset, and the
					// lookup is tried once more, which throws again if it still fails.
					Config.testChannel = Channel.UNITY3D;
					return ChannelCodeMap[ChannelValue];
				}
			}
		}

		public static SUPERSTAR AppType
		{
			get { return Config.superStar; }
			set { if (value != Config.superStar) { Config.superStar = value; } }
		}
		public static string AppCode
		{
			get
			{
				return AppCodeMap[AppType];
			}
		}

		public static SERVER_TYPE ServerType
		{
			get { return IsRedirectedServerDatas ? RedirectedServerType : Config.serverType; }
			set
			{
				// While redirected, the value goes to RedirectedServerType and is also copied into
				// the config.
				if (IsRedirectedServerDatas)
				{
					RedirectedServerType = value;
				}
				if (value != Config.serverType)
				{
					Config.serverType = value;
				}
			}
		}
		public static string ServerCode
		{
			get
			{
				return ServerCodeMap[ServerType];
			}
		}
		public static int ServerNumber
		{
			get
			{
				// One-based position in SERVER_TYPE: Dev gives 1, Real 4, CBT 8, CBT2 9, so
				// reordering the enum changes these numbers.
				return (int)ServerType + 1;
			}
		}
		public static bool IsRealServerEnvironment
		{
			// CBT counts as a real environment, while CBT2 does not.
			get { return (SERVER_TYPE.Real == ServerType || SERVER_TYPE.CBT == ServerType); }
		}

		public static bool IsSelectableServer
		{
			get { return Config.useSelectableServer; }
			set { Config.useSelectableServer = value; }
		}

		public static Language BuildLanguage
		{
			get { return Config.buildLanguage; }
			set { if (value != Config.buildLanguage) { Config.buildLanguage = value; } }
		}

		public static MARKET_STATE MarketStatus
		{
			get { return Config.marketStatus; }
			set { if (value != Config.marketStatus) { Config.marketStatus = value; } }
		}
		public static string MarketStatusCode
		{
			get
			{
				return MarketStatusCodeMap[MarketStatus];
			}
		}

		public static string VersionString
		{
			get
			{
				if (null == VersionString_)
				{
					// The bundle version is read once and cached for the life of the process.
					VersionString_ = SystemBridgeCS.BundleVersion;
				}
				return VersionString_;
			}
		}
		public static int BuildNumber
		{
			get { return Config.buildNumber; }
			set { if (value != Config.buildNumber) { Config.buildNumber = value; } }
		}

		public static int VersionPlatform
		{
			get { return SystemBridgeCS.BundleVersionCode; }
		}
		public static int VersionBuiltIn
		{
			get { return Config.versionBuiltIn; }
			set { if (value != Config.versionBuiltIn) { Config.versionBuiltIn = value; } }
		}
		public static int VersionClientApi
		{
			get { return Client.apiVersion; }
		}
		public static int VersionClientAsset
		{
			get { return Client.assetVersion; }
		}
		public static bool IsLessVersion(string cutlineVersion)
		{
			// Missing parts count as 0 and non-numeric parts throw; with a cutoff of "1.2.10" and
			// a bundle version of "1.2.3", majors and minors match and 10 > 3, so the result is
			// true.
			string[] cutlineVersions = cutlineVersion.Split('.');
			int cvMajor = 0 < cutlineVersions.Length ? int.Parse(cutlineVersions[0]) : 0;
			int cvMinor = 1 < cutlineVersions.Length ? int.Parse(cutlineVersions[1]) : 0;
			int cvPatch = 2 < cutlineVersions.Length ? int.Parse(cutlineVersions[2]) : 0;

			string[] os = VersionString.Split('.');
			int vMajor = 0 < os.Length ? int.Parse(os[0]) : 0;
			int vMinor = 1 < os.Length ? int.Parse(os[1]) : 0;
			int vPatch = 2 < os.Length ? int.Parse(os[2]) : 0;

			// Compares major, then minor, then patch; an equal version returns false.
			if (cvMajor > vMajor) return true;
			if (cvMajor == vMajor)
			{
				if (cvMinor > vMinor) return true;
				if (cvMinor == vMinor && cvPatch > vPatch) return true;
			}
			return false;
		}

		public static string VersionStringDevelopment
		{
			get
			{
				if (null == sbVersionDev)
				{
					sbVersionDev = new StringBuilder(32);
				}
				// The one builder is reused by clearing it, so each call rebuilds the string from
				// current values.
				sbVersionDev.Length = 0;
				// Produces app code, version, build, platform, built-in, API, asset and channel
				// codes joined by dots and dashes, then server, language and market, with "-5rock"
				// added when useFiveRocks is set.
				return sbVersionDev.Append(AppCode).Append('-').Append(VersionString).
					Append('.').Append(BuildNumber).
					Append('.').Append(VersionPlatform).
					Append('.').Append(VersionBuiltIn).
					Append('.').Append(VersionClientApi).
					Append('.').Append(VersionClientAsset).
					Append('.').Append(ChannelNickname).
					Append('-').Append(ServerCode).
					Append('-').Append(BuildLanguage).
					Append('-').Append(MarketStatusCode).
					Append((Config.useFiveRocks) ? "-5rock" : string.Empty).
					ToString();
			}
		}
		public static string MarketKey
		{
			// For example, app SM on Google Play gives "ss-sm.gp".
			get { return string.Format("{0}.{1}", AppCode, MarketStatusCode); }
		}

		public static bool IsLessClientVersion;

		#endregion

		static BuildConfig Config
		{
			get
			{
				if (null == Config_)
				{
					Config_ = __InternalLoadConfig();
				}
				return Config_;
			}
		}

		public static BuildConfig __InternalLoadConfig()
		{
			BuildConfig config = null;

			// The asset is read as text and deserialized; when it cannot be loaded, a default
			// BuildConfig is used, so every property still has a value.
			TextAsset tmpConfig = Resources.Load<TextAsset>("Data/build");
			if (null != tmpConfig)
			{
				config = JsonConvert.DeserializeObject<BuildConfig>(tmpConfig.text);
			}
			else
			{
				config = new BuildConfig();
			}

			return config;
		}
	}
}
