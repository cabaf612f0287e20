// Stand-in for the game server: items given and spent, cards, and the Store calls. A paid (real money) item is given
// only on its Check call with the pay SDK's order id, which the client sends only after the pay SDK reported paid.
using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.protocol;
using com.quaretra.superstar.client.model.type;
using Newtonsoft.Json.Linq;

namespace StandIns
{
	public sealed partial class GameServer
	{
		/// <summary>A purchase begun with a Begin call, finished by its Check call.</summary>
		sealed class Purchase { public long id; public Acc acc; public ItemCategory item; public short code, difficult; public bool done; }
		readonly Dictionary<long, Purchase> purchases = new Dictionary<long, Purchase>();

		/// <summary>Counts something done, in total and for today (missions and events read them).</summary>
		static void Stat(Acc a, int n, params string[] keys)
		{
			foreach (var k in keys)
				foreach (var key in new[] { k, Today + ":" + k })
					a.stats[key] = (a.stats.TryGetValue(key, out var v) ? v : 0) + n;
		}
		static int StatOf(Acc a, string key) { return a.stats.TryGetValue(key, out var v) ? v : 0; }

		/// <summary>Spends diamonds (-6001 if short), rhythm points (-6004) or, for null, fandom points (-6016).</summary>
		void Spend(Acc a, ItemCategory? currency, int price)
		{
			var p = a.p;
			switch (currency)
			{
			case ItemCategory.DIAMOND:
				if (p.diamond < price) throw new Fail(-6001);
				p.diamond -= price; Stat(a, price, "CONSUME_DIAMOND"); break;
			case ItemCategory.RHYTHM_POINT:
				if (p.rhythmPoint < price) throw new Fail(-6004);
				p.rhythmPoint -= price; Stat(a, price, "CONSUME_RHYTHM_POINT", "CONSUME_RP"); break;
			default:
				if (p.fandomPoint < price) throw new Fail(-6016);
				p.fandomPoint -= price; break;
			}
		}

		/// <summary>Gives an item; card packs that don't fit the inventory go to the postbox instead.</summary>
		RecentProvide Give(Call c, ItemCategory item, int quantity, string tag)
		{
			var a = c.U; var p = a.p;
			var provide = new RecentProvide { tag = tag, item = item, quantity = quantity };
			switch (item)
			{
			case ItemCategory.DIAMOND: p.diamond += quantity; break;
			case ItemCategory.RHYTHM_POINT: p.rhythmPoint += quantity; break;
			case ItemCategory.HEADPHONE: p.headphone += quantity; break;
			case ItemCategory.NICKNAME_CHANGER: p.nicknameChanger += quantity; break;
			case ItemCategory.CARD_INVENTORY_EXPAND: p.cardInvenExpandCount += quantity; p.maxCardInvenCount += quantity; break;
			case ItemCategory.CARD_PACK_NORMAL: case ItemCategory.CARD_PACK_PREMIUM: case ItemCategory.CARD_PACK_BEGINNER:
			case ItemCategory.CARD_PACK_SUPER: case ItemCategory.CARD_PACK_SPECIAL:
				if (a.cards.Count + quantity > p.maxCardInvenCount)
				{
					Post(a, MessageType.CARD, item, quantity, "card pack");
					c.Invokes.Add(new Invoke { method = "sendCardPackInPostBox", paramz = new object[0] });
					break;
				}
				var cards = Enumerable.Range(0, quantity).Select(_ => NewCard(a, (CardGrade)Math.Min((int)CardGrade.R, (int)item))).ToList();
				provide.context = JArray.FromObject(cards);
				break;
			}
			return provide;
		}

		/// <summary>A new card of a random card row: normal packs give C, premium B, beginner A, super S, special R.</summary>
		Card NewCard(Acc a, CardGrade grade)
		{
			var rows = Table("CardData");
			var bal = Row("CardBalanceData", (int)grade);
			var card = new Card
			{
				objectID = NewId(), cardID = rows.Count > 0 ? (short)rows[rnd.Next(rows.Count)]["code"] : (short)1, grade = grade, level = 1,
				score = bal != null ? (short)rnd.Next((int)bal["minScore"], (int)bal["maxScore"] + 1) : (short)1,
				energy = bal != null ? (short)rnd.Next((int)bal["minEnergy"], (int)bal["maxEnergy"] + 1) : (short)1,
			};
			a.cards.Add(card);
			return card;
		}

		/// <summary>Puts a message of the game in the postbox: no sender, which the client shows as the operator's.</summary>
		Message Post(Acc a, MessageType type, ItemCategory? item, int? quantity, string subject)
		{
			var m = new Message { objectID = NewId(), type = type, provideItem = item, quantity = quantity, sender = null, subject = subject, description = subject, status = MessageStatus.UNCONFIRMED, expiredAt = Now + 30L * 86400000 };
			a.msgs.Add(m);
			return m;
		}

