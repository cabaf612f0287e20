/*
 * Runs in-app purchases and in-game currency spending against the server's Store and Game calls,
 * and keeps local balances and observers in step with the results. For a real-money purchase, a
 * Buy method calls IAP_Start, which stores the check function and caller's callback in static
 * fields. It then runs the begin request and passes the server's purchase object id to
 * AnySdkControl.TryPurchase. A later IAP_Done starts a coroutine that polls the check function
 * until the server gives a final status, and each outcome goes through IAP_Close, which clears the
 * stored state and calls the stored callback. UpdateIncompleteTransaction re-checks pending
 * transactions one at a time, card packs, inventory expansion and force unlock are single server
 * calls, and every coroutine here stops once Close clears IsOpened.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;


using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.external;


using com.quaretra.superstar.app.popup;



namespace com.quaretra.superstar.app.control.contents
{
	public class StoreControl
	{
		const string CLASSNAME = "StoreControl";

		/// <summary>
		/// Set by Open and cleared by Close; each coroutine started in this class gets a
		/// CancellableSignal whose predicate is !IsOpened, so clearing the flag makes that
		/// coroutine end at its next cancel check without calling any callback.
		/// </summary>
		public static bool IsOpened { get; private set; }


		public enum TYPE
		{
			Diamond		= 0,	// ダイヤモンド
			RhythmPoint,		// リズムポイント
			Haedphone,			// ヘッドホン
			Card,				// カード
			CardInvenExpand,	// カード枠
		}


		
		
		/// <summary>
		/// Close runs first so its reset happens before the flag is set again; the end state is
		/// always IsOpened true.
		/// </summary>
		public static void Open()
		{
			Close();

			IsOpened = true;
		}

		public static void Close()
		{
			// Closing an already closed store does nothing.
			if (IsOpened == false) return;

			IsOpened = false;

		}


		// 未完了トランザクションの最新化
		public enum UPDATE_RESULT
		{
			Ok = 0,
			Except,
		}
		/// <summary>
		/// Asks the server for pending transactions. If both arrays are null or empty, it reports
		/// Ok with a null list at once. Otherwise it queues a coroutine that checks each
		/// transaction. A failed status request reports Except with a null list.
		/// </summary>
		public static void UpdateIncompleteTransaction(Action<UPDATE_RESULT, List<ProvideControl.Provide>> callback)
		{
			Store.getPayStatus((handle, incomp) =>
			{
				if (handle.isSucceed)
				{
					if (    (incomp.purchaseTransaction        == null || incomp.purchaseTransaction.Length        == 0)
						 && (incomp.packagePurchaseTransaction == null || incomp.packagePurchaseTransaction.Length == 0) )
					{
						if (callback != null) callback(UPDATE_RESULT.Ok, null);
					}
					else
					{
						// Cancels when the store is closed, which stops the re-check task partway
						// without a callback.
						var signal = new CancellableSignal(() => !StoreControl.IsOpened);
						CoroutineTaskManager.AddTask(UpdateIncompleteTransactionTask(signal, incomp, callback));
					}
				}
				else
				{
					var code = handle.code;
					if (callback != null) callback(UPDATE_RESULT.Except, null);
				}
			});
		}

		/// <summary>
		/// Shared by the task and each subtask: isExcept stops the loop, and list collects provided
		/// items from every successful check; list stays null if no check returned items.
		/// </summary>
		private class TaskStatus
		{
			public bool						isExcept	;
			public List<ProvideControl.Provide>	list		;
		}
		/// <summary>
		/// Walks regular purchases and then package purchases in order, one subtask at a time. Each
		/// subtask enumerator is driven by hand with MoveNext, so its yields reach the coroutine
		/// runner and the cancel signal can be checked after every step.
		/// </summary>
		private static IEnumerator UpdateIncompleteTransactionTask(CancellableSignal signal, com.quaretra.superstar.client.model.account.IncompleteTransactions incomp, Action<UPDATE_RESULT, List<ProvideControl.Provide>> callback)
		{
			var taskStatus = new TaskStatus();



			if (0 < (incomp.purchaseTransaction?.Length ?? 0))
			{
				for (int i=0; i<incomp.purchaseTransaction.Length; i++)
				{
					var enm = UpdateIncompleteTransactionSubTask(signal, incomp.purchaseTransaction[i], taskStatus);
					while (enm.MoveNext())
					{
						yield return enm.Current;
						if (CancellableSignal.IsCanceled(signal)) yield break;
					}
					if (CancellableSignal.IsCanceled(signal)) yield break;
					// A failed transaction stops the walk, so later transactions are not checked
					// in this run.
					if (taskStatus.isExcept) yield break;
				}
			}



			if (0 < (incomp.packagePurchaseTransaction?.Length ?? 0))
			{
				for (int i=0; i<incomp.packagePurchaseTransaction.Length; i++)
				{
					var enm = UpdateIncompleteTransactionSubTask(signal, incomp.packagePurchaseTransaction[i], taskStatus);
					while (enm.MoveNext())
					{
						yield return enm.Current;
						if (CancellableSignal.IsCanceled(signal)) yield break;
					}
					if (CancellableSignal.IsCanceled(signal)) yield break;
					if (taskStatus.isExcept) yield break;
				}
			}
			


			if (taskStatus.isExcept)
			{
				if (callback != null) callback(UPDATE_RESULT.Except, taskStatus.list);
				yield break;
			}
			
			// The list passed here holds items from all checked transactions in order, or null if
			// none returned items.
			if (callback != null) callback(UPDATE_RESULT.Ok, taskStatus.list);
			yield break;
		}

		/// <summary>
		/// Builds the server order id from the object id, picks the check request by item category,
		/// and waits for IAP_Check's answer. A transaction with no category is checked as a
		/// beginner package.
		/// </summary>
		private static IEnumerator UpdateIncompleteTransactionSubTask(CancellableSignal signal, com.quaretra.superstar.client.model.account.IncompleteTransactions.Object incompObj, TaskStatus taskStatus)
		{
			string serverOrderId;
			try
			{
				// A 16-character zero-filled order id is built from the object id and
				// VersionControl.ServerNumber. If this throws, the warning is logged and
				// IAP_Except closes whatever purchase is stored in keepCallback.
				serverOrderId = SystemExtension.ToZeroFilledString(incompObj.objectID, 16, VersionControl.ServerNumber, true);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning(e);
				Debug.LogWarning("IAP BUG! OBJECT_ID:"+incompObj.objectID);
				IAP_Except();
				yield break;
			}

			CheckFunc checkFunc = null;

			if (incompObj.itemCategory.HasValue)
			{
				switch (incompObj.itemCategory)
				{
				case ItemCategory.RHYTHM_POINT	: checkFunc = Store.buyRhythmPointCheck		; break;
				case ItemCategory.DIAMOND		: checkFunc = Store.buyDiamondCheck			; break;
				case ItemCategory.HEADPHONE		: checkFunc = Store.buyHeadphoneCheck		; break;
				// Both card pack categories use the beginner package check.
				case ItemCategory.CARD_PACK_BEGINNER:
				case ItemCategory.CARD_PACK_SUPER: checkFunc = Store.buyBeginnerPackageCheck; break;
				case ItemCategory.SUBSCRIBE		: checkFunc = Store.buySubscribeCheck		; break;
				case ItemCategory.MUSIC_CLEAR	: checkFunc = Game.stageForceClear			; break;		
				// An unknown category leaves checkFunc null, so no request is sent, and isExcept
				// makes the outer task stop.
				default: Debug.LogWarning("BAD_CATEGORY:"+incompObj.itemCategory); taskStatus.isExcept = true; break;
				}
			}
			else
			{
				checkFunc = Store.buyBeginnerPackageCheck	;
			}



			if (checkFunc != null)
			{
				bool isWait = true;
				// An Ok result adds its items to the shared list. An Except result, or any other
				// result, marks the task as failed.
				IAP_Check(incompObj.objectID, serverOrderId, checkFunc, (result, status, list) =>
				{
					isWait = false;
					switch (result)
					{
					case IAPCHECK_RESULT.Ok:
						if (list != null)
						{
							// Capacity is twice the first batch, e.g. 3 returned items give room
							// for 6 before the list grows.
							if (taskStatus.list == null) taskStatus.list = new List<ProvideControl.Provide>(list.Count*2);
							taskStatus.list.AddRange(list);
						}
						break;
					
					case IAPCHECK_RESULT.Except:
					default:
						taskStatus.isExcept = true;
						break;
					}
				});
				// Yields one frame per pass until the check callback clears isWait.
				while (isWait)
				{
					yield return 0;
					if (CancellableSignal.IsCanceled(signal)) yield break;
				}
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}
		}
		
		
		
		
		/// <summary>
		/// The purchase in progress: written by IAP_Start, read by the polling coroutine, cleared
		/// by IAP_Close. A second IAP_Start before a close overwrites both.
		/// </summary>
		private static System.Action<IAP_RESULT, List<ProvideControl.Provide>> keepCallback = null;
		private static CheckFunc keepCheckFunc = null;
		
		
		/// <summary>
		/// Both fields are cleared before the callback runs, so the callback can start a new
		/// purchase without its fresh state being wiped. A repeat close finds keepCallback null and
		/// calls nothing.
		/// </summary>
		private static void IAP_Close(IAP_RESULT ret, List<ProvideControl.Provide> list)
		{
			var callback = keepCallback;
			keepCallback = null;
			keepCheckFunc = null;

			if (callback != null) callback(ret, list);
		}

		/// <summary>
		/// Each public IAP_ method maps one outcome onto IAP_Close; with no purchase stored, it has
		/// no effect.
		/// </summary>
		public static void IAP_Cancel()
		{
			IAP_Close(IAP_RESULT.Cancel, null);
		}
		
		public static void IAP_Fail()
		{
			IAP_Close(IAP_RESULT.Fail, null);
		}
		
		public static void IAP_FailFromChannel()
		{
			IAP_Close(IAP_RESULT.FailFromChannel, null);
		}
		
		public static void IAP_Except()
		{
			IAP_Close(IAP_RESULT.Except, null);
		}
		
		public static void IAP_Succeed(List<ProvideControl.Provide> list)
		{
			IAP_Close(IAP_RESULT.Ok, list);
		}
		
		public static void IAP_Skip()
		{
			IAP_Close(IAP_RESULT.Skip, null);
		}

		public static void IAP_Already()
		{
			IAP_Close(IAP_RESULT.Already, null);
		}



		
		public enum IAP_RESULT
		{
			Ok = 0,
			
			Cancel,				// キャンセル
			Fail,				// プラットフォーム側で失敗
			FailFromChannel,	// チャンネル側で失敗（構文エラー？）
			
			Skip,				// リトライを中止して諦め
			Except,				// サーバと通信エラー（課金前、課金中、課金後なのか不明（スキップ扱いとなる））

			Already,			// 既に購入済み
		}
		/// <summary>
		/// The fields are stored before the begin request because a failed begin calls IAP_Except,
		/// which reads keepCallback.
		/// </summary>
		private static void IAP_Start(BeginFunc beginFunc, CheckFunc checkFunc, short code, string productCode, string productNameOriginal, string productNameForIap1, string productNameForIap2, double price, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			keepCheckFunc	= checkFunc	;
			keepCallback	= callback	;

			IAP_Begin(beginFunc, checkFunc, code, productCode, productNameOriginal, productNameForIap1, productNameForIap2, price);
		}

		private static void IAP_Begin(BeginFunc beginFunc, CheckFunc checkFunc, short code, string productCode, string productNameOriginal, string productNameForIap1, string productNameForIap2, double price)
		{
			// On success, the server-issued purchase object id goes to AnySdkControl.TryPurchase
			// with the product code, IAP names and price. The purchase is then waiting for
			// IAP_Done.
			beginFunc(
				(handle, purchaseObjectID) =>
				{
					if (handle.isSucceed)
					{
						AnySdkControl.TryPurchase(purchaseObjectID.Value, productCode, productNameForIap1, productNameForIap2, price);
					}
					else
					{
						var code2 = handle.code;
						// A failed begin request ends the purchase as Except through the stored
						// callback.
						IAP_Except();
					}
				},
				
				code,
				VersionControl.VersionString,
				LoginControl.ChannelId,
				LoginControl.ChannelIdNumber
				);
		}

		/// <summary>
		/// Waits the given number of seconds before handing the id and order id to IAP_Done.
		/// </summary>
		private static IEnumerator IAP_WaitAndDone(float sec, long purchaseObjectId, string serverOrderId)
		{
			yield return new WaitForSeconds(sec);
			IAP_Done(purchaseObjectId, serverOrderId);
		}
		
		/// <summary>
		/// A negative object id ends the purchase as Except. Zero or more starts the polling
		/// coroutine with the stored check function.
		/// </summary>
		public static void IAP_Done(long purchaseObjectId, string serverOrderId)
		{
			if (0 <= purchaseObjectId)
			{
				var signal = new CancellableSignal(() => !StoreControl.IsOpened);
				CoroutineTaskManager.AddTask(IAP_CheckAndWait(signal, purchaseObjectId, serverOrderId));
			}
			else
			{
				IAP_Except();
			}
		}

		
		/// <summary>
		/// Polls the server once per round. Except or FAIL close the purchase, COMPLETE closes it
		/// with the provided items, and ALREADY closes it as already bought. BEGIN means the
		/// purchase is still pending: the first two rounds wait 5 seconds and ask again, and later
		/// rounds ask the user whether to retry.
		/// </summary>
		private static IEnumerator IAP_CheckAndWait(CancellableSignal signal, long purchaseObjectID, string serverOrderID)
		{
			// One WaitForSeconds instance is reused for every 5-second pause.
			var wfs5 = new WaitForSeconds(5);



			int count = 0;
			while(true)
			{
				count++;



				bool				isWait		= true;
				bool				isExcept	= false;
				// Stays FAIL unless an Ok check supplies a status.
				PurchaseStatus		status		= PurchaseStatus.FAIL;
				List<ProvideControl.Provide>	provideList = null;

				
				IAP_Check(purchaseObjectID, serverOrderID, keepCheckFunc, (result, status_, list) =>
				{
					isWait = false;
					switch (result)
					{
					case IAPCHECK_RESULT.Ok:
						status		= status_	;
						provideList	= list		;
					break;
					
					case IAPCHECK_RESULT.Except:
					default:
						isExcept		= true		;
					break;
					}
				});



				while (isWait) 
				{
					yield return 0;
					if (CancellableSignal.IsCanceled(signal)) yield break;
				}
				if (CancellableSignal.IsCanceled(signal)) yield break;



				if (isExcept)
				{
					IAP_Except();
					yield break;
				}



				if (status == PurchaseStatus.FAIL)
				{
					IAP_Fail();
					yield break;
				}
				
				// なんらかの理由で、まだ購入されてない(保留中)
				if (status == PurchaseStatus.BEGIN)
				{
					// 3回やってダメなら、ダイアログだす
					if (count < 3)
					{
						yield return wfs5;
						if (CancellableSignal.IsCanceled(signal)) yield break;
						continue;
					}	
					else
					{
						isWait = true;
						bool isRetry = false;
						ViewControl.OpenIapRetryPopup(
							(pop, btn) =>
							{
								isWait = false;
								isRetry = btn.isOk;
							}
						);
						while (isWait) 
						{
							yield return 0;
							if (CancellableSignal.IsCanceled(signal)) yield break;
						}
						// After a retry pause, the status is still BEGIN, so no later branch
						// matches and the loop polls again.
						if (isRetry)
						{
							yield return wfs5;
							if (CancellableSignal.IsCanceled(signal)) yield break;
						}
						else
						{
							// Declining the retry ends the purchase as Skip.
							IAP_Skip();
							yield break;
						}
					}
				}

				if (status == PurchaseStatus.COMPLETE)
				{
					IAP_Succeed(provideList);
					yield break;
				}

				if (status == PurchaseStatus.ALREADY)
				{
					IAP_Already();
					yield break;
				}
				
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}
		}


		/// <summary>
		/// Shapes of the Store and Game request methods used here. Both return the NetworkHandler
		/// so a timeout can be set on it.
		/// </summary>
		private delegate Client.NetworkHandler	BeginFunc(Action<Client.NetworkHandler, long?> callback, short code, string clientVersion, string channelID, int channel);
		private delegate Client.NetworkHandler	CheckFunc(Action<Client.NetworkHandler, PurchaseStatus, List<RecentProvide>> callback, long purchaseObjectID, string orderID, string clientVersion, string channelID, int channel);

		private enum IAPCHECK_RESULT
		{
			Ok = 0,
			Except,		// サーバと通信エラー（課金前、課金中、課金後なのか不明（スキップ扱いとなる））
		}
		/// <summary>
		/// Sends one check request with a 60-second timer. On success, it converts the server's
		/// items with ProvideControl.CreateList and notifies observers of any diamond or rhythm
		/// point quantities. It then reports Ok with the server status. Codes -6009 and -6010 also
		/// report Ok, with a null list. Any other failure reports Except.
		/// </summary>
		private static void IAP_Check(long purchaseObjectID, string serverOrderID, CheckFunc checkFunc, Action<IAPCHECK_RESULT, PurchaseStatus, List<ProvideControl.Provide>> callback)
		{
			List<ProvideControl.Provide> provideList = null;

			checkFunc(
				(handle, status_, list) =>
				{
					if (handle.isSucceed)
					{
						provideList = ProvideControl.CreateList(list);

						if (provideList != null)
						{
							foreach (var provide in provideList)
							{
								switch (provide.ItemType)
								{
								case ItemCategory.DIAMOND:
									// Observer key 501 receives the diamond quantity and key 502
									// receives the rhythm point quantity. Other item types send no
									// notification.
									ObserverMap.NotifyObservers(501, provide.Quantity);
									break;
									
								case ItemCategory.RHYTHM_POINT:
									ObserverMap.NotifyObservers(502, provide.Quantity);
									break;
								}
							}
						}

						if (callback != null) callback(IAPCHECK_RESULT.Ok, status_, provideList);
					}
					else
					{
						switch (handle.code)
						{
						// 多重支払いチェックでメッセージ返されている状態 : 
						case -6010	:
						// provideList is only set on success, so these codes pass null items with
						// whatever status the handler carries.
						case -6009	:
							if (callback != null) callback(IAPCHECK_RESULT.Ok, status_, provideList); 
							break;
						
						default:
							if (callback != null) callback(IAPCHECK_RESULT.Except, status_, provideList); 
							break;
						}
					}
				},

				purchaseObjectID,
				serverOrderID,
				VersionControl.VersionString,
				LoginControl.ChannelId,
				LoginControl.ChannelIdNumber
				).setTimer(60);
		}



		// ダイヤモンド購入
		

		public static void BuyDiamond(DiamondStoreControl.Data data, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			// Each Buy method pairs the begin and check requests for one product kind and passes
			// the product data through IAP_Start.
			IAP_Start(Store.buyDiamondBegin, Store.buyDiamondCheck, data.Code, data.ProductCode, data.ProductName, data.ProductNameForIap1, data.ProductNameForIap2, data.Price, callback);
		}


		// ゴールド購入
		
		public static void BuyGold(RhythmPointStoreControl.Data data, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			// Gold is bought through the rhythm point begin and check requests.
			IAP_Start(Store.buyRhythmPointBegin, Store.buyRhythmPointCheck, data.Code, data.ProductCode, data.ProductName, data.ProductNameForIap1, data.ProductNameForIap2, data.Price, callback);
		}

		// ヘッドフォン購入
		

		public static void BuyHeadphone(HeadphoneStoreControl.Data data, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			IAP_Start(Store.buyHeadphoneBegin, Store.buyHeadphoneCheck, data.Code, data.ProductCode, data.ProductName, data.ProductNameForIap1, data.ProductNameForIap2, data.Price, callback);
		}

		// 月額購入
		public static void BuySubscribe(MonthlyFeeStoreControl.Data data, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			IAP_Start(Store.buySubscribeBegin, Store.buySubscribeCheck, data.Code, data.ProductCode, data.ProductName, data.ProductNameForIap1, data.ProductNameForIap2, data.Price, callback);
		}


		//ビギナーパッケージ購入
		private static Action<IAP_RESULT, List<ProvideControl.Provide>> MakeBeginnerCallbackWrapper(Action<IAP_RESULT, List<ProvideControl.Provide>> callback, PackageStoreControl.Data data)
		{
			// Wraps the caller's callback. On Ok, it removes the product code from the available
			// beginner products, logging any exception. Every result, Ok or not, is then forwarded
			// unchanged.
			return
				(result, list) =>
				{
					switch (result)
					{
					case IAP_RESULT.Ok:
						try
						{
							UserControl.AvaliableBeginnerProducts.Remove(data.Code);
						}
						catch(System.Exception e)
						{
							Debug.LogWarning(e);
						}
						break;
					}

					if (callback != null) callback(result, list);
				};
		}
		public static void BuyBeginnerPackage(PackageStoreControl.Data data, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			var callback_ = MakeBeginnerCallbackWrapper(callback, data);

			IAP_Start(Store.buyBeginnerPackageBegin, Store.buyBeginnerPackageCheck, data.Code, data.ProductCode, data.ProductName, data.ProductNameForIap1, data.ProductNameForIap2, data.Price, callback_);
		}
		



		// 強制クリア購入(ダイヤ購入STEP1)
		private static BeginFunc MakeForceClearBeginWrapper(Difficult difficult)
		{
			// Adapts the stage force-clear begin request to the BeginFunc shape and adds the
			// difficulty as a short. Version and channel are read again from VersionControl and
			// LoginControl rather than from the lambda's arguments.
			return
				(callback2, code, clientVersion, channelID, channel) =>
				{
					return Store.buyStageForceClearBegin(
						callback2,
						code,
						VersionControl.VersionString,
						LoginControl.ChannelId,
						LoginControl.ChannelIdNumber,
						(short)difficult
						);
				};
		}
		public static void BuyForceClear(ForceClearControl.Data forceClearData, MusicControl.Data musicData, Difficult difficult, Action<IAP_RESULT, List<ProvideControl.Provide>> callback)
		{
			// The music code, not a product code, is sent as the begin code, and
			// Game.stageForceClear serves as the check.
			IAP_Start(MakeForceClearBeginWrapper(difficult), Game.stageForceClear, musicData.Code, forceClearData.ProductCode, forceClearData.ProductName, forceClearData.ProductNameForIap1, forceClearData.ProductNameForIap2, forceClearData.Price, callback);
		}


		//強制アンロック
		public enum FORCEUNLOCK_RESULT
		{
			Ok,
			CashShortage,	// 現金不足
			Except,			// 以外
		}
		/// <summary>
		/// Checks locally first: with price 50 and 40 diamonds, it reports CashShortage without
		/// sending a request. On success, it deducts the price locally, notifies key 503, and marks
		/// the music unlocked on the client. Server code -6001 maps to CashShortage and other
		/// failures map to Except.
		/// </summary>
		public static void BuyForceUnlock(MusicControl.Data data, Action<FORCEUNLOCK_RESULT> callback)
		{
			if (data.UnlockPrice <= UserControl.Diamond)
			{
				Game.stageForceUnlock(
					handle => 
					{
						if (handle.isSucceed)
						{
							UserControl.Diamond -= data.UnlockPrice;
							ObserverMap.NotifyObservers(503, data.UnlockPrice);
							GameControl.SetForceUnlock_Client(data.Code);

							if (callback != null)
							{
								callback(FORCEUNLOCK_RESULT.Ok);
							}
						}
						else
						{
							var code = handle.code;
							switch (code)
							{
							case -6001:
								if (callback != null)
								{
									callback(FORCEUNLOCK_RESULT.CashShortage);
								}
								break;

							default:
								if (callback != null)
								{
									callback(FORCEUNLOCK_RESULT.Except);
								}
								break;	
							}
						}
					},
					
					VersionControl.VersionString,
					LoginControl.ChannelId,
					LoginControl.ChannelIdNumber,
					data.Code
				);
			}
			else
			{
				if (callback != null)
				{
					callback(FORCEUNLOCK_RESULT.CashShortage);
				}
			}
		}


		
		// カード購入
		
		public enum CARDPACK_RESULT
		{
			Ok = 0,
			Except,
			CashShortage,
			GoldShortage,
		}

		/// <summary>
		/// Buys a card pack with a 60-second timer. On success, the price is deducted by payment
		/// type: diamonds for premium packs with key 503, rhythm points for normal packs with key
		/// 504, and no deduction for other types. The returned cards are converted with CreateList.
		/// Code -6001 maps to CashShortage, -6004 to GoldShortage, and any other failure to Except.
		/// </summary>
		public static void BuyCardPack(CardStoreControl.Data data, Action<CARDPACK_RESULT, List<ProvideControl.Provide>> callback)
		{		
			Store.buyCardPack(
				(handle, list) =>
				{
					if (handle.isSucceed)
					{
						int count = list.Count;
						string typeString = null;
						switch (data.PaymentType)
						{
						case ItemCategory.CARD_PACK_PREMIUM:
							UserControl.Diamond -= data.Price;
							ObserverMap.NotifyObservers(503, data.Price);
							break;
						
						case ItemCategory.CARD_PACK_NORMAL:
							UserControl.RhythmPoint -= data.Price;
							ObserverMap.NotifyObservers(504, data.Price);
							break;
						}
						
						var provideList = ProvideControl.CreateList(list);

						if (callback != null)
						{
							callback(CARDPACK_RESULT.Ok, provideList);
						}
					}
					else
					{
						var code = handle.code;
						switch (code)
						{
						case -6001:
							if (callback != null)
							{
								callback(CARDPACK_RESULT.CashShortage, null);
							}
							break;

						case -6004:
							if (callback != null)
							{
								callback(CARDPACK_RESULT.GoldShortage, null);
							}
							break;

						default:
							if (callback != null)
							{
								callback(CARDPACK_RESULT.Except, null);
							}
							break;
						}
					}
				},

				data.Code,
				VersionControl.VersionString,
				LoginControl.ChannelId,
				LoginControl.ChannelIdNumber
				).setTimer(60);
		}

		
		// カード枠拡張
		public enum CARDINVEN_RESULT
		{
			Ok = 0,
			Except,
		}

		/// <summary>
		/// Buys card inventory space with a 60-second timer. On success with the expand payment
		/// type, diamonds drop by the price, and both the expand count and the max count rise by
		/// quantity plus bonus, e.g. 5 plus 1 adds 6 to each. Any failure reports Except.
		/// </summary>
		public static void BuyCardInvenExpand(CardInvenExpandStoreControl.Data data, Action<CARDINVEN_RESULT> callback)
		{		
			Store.buyInvenExpand(
				handle =>
				{
					if (handle.isSucceed)
					{
						switch (data.PaymentType)
						{
						case ItemCategory.CARD_INVENTORY_EXPAND:
							UserControl.Diamond -= data.Price;
							ObserverMap.NotifyObservers(503, data.Price);
							var expandCount = data.Quantity + data.BonusQuantity;
							UserControl.CardInvenExpandCount	+= expandCount;
							UserControl.CardInvenMaxCount		+= expandCount;
							break;
						}

						if (callback != null)
						{
							callback(CARDINVEN_RESULT.Ok);
						}
					}
					else
					{
						var code = handle.code;
						
						if (callback != null)
						{
							callback(CARDINVEN_RESULT.Except);
						}
					}
				},

				VersionControl.VersionString,
				LoginControl.ChannelId,
				LoginControl.ChannelIdNumber
				).setTimer(60);
		}

	}
}
