/*
 * Dispatches app links: an ss URI is routed by its lower-cased host to a popup or scene handler,
 * while http and https URIs open in the platform web view after a short loading pause. Each
 * handler parses the query string into key/value pairs with UriQuery, fills popup parameters or
 * static selection state, and then opens the popup or scene. The caller's callback, when given,
 * receives Ok or Cancel once the popup closes or the scene finishes opening. The full-image popup
 * can chain into another OpenUri call through its link parameter, and keeps its pending image load
 * in a static field until the popup closes.
 */
using System;
using System.Text;
using System.Collections.Generic;

using sdkplugin;

using UnityEngine;

using com.quaretra.superstar.client;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.control
{
	public static class UriExecuteControl
	{
		/// <summary>
		/// Outcome reported to OpenUri callers: Ok for confirmation or completed navigation, Cancel
		/// when a popup is closed any other way.
		/// </summary>
		public enum URI_RESULT
		{
			Ok,
			Cancel,
		}

		/// <summary>
		/// Holds the pending full-popup image load so it stays referenced while the image
		/// downloads, and is cleared when that popup closes.
		/// </summary>
		static WWWFile.Result FullPopImageSaveResult;
		public static void OpenUri(Uri uri, Action<URI_RESULT> callback)
		{
			string scheme = uri.Scheme.ToLower();
			if ("ss" == scheme)
			{
				string host = uri.Host.ToLower();

				switch (host)
				{
					case "popup1":
						OpenPopup(uri.Query, callback);
						break;

					case "fullpopup1":
						OpenFullPopup(uri.Query, callback);
						break;

					case "store":
						OpenStorePopup(uri.Query, callback);
						break;

					case "signup":
						OpenSignupPopup(uri.Query, callback);
						break;

					// Both hosts lead to the same music-selection scene, reading the same query
					// keys.
					case "selectmusic":
					case "leaguetip":
						OpenSelectMusicScene(uri.Query, callback);
						break;

					case "inventory":
						OpenInventoryScene(uri.Query, callback);
						break;

					case "fandom":
						OpenFandomPopup(uri.Query, callback);
						break;

					case "promotion":
						OpenPromotionPopup(uri.Query, callback);
						break;
				}
			}
			else if ("http" == scheme || "https" == scheme)
			{
				OpenUrlSafe(uri.ToString(), 0.5f);
				// The callback fires immediately with Ok, before the web view appears at the end
				// of the 0.5 second wait, so callers cannot tell whether the page opened.
				if (null != callback)
				{
					callback(URI_RESULT.Ok);
				}
			}
			else
			{
				// Any other scheme only logs a warning and never invokes the callback.
				Debug.LogWarning(string.Format("UNKNOWN URI:{0}", uri.ToString()));
			}
		}
		public static void OpenUrlSafe(string url, float delay = 1f)
		{
			// The loading indicator covers the delay; it is completed inside the wait callback
			// just before the web view is shown, so the two always stay paired.
			LoadingIndicator.Active();
			Wait.Active(delay, true, delegate(Wait.Data _)
			{
				LoadingIndicator.Complete();
				PluginBridge.showWebView(url);
			});
		}
		static void OpenPopup(string query, Action<URI_RESULT> callback)
		{
			Dictionary<string, string> keyValues = UriQuery.ParseKeyValues(query);
			var popParams = new Popup.Params();
			// The icon, title, msg and btnok keys must all be present, because the dictionary
			// indexer throws when a key is missing.
			popParams.icon = keyValues["icon"];
			popParams.title = LocaleControl.TryParseString(keyValues["title"]);
			popParams.message = LocaleControl.TryParseString(keyValues["msg"]);
			popParams.btnOkText = LocaleControl.TryParseString(keyValues["btnok"]);

			Popup.Open("Popup_Notice_1Btn", popParams, delegate(Popup pop, Popup.Result btn)
			{
				if (null != callback)
				{
					callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
				}
			});
		}
		static void OpenFullPopup(string query, Action<URI_RESULT> callback)
		{
			string link;
			Dictionary<string, string> keyValues = UriQuery.ParseKeyValues(query);
			// The imageurl key is required; the name parsed from it is used as the file name for
			// cached and downloaded copies.
			string url = keyValues["imageurl"];
			string filename = UriQuery.ParseSimple(url);
			string file;
			string filePath;
			if (keyValues.TryGetValue("file", out file))
			{
				// With file=banner the cache path becomes the image folder followed by
				// "fullpop/banner.i.bytes", and the load may then come from that file or from the
				// network; without a file key only the network URL is used.
				filePath = string.Format("{0}fullpop/{1}.i.bytes", AssetControl.PATH_FOLDER_IMAGE, file);
			}
			else
			{
				filePath = null;
				file = null;
			}
			if (!keyValues.TryGetValue("link", out link))
			{
				link = null;
			}

			LoadingIndicator.Active();
			WWWFile.OnResultCallback onResult = (WWWFile.Result ret) =>
			{
				LoadingIndicator.Complete();
				Popup.Params popParams = new Popup.Params();
				// A failed load still opens the popup, only with no texture, so the user can
				// always dismiss it.
				popParams.texture = ret.Value.IsSucceed ? ret.Value.Texture : null;
				popParams.btnOkIsImage = true;
				popParams.useBtnX = true;

				Popup.Open("Popup_FullImg", popParams, delegate(Popup pop, Popup.Result btn)
				{
					UriExecuteControl.FullPopImageSaveResult = null;

					if (btn.isOk)
					{
						if (!string.IsNullOrEmpty(link))
						{
							// Confirming with a link replays that link through OpenUri and hands
							// the same callback on, so the final result comes from the chained
							// target; the Uri constructor throws if the link is not a well-formed
							// absolute URI.
							UriExecuteControl.OpenUri(new Uri(link), callback);
						}
						else if (null != callback)
						{
							callback.Invoke(URI_RESULT.Ok);
						}
					}
					else if (null != callback)
					{
						callback.Invoke(URI_RESULT.Cancel);
					}
				});
			};
			if (!string.IsNullOrEmpty(filePath))
			{
				FullPopImageSaveResult = WWWFile.LoadFrom_File_or_Location(WWWFile.TYPE.TEXTURE, filePath, filename, WWWFile.Location.CreateAuto(filePath, url, filename), 16, WWWFile.ORDER.IMMEDIATE, onResult);
			}
			else
			{
				FullPopImageSaveResult = WWWFile.LoadFrom_Location(WWWFile.TYPE.TEXTURE, WWWFile.Location.CreateNet(url), 16, WWWFile.ORDER.IMMEDIATE, onResult);
			}
		}
		static void OpenStorePopup(string query, Action<URI_RESULT> callback)
		{
			Dictionary<string, string> keyValues = UriQuery.ParseKeyValues(query);
			ShopPopup.Params popParams = new ShopPopup.Params();
			popParams.icon = LocaleControl.GetString(LocaleCodes.SHOP_POP_ICON);
			popParams.title = LocaleControl.GetString(LocaleCodes.SHOP_POP_TITLE);

			// The type key is required and matched case-insensitively; an unrecognised value
			// leaves popParams.type at its default.
			switch (keyValues["type"].ToLower())
			{
				case "cash":
				case "cashstore":
				case "cashstoredata":
				case "diamond":
				case "diamondstore":
				case "diamondstoredata":
					popParams.type = ShopPopup.TYPE.Cash;
					break;

				case "gold":
				case "goldstore":
				case "goldstoredata":
				case "rhythmpoint":
				case "rhythmpointstore":
				case "rhythmpointstoredata":
					popParams.type = ShopPopup.TYPE.Gold;
					break;

				case "ticket":
				case "ticketstore":
				case "ticketstoredata":
				case "playticket":
				case "playticketstore":
				case "playticketstoredata":
				case "headphone":
				case "headphonestore":
				case "headphonestoredata":
					popParams.type = ShopPopup.TYPE.Ticket;
					break;

				case "card":
				case "cardstore":
				case "cardstoredata":
					popParams.type = ShopPopup.TYPE.CardPack;
					break;

				case "cardinvenexpand":
				case "cardinvenexpandstore":
				case "cardinvenexpandstoredata":
					popParams.type = ShopPopup.TYPE.InvenExpand;
					break;

				case "package":
				case "packagestore":
				case "packagestoredata":
				case "beginner":
				case "beginnerstore":
				case "beginnerstoredata":
					popParams.type = ShopPopup.TYPE.Package;
					break;

				case "subscribe":
				case "subscribestore":
				case "subscribestoredata":
				case "monthlyfee":
				case "monthlyfeestore":
				case "monthlyfeestoredata":
					popParams.type = ShopPopup.TYPE.MonthlyFree;
					break;
			}

			Popup.OpenByScene("Popup_Shop", popParams, delegate(Popup pop, Popup.Result btn)
			{
				if (null != callback)
				{
					callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
				}
			});
		}
		static void OpenSignupPopup(string query, Action<URI_RESULT> callback)
		{
			SignUpPopup.Params popParams = new SignUpPopup.Params();
			popParams.icon = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_ICON);
			popParams.title = LocaleControl.GetString(LocaleCodes.SIGN_UP_POP_TITLE);
			// The login callback is intentionally empty; the result reaches the caller only
			// through the popup's close handler.
			popParams.loginCallback = delegate
			{

			};

			Popup.Open("Popup_Sign_Up", popParams, delegate(Popup pop, Popup.Result btn)
			{
				if (null != callback)
				{
					callback(btn.isOk ? URI_RESULT.Ok : URI_RESULT.Cancel);
				}
			});
		}
		static void OpenFandomPopup(string query, Action<URI_RESULT> callback)
		{
			// Acts only while the lobby scene is current; in any other scene this does nothing.
			LobbyScene scene = SceneControl.SceneInstance as LobbyScene;
			if (null != scene)
			{
				scene.OnFandom();
			}
		}
		/// <summary>
		/// Same as OpenFandomPopup, but opens the lobby's event view with no argument.
		/// </summary>
		static void OpenPromotionPopup(string query, Action<URI_RESULT> callback)
		{
			LobbyScene scene = SceneControl.SceneInstance as LobbyScene;
			if (null != scene)
			{
				scene.OnEvent(null);
			}
		}
		static void OpenSelectMusicScene(string query, Action<URI_RESULT> callback)
		{
			Dictionary<string, string> keyValues = UriQuery.ParseKeyValues(query);
			if (null != keyValues)
			{
				string value;
				short valueShort;

				// Selections are written into GameControl before the scene opens; a missing or
				// non-numeric value keeps the previous selection, so "music=12&difficult=2" sets
				// code 12 and difficulty value 2.
				if (keyValues.TryGetValue("music", out value) && short.TryParse(value, out valueShort))
				{
					GameControl.SelectedMusicCode = valueShort;
				}

				if (keyValues.TryGetValue("difficult", out value) && short.TryParse(value, out valueShort))
				{
					GameControl.SelectedDifficult = (client.model.type.Difficult)valueShort;
				}
			}

			// The indicator is raised here and not completed in this method.
			LoadingIndicator.Active();
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.SelectMusic, delegate
			{
				if (null != callback) { callback(URI_RESULT.Ok); }
			});
		}
		static void OpenInventoryScene(string query, Action<URI_RESULT> callback)
		{
			Dictionary<string, string> keyValues = UriQuery.ParseKeyValues(query);
			if (null != keyValues)
			{
				string value;
				short valueShort;
				// A valid team value preselects that group in InventoryControl before the
				// inventory scene opens; otherwise the earlier selection stays.
				if (keyValues.TryGetValue("team", out value) && short.TryParse(value, out valueShort))
				{
					InventoryControl.SelectedGroupCode = valueShort;
				}
			}

			LoadingIndicator.Active();
			SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory, delegate
			{
				if (null != callback) { callback(URI_RESULT.Ok); }
			});
		}

	}
}
