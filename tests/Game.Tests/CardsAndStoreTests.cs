using System;
using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.client.model.type;
using Xunit;
using static Game.Tests.StartedProgram;

namespace Game.Tests
{
    [Collection("Program")]
    public class CardsAndStoreTests
    {
        /// <summary>The shop's card-pack button: BuyCardPack, then the cards added as the card-get popups take them.</summary>
        static void BuyCardPack(CardStoreControl.Data pack)
        {
            List<ProvideControl.Provide> list = null;
            Assert.Equal(StoreControl.CARDPACK_RESULT.Ok, Answer<StoreControl.CARDPACK_RESULT>(cb => StoreControl.BuyCardPack(pack, (r, l) => { list = l; cb(r); })));
            ProvideControl.Clear();
            ProvideControl.AddRewards(list);
        }

        /// <summary>Logged in again as the Title does it: the user and card list the server keeps.</summary>
        static void LogInAgain()
        {
            Assert.Equal(LoginControl.LOGIN_RESULT.Ok, Answer<LoginControl.LOGIN_RESULT>(cb => LoginControl.LoginAuto((r, l) => cb(r))));
        }

        static string[] CardList()
        {
            return InventoryControl.CardMap.Values.OrderBy(c => c.ObjectID).Select(c => c.ObjectID + " " + c.Grade + c.Level + (c.IsEquip ? " equipped" : "")).ToArray();
        }

        // The inventory's calls as InventoryScene makes them: the equip button (Equip) for a card of each artist, which
        // fills the group and its theme level, a second card of the same artist taking the slot, the unequip button
        // (Unequip), the sell popup's OK (Sell) and the intensify popup's try (Intensify with two materials and their
        // prices). Logged in again, the server keeps the list the client shows.
        [Fact]
        public void EquipUnequipSellAndIntensifyChangeTheCardListAsTheServerAnswered()
        {
            StartedProgram.SignUpAndLogIn("cardjobs");
            BuyCardPack(CardStoreControl.DisplayList.First(p => p.Quantity + p.BonusQuantity > 5));
            var cards = InventoryControl.CardMap.Values.ToList();
            foreach (var artist in cards.GroupBy(c => c.Card.ArtistCode))
                Assert.Equal(InventoryControl.EQUIP_RESULT.Ok, Answer<InventoryControl.EQUIP_RESULT>(cb => InventoryControl.Equip(artist.First(), cb)));
            var pair = cards.GroupBy(c => c.Card.ArtistCode).First(g => g.Count() > 1).Take(2).ToArray();
            Assert.Equal(InventoryControl.EQUIP_RESULT.Ok, Answer<InventoryControl.EQUIP_RESULT>(cb => InventoryControl.Equip(pair[1], cb)));
            Assert.False(pair[0].IsEquip);
            Assert.Same(pair[1], InventoryControl.GetEquippedCard(pair[1].Card.ArtistCode));
            Assert.Equal(InventoryControl.UNEQUIP_RESULT.Ok, Answer<InventoryControl.UNEQUIP_RESULT>(cb => InventoryControl.Unequip(pair[1], cb)));
            Assert.Null(InventoryControl.GetEquippedCard(pair[1].Card.ArtistCode));

            var rest = cards.Except(pair).Where(c => !c.IsEquip).ToArray();
            var sold = rest[0];
            int rhythmPoint = UserControl.RhythmPoint;
            Assert.Equal(InventoryControl.SELL_RESULT.Ok, Answer<InventoryControl.SELL_RESULT>(cb => InventoryControl.Sell(sold, cb)));
            Assert.False(InventoryControl.CardMap.ContainsKey(sold.ObjectID));
            Assert.Equal(rhythmPoint + sold.SellPrice, UserControl.RhythmPoint);

            var free = rest.Skip(1).Take(3).ToArray();
            var materials = new FastArray<InventoryControl.CardItem>(InventoryControl.MaxMaterial);
            materials.Add(free[1]);
            materials.Add(free[2]);
            var price = free.Skip(1).Select(m => CardIntensifyControl.Find(free[0].IntensifyCode, m.IntensifyCode).Price).ToList();
            com.quaretra.superstar.client.model.account.CardIntensify answer = null;
            Assert.Equal(InventoryControl.INTENSIFY_RESULT.Ok, Answer<InventoryControl.INTENSIFY_RESULT>(cb => InventoryControl.Intensify(free[0], materials, price, (r, a) => { answer = a; cb(r); })));
            Assert.Equal(1 + answer.result.Count(r => r == CardIntensifyResult.SUCCESS), free[0].Level);
            Assert.DoesNotContain(InventoryControl.CardMap.Keys, id => id == free[1].ObjectID || id == free[2].ObjectID);

            var shown = CardList();
            rhythmPoint = UserControl.RhythmPoint;
            LogInAgain();
            Assert.Equal(shown, CardList());
            Assert.Equal(rhythmPoint, UserControl.RhythmPoint);
        }