		void RegisterStore()
		{
			// code, clientVersion, channelID, channel: premium packs cost diamonds, normal packs rhythm points
			On("Store", "buyCardPack", c =>
			{
				var row = Need("CardStoreData", c.S(2));
				var pack = (ItemCategory)(int)row["paymentCategory"];
				Spend(c.U, pack == ItemCategory.CARD_PACK_PREMIUM ? ItemCategory.DIAMOND : ItemCategory.RHYTHM_POINT, (int)row["price"]);
				Stat(c.U, 1, pack == ItemCategory.CARD_PACK_PREMIUM ? "BUY_CARD_PREMIUM" : "BUY_CARD_NORMAL");
				return new[] { Give(c, pack, (int)row["quantity"] + (int)row["bonusQuantity"], "store") };
			});
			On("Store", "buyInvenExpand", c =>
			{
				var row = Table("CardInvenExpandStoreData").OfType<JObject>().FirstOrDefault(r => (int)r["currentExpandCount"] == c.U.p.cardInvenExpandCount);
				if (row == null) throw new Fail(-6003);
				Spend(c.U, ItemCategory.DIAMOND, (int)row["price"]);
				Give(c, ItemCategory.CARD_INVENTORY_EXPAND, (int)row["quantity"] + (int)row["bonusQuantity"], "store");
				return null;
			});
			// The server keeps no payment made and not yet given: the client checks each purchase as its pay SDK reports it.
			On("Store", "getPayStatus", c => new IncompleteTransactions { purchaseTransaction = new IncompleteTransactions.Object[0], packagePurchaseTransaction = new IncompleteTransactions.Object[0] });
			On("Store", "isAvailableBeginnerPackage", c => !c.U.taken.Contains("beginner:" + c.S(2)));

			// Begin: code, clientVersion, channelID, channel, orderBase -> the purchase objectID
			Begin("buyDiamondBegin", ItemCategory.DIAMOND, "DiamondStoreData");
			Begin("buyRhythmPointBegin", ItemCategory.RHYTHM_POINT, "RhythmPointStoreData");
			Begin("buyHeadphoneBegin", ItemCategory.HEADPHONE, "HeadphoneStoreData");
			Begin("buySubscribeBegin", ItemCategory.SUBSCRIBE, "SubscribeStoreData");
			Begin("buyBeginnerPackageBegin", ItemCategory.CARD_PACK_BEGINNER, "BeginnerStoreData");
			// code (music), difficult, clientVersion, channelID, channel, orderBase
			On("Store", "buyStageForceClearBegin", c =>
			{
				Need("MusicData", c.S(2));
				return NewPurchase(c.U, ItemCategory.MUSIC_CLEAR, c.S(2), c.S(3));
			});
			// Check: purchaseObjectID, orderID, clientVersion, channelID, channel -> the items given
			Check("buyDiamondCheck", ItemCategory.DIAMOND);
			Check("buyRhythmPointCheck", ItemCategory.RHYTHM_POINT);
			Check("buyHeadphoneCheck", ItemCategory.HEADPHONE);
			Check("buySubscribeCheck", ItemCategory.SUBSCRIBE);
			Check("buyBeginnerPackageCheck", ItemCategory.CARD_PACK_BEGINNER);
		}

		void Begin(string method, ItemCategory item, string table)
		{
			On("Store", method, c =>
			{
				Need(table, c.S(2));
				if (item == ItemCategory.CARD_PACK_BEGINNER && c.U.taken.Contains("beginner:" + c.S(2))) throw new Fail(-6009);
				return NewPurchase(c.U, item, c.S(2), 0);
			});
		}
		long NewPurchase(Acc a, ItemCategory item, short code, short difficult)
		{
			var pu = new Purchase { id = NewId(), acc = a, item = item, code = code, difficult = difficult };
			purchases[pu.id] = pu;
			return pu.id;
		}
		void Check(string method, ItemCategory item) { On("Store", method, c => Deliver(c, item)); }

		/// <summary>
		/// Finishes a begun purchase: -6000 unknown, -6009 already given, -6010 still begun (no order id from the pay SDK,
		/// so not paid); otherwise gives the item once.
		/// </summary>
		List<RecentProvide> Deliver(Call c, ItemCategory item)
		{
			Purchase pu;
			if (!purchases.TryGetValue(c.L(2), out pu) || pu.acc != c.U || pu.item != item) throw new Fail(-6000);
			if (pu.done) throw new Fail(-6009);
			if (string.IsNullOrEmpty(c.Str(3))) throw new Fail(-6010);
			pu.done = true;
			var list = new List<RecentProvide>();
			switch (item)
			{
			case ItemCategory.MUSIC_CLEAR:
				var rec = RecordOf(c.U, pu.code);
				var grade = (ScoreGrade)(pu.difficult * 3);
				SetGrade(rec, (Difficult)pu.difficult, grade);
				rec.updatedAt = Now;
				c.U.p.collectStars = c.U.records.Values.Sum(Stars);
				list.Add(new RecentProvide { tag = "store", item = item, quantity = 1 });
				break;
			case ItemCategory.SUBSCRIBE:
				var srow = Need("SubscribeStoreData", pu.code);
				c.U.subs.Add(new Subscribe { objectID = NewId(), type = (SubscribeType)(int)srow["subscribeType"], activedAt = Now, expiredAt = Now + Cfg(GameConfig.SUBSCRIBE_PERIOD_DAY, 30) * 86400000L });
				c.U.p.subscribe = ActiveSubs(c.U);
				list.Add(new RecentProvide { tag = "store", item = item, quantity = 1 });
				break;
			default:
				var table = item == ItemCategory.DIAMOND ? "DiamondStoreData" : item == ItemCategory.RHYTHM_POINT ? "RhythmPointStoreData"
					: item == ItemCategory.HEADPHONE ? "HeadphoneStoreData" : "BeginnerStoreData";
				var row = Need(table, pu.code);
				if (item == ItemCategory.CARD_PACK_BEGINNER) c.U.taken.Add("beginner:" + pu.code);
				if (item == ItemCategory.DIAMOND) Stat(c.U, (int)row["quantity"], "PURCHASE_DIAMOND");
				if (item == ItemCategory.RHYTHM_POINT) Stat(c.U, (int)row["quantity"], "PURCHASE_RP");
				list.Add(Give(c, item, (int)row["quantity"] + (int)row["bonusQuantity"], "store"));
				break;
			}
			return list;
		}
	}
}
