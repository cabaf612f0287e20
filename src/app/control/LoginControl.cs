/*
 * Keeps the player's account and channel credentials and runs the multi-step server flows for
 * sign-up, login, credential change, token refresh, logout and deletion. The account provider,
 * account code, access token and auth object id are kept in PlayerPrefs, so they survive restarts.
 * The channel id and channel account live only in static fields for the session. Every server call
 * answers through a callback, and each flow chains its next step inside that callback, so callers
 * must wait for the single enum result rather than rely on the return. Open or OpenChannel sets
 * the channel number that most calls send; until then it is 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.external;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control
{
	public static class LoginControl
	{
		private const string CLASSNAME = "LoginControl";

		/// <summary>
		/// True only between a SignUp that just created a new authentication and the next
		/// successful Login or UpdateAccessToken or ClearAccount; it is passed to createAccount and
		/// every login call.
		/// </summary>
		private static bool CreateNow;

		public static int NicknameMinLength = 2;
		public static int NicknameMaxLength = 12;
		public static int PasswordMinLength = 6;
		public static int PasswordMaxLength = 12;


		public static bool IsOpened { get; private set; }

		/// <summary>
		/// Close runs first so a repeat Open starts from the closed state. The channel value is
		/// cast to int and turned to text, so OpenChannel parses it back to the same number.
		/// </summary>
		public static void Open()
		{
			Close();

			IsOpened = true;

			OpenChannel(((int)VersionControl.ChannelValue).ToString());
		}
		/// <summary>
		/// Only drops the flag; stored account and channel data are kept.
		/// </summary>
		public static void Close()
		{
			if (IsOpened == true)
			{
				IsOpened = false;
			}
		}


		public static string ChannelId { get; private set; }

		public static int ChannelIdNumber { get; private set; }

		/// <summary>
		/// An explicit number wins, otherwise the id is parsed, otherwise 0: ("12") gives 12,
		/// ("abc") gives 0, ("abc", 7) gives 7.
		/// </summary>
		public static void OpenChannel(string channelId, int? channelNumber = null)
		{
			ChannelId = channelId;

			int parsedNumber;
			if (channelNumber != null)
			{
				ChannelIdNumber = channelNumber.Value;
			}
			else if (Int32.TryParse(ChannelId, out parsedNumber))
			{
				ChannelIdNumber = parsedNumber;
			}
			else
			{
				ChannelIdNumber = 0;
			}
		}


		/// <summary>
		/// Session-only channel credentials; SignUpStep3 links them to the account only when the
		/// provider is not TEMP and both strings are non-empty.
		/// </summary>
		public static AuthProvider ChannelAuth { get; private set; }

		public static string ChannelAccountCode { get; private set; }

		public static string ChannelAccessToken { get; private set; }

		public static void SetChannelAccount(AuthProvider auth, string channelAccountCode, string channelAccessToken)
		{
			ChannelAuth = auth;
			ChannelAccountCode = channelAccountCode;
			ChannelAccessToken = channelAccessToken;
		}
		/// <summary>
		/// Resetting to TEMP and empty strings makes SignUpStep3 treat the channel account as
		/// absent.
		/// </summary>
		public static void ClearChannelAccount()
		{
			ChannelAuth = AuthProvider.TEMP;
			ChannelAccountCode = String.Empty;
			ChannelAccessToken = String.Empty;
		}


		/// <summary>
		/// Each assignment writes straight to PlayerPrefs through the properties below.
		/// </summary>
		public static void SetupAccount(AuthProvider auth, string accountCode, string accessToken)
		{
			Auth = auth;
			AccountCode = accountCode;
			LoginAccessToken = accessToken;
		}
		/// <summary>
		/// Closes the user before wiping credentials. Zeroing AuthObjectId makes IsLoginAvailable
		/// false, and any half-gathered login provide list is dropped.
		/// </summary>
		public static void ClearAccount()
		{
			UserControl.Close();

			Auth = AuthProvider.TEMP;
			AccountCode = String.Empty;
			LoginAccessToken = String.Empty;
			AuthObjectId = 0L;
			CreateNow = false;
			LoginProvideList = null;
		}
		/// <summary>
		/// Judged only by the stored account code being non-empty, not by a server check.
		/// </summary>
		public static bool IsAccountExists
		{
			get { return String.IsNullOrEmpty(AccountCode) == false; }
		}

		/// <summary>
		/// Nonzero only after a successful login call has stored the server's id.
		/// </summary>
		public static bool IsLoginAvailable
		{
			get { return AuthObjectId != 0; }
		}


		/// <summary>
		/// Stored as an int; a missing key reads as enum value 0.
		/// </summary>
		public static AuthProvider Auth
		{
			get { return (AuthProvider)PlayerPrefs.GetInt("adkjsad", 0); }
			set { PlayerPrefs.SetInt("adkjsad", (int)value); }
		}
		public static string AccountCode
		{
			get { return PlayerPrefs.GetString("vjckkjd", String.Empty); }
			set { PlayerPrefs.SetString("vjckkjd", value); }
		}
		public static string LoginAccessToken
		{
			get { return PlayerPrefs.GetString("675tgh", String.Empty); }
			set { PlayerPrefs.SetString("675tgh", value); }
		}

		public static bool IsGuestMember
		{
			get { return (Auth == AuthProvider.TEMP); }
		}
		public static bool IsRegularMember
		{
			get { return (Auth != AuthProvider.TEMP); }
		}

		public static bool IsLogined
		{
			get { return UserControl.IsOpened; }
		}
		/// <summary>
		/// Stored as decimal text; a missing key reads as "0", giving 0.
		/// </summary>
		public static long AuthObjectId
		{
			get { return Int64.Parse(PlayerPrefs.GetString("gsdkln23r8yu9", "0")); }
			set { PlayerPrefs.SetString("gsdkln23r8yu9", value.ToString()); }
		}


		public enum SIGNUP_RESULT
		{
			Ok,
			Duplicated,
			BadNickname,
			CreateFailed,
			AuthFailed,
			AlreadyCreated,
			Except,
		}

		/// <summary>
		/// skipStep lets a caller resume: 0 runs every step, 1 skips creating the authentication, 2
		/// also skips createAccount, 3 also skips the channel login. A stored account code skips
		/// the first step even at 0. Example: skipStep 2 goes to SignUpStep2, where 1 &lt; 2 jumps
		/// to SignUpStep3; with a channel account set, 2 &lt; 2 is false, so it still logs in.
		/// </summary>
		public static void SignUp(int skipStep, string nickname, short languageCode, Action<SIGNUP_RESULT> callback)
		{
			if (0 < skipStep
			||  IsAccountExists == true)
			{
				SignUpStep2(skipStep, nickname, languageCode, callback);
				return;
			}
			// Starts from empty credentials and a zero auth object id so nothing from an earlier
			// account mixes into the new one.
			ClearAccount();

			Account.createAuthentication(
			(handle, authInfo) => {
				if (handle.isSucceed == true)
				{
					// The returned user id is stored as both account code and access token.
					SetupAccount(authInfo.provider, authInfo.userID, authInfo.userID);
					LocaleControl.LanguageCode = languageCode;
					CreateNow = true;
					SignUpStep2(skipStep, nickname, languageCode, callback);
				}
				else switch (handle.code)
				{
				case -5006: if (callback != null) { callback(SIGNUP_RESULT.CreateFailed); } break;
				default: if (callback != null) { callback(SIGNUP_RESULT.Except); } break;
				}
			});
		}
		/// <summary>
		/// Creates the game account with the stored credentials. On -5007 the outcome depends on
		/// the providers: if the stored Auth equals the channel's, it stops with AlreadyCreated;
		/// otherwise it carries on to SignUpStep3 as if created.
		/// </summary>
		private static void SignUpStep2(int skipStep, string nickname, short languageCode, Action<SIGNUP_RESULT> callback)
		{
			if (1 < skipStep)
			{
				SignUpStep3(skipStep, callback);
				return;
			}

			Account.createAccount(
			(handle) => {
				if (handle.isSucceed == true)
				{
					SignUpStep3(skipStep, callback);
				}
				else
				{
					switch (handle.code)
					{
					case -5000: if (callback != null) { callback(SIGNUP_RESULT.Duplicated); } break;
					case -5001: if (callback != null) { callback(SIGNUP_RESULT.BadNickname); } break;
					case -5007:
						if (Auth == ChannelAuth)
						{
							if (callback != null) { callback(SIGNUP_RESULT.AlreadyCreated); }
						}
						else
						{
							SignUpStep3(skipStep, callback);
						}
						break;
					default: if (callback != null) { callback(SIGNUP_RESULT.Except); } break;
					}
				}
			},
			Auth, AccountCode, LoginAccessToken, nickname, languageCode, ChannelIdNumber, CreateNow);
		}
		/// <summary>
		/// Without a full channel account, sign-up ends with Ok here. With one, it logs in with the
		/// stored credentials to obtain the auth object id that ChangeAuth requires, then links the
		/// channel account.
		/// </summary>
		private static void SignUpStep3(int skipStep, Action<SIGNUP_RESULT> callback)
		{
			if (ChannelAuth != AuthProvider.TEMP
			&&  String.IsNullOrEmpty(ChannelAccountCode) == false
			&&  String.IsNullOrEmpty(ChannelAccessToken) == false)
			{
				if (2 < skipStep)
				{
					SignUpStep4(skipStep, callback);
					return;
				}

				Account.login(
				(handle, player, authObjectId) => {
					if (handle.isSucceed == true)
					{
						// Stored before SignUpStep4 because ChangeAuth refuses to run while
						// AuthObjectId is 0.
						AuthObjectId = authObjectId.Value;
						SignUpStep4(skipStep, callback);
					}
					else switch (handle.code)
					{
					default: if (callback != null) { callback(SIGNUP_RESULT.Except); } break;
					}
				},
				Auth, AccountCode, LoginAccessToken, ChannelIdNumber, CreateNow, false, true);
			}
			else if (callback != null)
			{
				callback (SIGNUP_RESULT.Ok);
			}
		}
		/// <summary>
		/// Replaces the stored credentials with the channel's; Duplicated, Failed and Invalid all
		/// surface as AuthFailed.
		/// </summary>
		private static void SignUpStep4(int skipStep, Action<SIGNUP_RESULT> callback)
		{
			ChangeAuth (
				ChannelAuth, ChannelAccountCode, ChannelAccessToken,
				(result) =>
				{
					switch (result)
					{
						case CHANGE_RESULT.Ok:
							if (callback != null)
							{
								callback(SIGNUP_RESULT.Ok);
							}
							break;
						case CHANGE_RESULT.Duplicated:
						case CHANGE_RESULT.Failed:
						case CHANGE_RESULT.Invalid:
							if (callback != null)
							{
								callback(SIGNUP_RESULT.AuthFailed);
							}
							break;
						case CHANGE_RESULT.Except:
						default:
							if (callback != null)
							{
								callback(SIGNUP_RESULT.Except);
							}
							break;
					}
				});
		}




		public enum LOGIN_RESULT
		{
			Ok,
			UserNotFound,
			AuthFailed,
			Except,
		}

		/// <summary>
		/// Logs in with whatever PlayerPrefs holds; with no stored account it warns and reports
		/// Except with a null list.
		/// </summary>
		public static void LoginAuto(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			if (IsAccountExists == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if (callback != null)
				{
					callback (LOGIN_RESULT.Except, null);
				}
				return;
			}

			Login (Auth, AccountCode, LoginAccessToken, false, callback);
		}
		/// <summary>
		/// With isSimpleTest true it only checks the given credentials, storing them on success
		/// without opening the user or loading data. With false it opens the user and runs
		/// LoginStep2 onward. On failure, -3001 and -3008 wipe the stored account only in a full
		/// login, while -5002 zeroes the auth object id but keeps the credentials.
		/// </summary>
		public static void Login(AuthProvider auth, string accountCode, string accessToken, bool isSimpleTest, Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			Account.login(
			(handle, player, authObjectId) => {
				if (handle.isSucceed == true)
				{
					AuthObjectId = authObjectId.Value;
					// Cleared after any successful login so later calls no longer send the
					// creation flag.
					CreateNow = false;
					if (isSimpleTest == true)
					{
						SetupAccount(auth, accountCode, accessToken);
						LoginStepFinal(LOGIN_RESULT.Ok, callback);
					}
					else
					{
						UserControl.Open(player);
						AnySdkControl.KPI_SetAccount();
						LoginStep2(callback);
					}
				}
				else
				{
					// Only a full login closes the user, so a simple test leaves an existing
					// session alone.
					if (isSimpleTest == false)
					{
						UserControl.Close();
					}
					switch (handle.code)
					{
					case -3001:
					case -3008:
						if (isSimpleTest == false)
						{
							ClearAccount();
						}
						LoginStepFinal(LOGIN_RESULT.UserNotFound, callback);
						break;
					case -5002: // 인증수단은 있는데 유저정보가 없다.
						AuthObjectId = 0L;
						LoginStepFinal(LOGIN_RESULT.UserNotFound, callback);
						break;
					case -3002: LoginStepFinal(LOGIN_RESULT.AuthFailed, callback); break;
					default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
					}
				}
			},
			auth, accountCode, accessToken, ChannelIdNumber, CreateNow, false, isSimpleTest);
		}
		/// <summary>
		/// From here each step advances only on Ok. Any failure goes straight to LoginStepFinal
		/// with Except, and controls opened by earlier steps stay open.
		/// </summary>
		private static void LoginStep2(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			CardInventory.getCardList(
			(handle) => {
				if (handle.isSucceed == true)
				{
					InventoryControl.Open();
					LoginStep3(callback);
				}
				else
				{
					InventoryControl.Close();
					switch (handle.code)
					{
					default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
					}
				}
			});
		}
		private static void LoginStep3(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			GameControl.Update(
			(result) =>	{
				switch (result)
				{
				case GameControl.UPDATE_RESULT.Ok: LoginStep4(callback); break;
				case GameControl.UPDATE_RESULT.Except: default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
				}
			});
		}
		private static void LoginStep4(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			// The store is opened before asking for incomplete transactions; items those
			// transactions provide are gathered for the final callback.
			StoreControl.Open();
			StoreControl.UpdateIncompleteTransaction(
			(result, list) => {
				switch (result)
				{
				case StoreControl.UPDATE_RESULT.Ok:
					AddProvideList(list);
					LoginStep5(callback);
					break;
				case StoreControl.UPDATE_RESULT.Except:
					LoginStepFinal(LOGIN_RESULT.Except, callback);
					break;
				}
			});
		}
		private static void LoginStep5(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			// Items granted by the player's effects join the same gathered list after the store's.
			UserControl.UpdateMyEffects(
			(result, list) => {
				switch (result)
				{
				case UserControl.UPDATE_MY_EFFECT_RESULT.Ok:
					AddProvideList(list);
					LoginStep6(callback);
					break;
				case UserControl.UPDATE_MY_EFFECT_RESULT.Except:
				default:
					LoginStepFinal(LOGIN_RESULT.Except, callback);
					break;
				}
			});
		}
		private static void LoginStep6(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			LeagueWeeklyControl.GetRank(
			(result) => {
				switch (result)
				{
				case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok: LoginStep7(callback); break;
				case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Except: default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
				}
			});
		}
		private static void LoginStep7(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			LeagueDailyControl.GetRank(
			(result) => {
				switch (result)
				{
				case LeagueDailyControl.LEAGUE_GET_RANK_RESULT.Ok: LoginStep8(callback); break;
				case LeagueDailyControl.LEAGUE_GET_RANK_RESULT.Except: default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
				}
			});
		}
		private static void LoginStep8(Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			// Language and channel are read when this step runs, so changes made during the
			// earlier steps are used.
			short languageCode = LocaleControl.LanguageCode;
			int channelIdNumber = ChannelIdNumber;
			PromotionControl.GetStatus(languageCode, channelIdNumber,
			(result) => {
				switch (result)
				{
				case PromotionControl.GET_STATUS_RESULT.Ok: LoginStepFinal(LOGIN_RESULT.Ok, callback); break;
				case PromotionControl.GET_STATUS_RESULT.Except: default: LoginStepFinal(LOGIN_RESULT.Except, callback); break;
				}
			});
		}

		/// <summary>
		/// Gathers provided items across one login; null means nothing was gathered. Example: the
		/// store returns 2 items and effects 1, so the callback gets 3 items in that order; if both
		/// return null, the callback gets null.
		/// </summary>
		private static List<ProvideControl.Provide> LoginProvideList;
		private static void AddProvideList(List<ProvideControl.Provide> list)
		{
			if (list != null)
			{
				if(LoginProvideList == null)
				{
					LoginProvideList = new List<ProvideControl.Provide>();
				}

				LoginProvideList.AddRange(list);
			}
		}
		/// <summary>
		/// The field is taken and cleared before calling back, so a callback that starts another
		/// login begins with an empty list. The list may be null even on Ok.
		/// </summary>
		private static void LoginStepFinal(LOGIN_RESULT result, Action<LOGIN_RESULT, List<ProvideControl.Provide>> callback)
		{
			List<ProvideControl.Provide> list = LoginProvideList;
			LoginProvideList = null;
			if (callback != null)
			{
				callback(result, list);
			}
		}


		public enum CHANGE_RESULT
		{
			Ok,
			Duplicated,
			Failed,
			Invalid,
			Except,
		}

		/// <summary>
		/// Needs a stored account and a nonzero auth object id. It sends the current id and token
		/// as proof along with the new credentials, and on success replaces all three stored
		/// values. Codes map as -3002 Failed, -3006 Duplicated, -3008 Invalid, and any other code
		/// Except.
		/// </summary>
		public static void ChangeAuth(AuthProvider auth, string id, string accessToken, Action<CHANGE_RESULT> callback)
		{
			if (IsAccountExists == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if (callback != null)
				{
					callback (CHANGE_RESULT.Except);
				}
				return;
			}

			if (IsLoginAvailable == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if (callback != null)
				{
					callback (CHANGE_RESULT.Except);
				}
				return;
			}

			Account.changeAuthentication(
			(handle) => {
				if (handle.isSucceed == true)
				{
					Auth = auth;
					AccountCode = id;
					LoginAccessToken = accessToken;
					if (callback != null)
					{
						callback(CHANGE_RESULT.Ok);
					}
				}
				else
				{
					switch (handle.code)
					{
						case -3002:
							if (callback != null)
							{
								callback(CHANGE_RESULT.Failed);
							}
							break;
						case -3006:
							if (callback != null)
							{
								callback(CHANGE_RESULT.Duplicated);
							}
							break;
						case -3008:
							if (callback != null)
							{
								callback(CHANGE_RESULT.Invalid);
							}
							break;
						default:
							if (callback != null)
							{
								callback(CHANGE_RESULT.Except);
							}
							break;
					}
				}
			},
			AuthObjectId, LoginAccessToken,
			auth, id, accessToken, ChannelIdNumber);
		}




		public enum UPDATE_ACCESSTOKEN_RESULT
		{
			Ok,
			Except,
		}
		// 소켓 끊어진 간헐적인 상황에서 서버에 토큰 받아 옴
		public static void UpdateAccessToken(Action<UPDATE_ACCESSTOKEN_RESULT> callback)
		{
			// Runs only with a stored account and an open user. It logs in again with the stored
			// credentials, passing true then false as the last two flags where Login passes false
			// then isSimpleTest. Failure closes the user; success refreshes the auth object id.
			if(IsAccountExists == true
			&& IsLogined == true)
			{
				Account.login(
				(handle, player, authObjectId) => {
					if (handle.isSucceed == true)
					{
						AuthObjectId = authObjectId.Value;
						CreateNow = false;
						if (callback != null)
						{
							callback (UPDATE_ACCESSTOKEN_RESULT.Ok);
						}
					}
					else
					{
						UserControl.Close();
						if (callback != null)
						{
							callback (UPDATE_ACCESSTOKEN_RESULT.Except);
						}
					}
				},
				Auth, AccountCode, LoginAccessToken, ChannelIdNumber, CreateNow,
				true, false);
			}
			else
			{
				if (callback != null)
				{
					callback (UPDATE_ACCESSTOKEN_RESULT.Except);
				}
			}
		}

		/// <summary>
		/// Checks modes in order: guest-only throws; channel mode logs out through the SDK only if
		/// it supports logout or account switching, else throws; SSNet mode clears local state.
		/// With no mode set nothing happens, and callers must be ready to catch the exceptions.
		/// </summary>
		public static void Logout()
		{
			if (AnySdkControl.UseGuestOnly == true)
			{
				throw new Exception ("NOT_SUPPORT_LOGOUT:GUEST_ONLY");
			}
			else if (AnySdkControl.UseChannel == true)
			{	
				if (AnySdkControl.IsChannelLogout == true
				||  AnySdkControl.IsChannelSwitchAccount == true)
				{
					AnySdkControl.LogoutToSdk ();
				}
				else
				{
					throw new Exception ("NOT_SUPPORT_LOGOUT:SDK_NOT_SUPPORTED");
				}		
			}
			else if (AnySdkControl.UseSSNet == true)
			{
				OnLogout ();
			}
		}
		/// <summary>
		/// Clears the stored and channel credentials before resetting the rest of the system.
		/// </summary>
		private static void OnLogout()
		{
			ClearAccount();
			ClearChannelAccount();
			SystemControl.Reset();
		}


		public enum DELETE_RESULT
		{
			Ok,
			Except,
			InvalidSession,
			NotMatchPassword,
		}

		/// <summary>
		/// Needs a stored account and an open user; a successful server delete also clears the
		/// local account and channel credentials.
		/// </summary>
		public static void Delete(Action<DELETE_RESULT> callback)
		{
			if (IsAccountExists == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if (callback != null)
				{
					callback (DELETE_RESULT.Except);
				}
				return;
			}

			if (IsLogined == false)
			{
				Debug.LogWarning("BAD_LOGIC:NOT_LOGINED");
				if (callback != null)
				{
					callback (DELETE_RESULT.Except);
				}
				return;
			}

			Account.delete(
			(handle) => {
				if (handle.isSucceed == true)
				{
					ClearAccount();
					ClearChannelAccount();
					if (callback != null)
					{
						callback(DELETE_RESULT.Ok);
					}
				}
				else
				{
					switch (handle.code)
					{
						default:
							if (callback != null)
							{
								callback(DELETE_RESULT.Except);
							}
							break;
					}
				}
			});
		}




		public enum CHANGE_EMAIL_RESULT
		{
			Ok,
			InvalidEmail,
			InvalidPassword,
			Duplicated,
			Except,
		}

		/// <summary>
		/// Reuses changeAuthentication, with the password as both the current proof and the new
		/// token, and keeps the current provider. Only the account code is updated locally on
		/// success. Codes map as -3002 InvalidPassword, -3006 Duplicated, -3008 InvalidEmail.
		/// </summary>
		public static void ChangeEmail(string email, string password, Action<CHANGE_EMAIL_RESULT> callback)
		{
			if (IsAccountExists == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if (callback != null)
				{
					callback (CHANGE_EMAIL_RESULT.Except);
				}
				return;
			}

			if (IsLoginAvailable == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if (callback != null)
				{
					callback (CHANGE_EMAIL_RESULT.Except);
				}
				return;
			}

			Account.changeAuthentication(
			(handle) => {
				if (handle.isSucceed == true)
				{
					AccountCode = email;
					if (callback != null)
					{
						callback(CHANGE_EMAIL_RESULT.Ok);
					}
				}
				else
				{
					switch (handle.code)
					{
						case -3002:
							if (callback != null)
							{
								callback(CHANGE_EMAIL_RESULT.InvalidPassword);
							}
							break;
						case -3006:
							if (callback != null)
							{
								callback(CHANGE_EMAIL_RESULT.Duplicated);
							}
							break;
						case -3008:
							if (callback != null)
							{
								callback(CHANGE_EMAIL_RESULT.InvalidEmail);
							}
							break;
						default:
							if (callback != null)
							{
								callback(CHANGE_EMAIL_RESULT.Except);
							}
							break;
					}
				}
			},
			AuthObjectId, password,
			Auth, email, password, ChannelIdNumber);
		}




		public enum CHANGE_PASSWORD_RESULT
		{
			Ok,
			InvalidPassword,
			Except,
		}

		/// <summary>
		/// The old password is the proof and the new one becomes the token under the same provider
		/// and account code; success stores the new password as LoginAccessToken, which later
		/// logins send.
		/// </summary>
		public static void ChangePassword(string password, string passwordNew, Action<CHANGE_PASSWORD_RESULT> callback)
		{
			if (IsAccountExists == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_NOT_FOUND");
				if (callback != null)
				{
					callback (CHANGE_PASSWORD_RESULT.Except);
				}
				return;
			}

			if (IsLoginAvailable == false)
			{
				Debug.LogWarning("BAD_LOGIC:AUTH_OBJECT_ID_IS_NULL");
				if (callback != null)
				{
					callback (CHANGE_PASSWORD_RESULT.Except);
				}
				return;
			}

			Account.changeAuthentication(
			(handle) => {
				if (handle.isSucceed == true)
				{
					LoginAccessToken = passwordNew;
					if (callback != null)
					{
						callback(CHANGE_PASSWORD_RESULT.Ok);
					}
				}
				else
				{
					switch (handle.code)
					{
						case -3002:
							if (callback != null)
							{
								callback(CHANGE_PASSWORD_RESULT.InvalidPassword);
							}
							break;
						default:
							if (callback != null)
							{
								callback(CHANGE_PASSWORD_RESULT.Except);
							}
							break;
					}
				}
			},
			AuthObjectId, password,
			Auth, AccountCode, passwordNew, ChannelIdNumber);
		}
	}
}