        // The shop's card pack bought with rhythm points (OnBuyCardPack) and the inventory expansion (OnBuyInvenExpand: the
        // next tier, let through by the cap check, then BuyCardInvenExpand); a paid item (OnBuyCash: BuyDiamond) fails
        // while the pay stand-in answers unpaid and gives nothing; answered paid, it gives the diamonds, counted by the
        // diamond-purchase event.
        [Fact]
        public void ACardPackIsBoughtWithRhythmPointsAndAPaidItemIsRefusedWhileThePayAnswersUnpaid()
        {
            StartedProgram.SignUpAndLogIn("shopper");
            int rhythmPoint = UserControl.RhythmPoint, diamond = UserControl.Diamond;
            var pack = CardStoreControl.DisplayList.First(p => p.PaymentType == ItemCategory.CARD_PACK_NORMAL);
            BuyCardPack(pack);
            Assert.Equal(pack.Quantity + pack.BonusQuantity, InventoryControl.CardMap.Count);
            Assert.Equal(rhythmPoint - pack.Price, UserControl.RhythmPoint);

            var tier = CardInvenExpandStoreControl.Find(UserControl.CardInvenExpandCount);
            int capacity = UserControl.CardInvenMaxCount + tier.Quantity + tier.BonusQuantity;
            Assert.False(UserControl.MaxCardInvenExpandCount < capacity);
            Assert.Equal(StoreControl.CARDINVEN_RESULT.Ok, Answer<StoreControl.CARDINVEN_RESULT>(cb => StoreControl.BuyCardInvenExpand(tier, cb)));
            Assert.Equal(capacity, UserControl.CardInvenMaxCount);
            Assert.Equal(diamond - tier.Price, UserControl.Diamond);

            var diamonds = DiamondStoreControl.DisplayList[0];
            Assert.Equal(StoreControl.IAP_RESULT.Fail, Answer<StoreControl.IAP_RESULT>(cb => StoreControl.BuyDiamond(diamonds, (r, l) => cb(r))));
            LogInAgain();
            Assert.Equal(diamond - tier.Price, UserControl.Diamond);
            Assert.Equal(rhythmPoint - pack.Price, UserControl.RhythmPoint);
            Assert.Equal(capacity, UserControl.CardInvenMaxCount);
            Assert.Equal(pack.Quantity + pack.BonusQuantity, InventoryControl.CardMap.Count);

            try
            {
                sdkplugin.PluginPay.AnswerPaid = true;
                List<ProvideControl.Provide> given = null;
                Assert.Equal(StoreControl.IAP_RESULT.Ok, Answer<StoreControl.IAP_RESULT>(cb => StoreControl.BuyDiamond(diamonds, (r, l) => { given = l; cb(r); })));
                Assert.Equal(diamonds.Quantity + diamonds.BonusQuantity, given.Single(p => p.ItemType == ItemCategory.DIAMOND).Quantity);
                // The purchase moves the diamond-purchase event the client shows.
                Assert.Equal(given.Single().Quantity, PromotionControl.EventList.First(e => e.Data.Type == EventCategory.PURCHASE_DIAMOND).Value);
            }
            finally { sdkplugin.PluginPay.AnswerPaid = false; }
        }

        // The Lobby's inventory button opens the Inventory, its back button returns to the scene before: none of the
        // Inventory's observer handlers is left behind.
        [Fact]
        public void LeavingTheInventoryLeavesNoneOfItsHandlers()
        {
            StartedProgram.SignUpAndLogIn("visitor");
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Lobby);
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneInstance is LobbyScene));
            SceneControl.OpenScene(SceneControl.SCENE_TYPE.Inventory);
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneInstance is InventoryScene scene && scene.State >= (int)InventoryScene.STATE.Tutorial));
            Assert.Contains(ObserverMap.Map.Values.SelectMany(l => l), a => a.Target is InventoryScene);
            SceneControl.OpenScene(SceneControl.PrevSceneId);
            Assert.True(StartedProgram.Frames(() => SceneControl.SceneInstance is LobbyScene));
            Assert.DoesNotContain(ObserverMap.Map.Values.SelectMany(l => l), a => a.Target is InventoryScene);
        }
    }
}
