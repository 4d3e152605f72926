// The shop: the product catalogue, a purchase through Unity IAP and the promotions.
// The billing stand-in answers unpaid and the receipt check refuses; what a validated purchase
// runs is tested from behind that check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using ZalvoRo;
using Server = GameServer;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Path of the shop dialog under CommonTipUI; the tests append child paths to it to reach
        /// rows and buttons, so any change to the prefab's hierarchy or clone naming breaks every
        /// GameObject.Find built from it.
        /// </summary>
        const string Shop = "CommonTipUI/AppStorePrefab(Clone)";

        /// <summary>
        /// Each props entry is split at its colon into propId and count, so "3:3" gives propId "3"
        /// with count "3"; an entry without a colon throws IndexOutOfRangeException at Split()[1].
        /// The thirdId is also the name and the store id that purchases and Validated use, and
        /// every pack gets the same prices.
        /// </summary>
        static Server.Product Pack(string id, string thirdId, string proClass, string showType, params string[] props)
        {
            return new Server.Product
            {
                id = id, thirdId = thirdId, name = thirdId, price = "1.99", discountPrice = "0.99", proClass = proClass, showType = showType,
                type = "1", orderNo = id, updateVersion = "0", picUrl = "http://img.example/pics/" + thirdId + ".png",
                propList = props.Select(p => new Server.Basepro { propId = p.Split(':')[0], count = p.Split(':')[1], orderNo = "1" }).ToArray(),
            };
        }

        // A list that passes the game's check: a coin pack, a promotion and an out-of-moves offer.
        static void Catalogue(Player p)
        {
            // The version goes with the list. The first test later empties Products but keeps this
            // version, and the game keeps the cached list.
            p.Server.ShopVersion = "2";
            // The asserts place these packs in the gold list, the promotion slot and the fail
            // promotion slot. Those lists are what the shop and promotion tests read.
            p.Server.Products = new List<Server.Product>
            {
                Pack("11", "coins_200", "2", "1", "1:200"),
                Pack("12", "sale_pack", "1", "2", "1:500", "9:2"),
                Pack("13", "five_moves", "1", "3", "8:1"),
            };
        }

        /// <summary>
        /// Counts the live components of type T in the scene. The shop tests use it to count rows
        /// by their row component: ShowGoldProduct for coin rows and ShowProduct for item rows.
        /// </summary>
        static int Rows<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().Length;
        }

        [Fact]
        public void CatalogueStartsFromTheDefaultListAndTakesTheServersWhenTheUserIdArrives()
        {
            using (Player p = new Player())
            {
                // The bundled list, while the server offers none.
                ProductInfoCenter center = ProductInfoCenter._instance;
                // Two frames are enough for the centre to load its bundled list and save it under
                // the productInfoList key, which the next assert reads back.
                p.Run(2);
                Assert.Equal("coins_100", center.GetGoldProList().First().thirdId);
                Assert.Contains("coins_100", ES2.Load<string>("productInfoList"));

                // The next start: the server's list when the user id arrives.
                Catalogue(p);
                // The centre is read again after each Restart, because the earlier reference
                // belongs to the run that ended.
                p.Restart();
                center = ProductInfoCenter._instance;
                p.Run(2);
                Assert.Equal("coins_200", center.GetGoldProList().Single().thirdId);
                Assert.Equal("sale_pack", center.GetPromotionProduct().thirdId);
                Assert.Equal("five_moves", center.GetFailPromotionProduct().thirdId);
                // Unity IAP sells what the list holds.
                Assert.NotNull(FruitGoStore.fruitGoStore.GetProductLocalizedPrice("sale_pack"));

                // And the start after: the server sends no list for a version the game has, so the
                // cached one stays.
                p.Server.Products = new List<Server.Product>();
                p.Restart();
                center = ProductInfoCenter._instance;
                p.Run(2);
                Assert.Equal("coins_200", center.GetGoldProList().Single().thirdId);

                // Opens the coin shop directly rather than through a map button. One frame later
                // the cached list yields one coin row showing "200", the count from the "1:200"
                // entry.
                CommonTipUI.Instance.ShowPurchaseStoreDialog(FruitGoStore.PurchaseProductType.addCoin);
                p.Run(1);
                Assert.Equal(1, Rows<ShowGoldProduct>());
                Assert.Equal("200", GameObject.Find(Shop + "/Scroll/Content/StoreGoodsCoins(Clone)/CoinsFrame/CoinsNum").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void ShopPurchaseAnsweredUnpaidShowsTheFailureTipAndGrantsNothing()
        {
            using (Player p = EventsTests.Map(3, EventsTests.NoNewRush))
            {
                // The coin count is taken before the purchase, so the unpaid answer can be checked
                // against it.
                int coins = GameInfoManager.CreateInstance().coinAmount;
                p.Command("tap Canvas/MapTop/CoinAdd");
                Assert.Equal(2, Rows<ShowGoldProduct>());
                Assert.Contains("dialog AppStorePrefab(Clone)", p.Command("show"));

                p.Command("tap " + Shop + "/Scroll/Content/StoreGoodsCoins(Clone)/BuyBtn");
                // Initiated records the store ids sent to billing; only the first coin row's
                // product was asked for.
                Assert.Equal(new[] { "coins_100" }, StoreStandIn.Initiated);
                Assert.NotNull(GameObject.Find("CommonTipUI/PurchaseFailureTip"));
                Assert.Equal(coins, GameInfoManager.CreateInstance().coinAmount);
                // BuySign stays "0" until a purchase is granted; the validated purchase test sees
                // it turn "1".
                Assert.Equal("0", UserManager.Instance.BuySign);

                p.Command("tap CommonTipUI/PurchaseFailureTip/Anim/OKButton");
                Assert.Null(GameObject.Find("CommonTipUI/PurchaseFailureTip"));
                // The row takes taps again.
                Assert.True(GameObject.Find(Shop + "/Scroll/Content/StoreGoodsCoins(Clone)/BuyBtn").GetComponent<UnityEngine.UI.Button>().enabled);
            }
        }

        [Fact]
        public void PastLevelSixTheShopListsTwoItemPacksAndOneCoinPackBesideTheNoAdsOfferThenAllUnderMoreOffers()
        {
            using (Player p = EventsTests.Map(10, EventsTests.NoNewRush))
            {
                p.Command("tap Canvas/MapTop/CoinAdd");
                // At level 10 the first view holds two item rows and one coin row next to the
                // no-ads panel. More Offers widens this to three and four rows, with "Small Pack"
                // as the first item row.
                Assert.True(GameObject.Find(Shop + "/AdsFree").activeSelf);
                Assert.Equal(2, Rows<ShowProduct>());
                Assert.Equal(1, Rows<ShowGoldProduct>());

                p.Command("tap " + Shop + "/Scroll/Content/More Offers");
                Assert.Equal(3, Rows<ShowProduct>());
                Assert.Equal(4, Rows<ShowGoldProduct>());
                Assert.Equal("Small Pack", GameObject.Find(Shop + "/Scroll/Content/StoreGoodsProps(Clone)/Name").GetComponent<Text>().text);
            }
        }

        // What ProcessPurchase runs once a receipt has passed the check: the order's details from
        // the receipt, then PurchaseProductOver with success.
        static void Validated(string thirdId, string orderId)
        {
            // Fills the store's private nowOrderInfo through reflection, then invokes the private
            // PurchaseProductOver with the store id, true, a timestamp and null. If either member
            // is renamed, GetField or GetMethod returns null and the next call throws
            // NullReferenceException.
            FruitGoStore store = FruitGoStore.fruitGoStore;
            FieldInfo orderField = typeof(FruitGoStore).GetField("nowOrderInfo", BindingFlags.Instance | BindingFlags.NonPublic);
            FruitGoStore.OrderInfo order = (FruitGoStore.OrderInfo)orderField.GetValue(store);
            order.orderId = orderId;
            order.GPProductId = thirdId;
            // CommonUtil.GetTimeStamps is in milliseconds, as the 3600000-per-hour arithmetic in
            // Promotion shows.
            order.googleEndTime = CommonUtil.GetTimeStamps();
            order.purchaseToken = "token";
            order.purchaseState = "0";
            typeof(FruitGoStore).GetMethod("PurchaseProductOver", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(store, new object[] { thirdId, true, CommonUtil.GetTimeStamps(), null });
        }

        [Fact]
        public void ReceiptCheckRefusesAndAValidatedPurchaseGrantsAndUploadsItsOrderUntilTaken()
        {
            using (Player p = EventsTests.Map(3, EventsTests.NoNewRush))
            {
                int coins = GameInfoManager.CreateInstance().coinAmount;
                p.Command("tap Canvas/MapTop/CoinAdd");

                // The store pays, but without a key the receipt check refuses: nothing is granted.
                string receipt = "{\"Store\":\"GooglePlay\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"developerPayload\\\\\\\":\\\\\\\"coins_100_FruitGoBuy\\\\\\\"}\\\",\\\"signature\\\":\\\"x\\\"}\"}";
                // The store path reports Complete even though the receipt check refuses, so the
                // asserts below must look at coins, BuySign and the success tip rather than at the
                // result.
                Assert.Equal(PurchaseProcessingResult.Complete, StoreStandIn.CompletePurchase("coins_100", receipt));
                p.Run(1);
                Assert.Equal(coins, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal("0", UserManager.Instance.BuySign);
                Assert.Null(GameObject.Find("CommonTipUI/PurchaseSuccessTip"));

                Validated("coins_100", "GPA.0001");
                p.Run(2);
                // A validated coins_100 grants exactly 100 coins, sets BuySign to "1" and titles
                // the success tip "100 Coins". The two frames let the tip appear.
                Assert.Equal(coins + 100, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal("1", UserManager.Instance.BuySign);
                Assert.NotNull(GameObject.Find("CommonTipUI/PurchaseSuccessTip"));
                Assert.Equal("100 Coins", GameObject.Find("CommonTipUI/PurchaseSuccessTip/Anim/Title").GetComponent<Text>().text);
                // Single() holds because this is the first granted order. The server stores it
                // with payResult "1", and the local pending list is empty because the upload was
                // accepted.
                JsonData order = p.Server.Users[UserManager.Instance.UserId].Orders.Single();
                Assert.Equal("GPA.0001", (string)order["orderId"]);
                Assert.Equal("1", (string)order["payResult"]);
                Assert.Empty(ES2.LoadDictionary<string, string>("paymentInfoList"));

                // An order the server refuses is kept and sent again on the next start (twice: at
                // start and once the store is up, while the first is still on its way).
                p.Server.ForcedResultCode = "500";
                Validated("coins_100", "GPA.0002");
                p.Run(2);
                Assert.True(ES2.LoadDictionary<string, string>("paymentInfoList").ContainsKey("GPA.0002"));

                p.Server.ForcedResultCode = null;
                // Restarting without boot and then calling Boot runs the startup path that resends
                // pending orders. Last() is used because GPA.0001 is already stored and the resend
                // may arrive more than once.
                p.Restart(boot: false);
                EventsTests.Boot(p);
                Assert.Equal("GPA.0002", (string)p.Server.Users[UserManager.Instance.UserId].Orders.Last()["orderId"]);
                Assert.Empty(ES2.LoadDictionary<string, string>("paymentInfoList"));
            }
        }

        [Fact]
        public void ValidatedPacksGrantTheirBoostersAndUnlimitedLives()
        {
            // This catalogue swaps the promotion pack for props_pack, whose three entries are
            // checked as boosters, a bomb and unlimited lives.
            using (Player p = EventsTests.Map(3, q =>
            {
                q.Server.ShopVersion = "2";
                q.Server.Products = new List<Server.Product>
                {
                    Pack("11", "coins_200", "2", "1", "1:200"),
                    Pack("14", "props_pack", "1", "1", "3:3", "6:1", "9:2"),
                    Pack("13", "five_moves", "1", "3", "8:1"),
                };
                EventsTests.NoNewRush(q);
            }))
            {
                // The hammer and bomb ids come from PropsConfig by effect type, and the counts are
                // read before the grant so the asserts can compare the increases.
                string hammer = PropsConfig.Instance.GetPropsInfo(PropsEffectType.ElimOne).propsId.ToString();
                string bomb = PropsConfig.Instance.GetPropsInfo(PropsEffectType.TNT).propsId.ToString();
                int hammers = GameInfoManager.CreateInstance().GetToolAmount(hammer);
                int bombs = GameInfoManager.CreateInstance().GetToolAmount(bomb);

                Validated("props_pack", "GPA.0003");
                // The grant takes effect at once, without running frames. The expected +3 and +1
                // match the counts in the pack's "3:3" and "6:1" entries.
                Assert.Equal(hammers + 3, GameInfoManager.CreateInstance().GetToolAmount(hammer));
                Assert.Equal(bombs + 1, GameInfoManager.CreateInstance().GetToolAmount(bomb));
                DateTime end = Convert.ToDateTime(ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME));
                // The "9:2" entry is checked as about two hours of unlimited lives from now. The
                // 1.9 to 2.01 window allows for the time the test itself takes.
                Assert.InRange((end - DateTime.Now).TotalHours, 1.9, 2.01);
                // ProductSellInfoList counts sales per store id, so the first validated sale
                // stores 1.
                Assert.Equal(1, ES2.LoadDictionary<string, int>("ProductSellInfoList")["props_pack"]);
            }
        }

        /// <summary>
        /// Times are in milliseconds, at 3600000 per hour. The start is an hour ago and the end is
        /// endHours ahead, so endHours 5 puts the end 18000000 ms after now. Zero ends the
        /// promotion now, and a negative value puts the end before the start. The promotion opens
        /// at level 3 and offers product "12", sale_pack.
        /// </summary>
        static Server.PromInfo Promotion(string type, long endHours, string showInterval = "0")
        {
            long now = CommonUtil.GetTimeStamps();
            return new Server.PromInfo { name = "Sale", type = type, openLevel = "3", showInterval = showInterval, prodId = "12", promId = "p1",
                startTime = (now - 3600000L).ToString(), endTime = (now + endHours * 3600000L).ToString() };
        }

        [Fact]
        public void PromotionPopsUpOnTheFirstMapEntryAndItsIconCountsDownToTheEnd()
        {
            using (Player p = EventsTests.Map(3, q =>
            {
                Catalogue(q);
                q.Server.Promotion = Promotion("1", 5);
                EventsTests.NoNewRush(q);
            }))
            {
                p.Run(1);
                GameObject tip = GameObject.Find("CommonTipUI/PromotionTipUI");
                Assert.NotNull(tip);
                Assert.Equal("sale_pack", tip.GetComponent<PromotionTip>().title.text);
                // The end is five hours away, so the countdown reads 04 or 05 in the hours field,
                // depending on how far the clock has moved.
                Assert.Matches("^0[45]:[0-5][0-9]:[0-5][0-9]$", UnityEngine.Object.FindObjectOfType<PromotionEntrance>().mCountdownText.text);

                // Buying: the billing answers unpaid, the offer comes back.
                p.Command("tap CommonTipUI/PromotionTipUI/Anim/PlayNowButton");
                Assert.Contains("sale_pack", StoreStandIn.Initiated);
                Assert.NotNull(GameObject.Find("CommonTipUI/PurchaseFailureTip"));
                p.Command("tap CommonTipUI/PurchaseFailureTip/Anim/OKButton");
                Assert.NotNull(GameObject.Find("CommonTipUI/PromotionTipUI"));
                p.Command("tap CommonTipUI/PromotionTipUI/Anim/CloseButton");
                Assert.Null(GameObject.Find("CommonTipUI/PromotionTipUI"));

                // Once a run only; the icon hides when the promotion ends.
                Assert.False(PromotionTip.canPopup());
                Server.PromInfo ended = Promotion("1", 0);
                // The server's PromInfo is turned into the game's PromInfo through a JSON round
                // trip, which matches fields by name. One frame later the ended promotion hides
                // the entrance icon.
                UserManager.Instance.mOperationManager.promInfo = JsonMapper.ToObject<PromInfo>(JsonMapper.ToJson(ended));
                p.Run(1);
                Assert.Null(UnityEngine.Object.FindObjectOfType<PromotionEntrance>());
            }
        }

        [Fact]
        public void OneTimePromotionIsReportedAndWaitsItsInterval()
        {
            using (Player p = EventsTests.Map(3, q =>
            {
                Catalogue(q);
                // The end was 100 hours ago, yet the asserts expect a popup for type "7". The 3600
                // interval governs the next start.
                q.Server.Promotion = Promotion("7", -100, "3600");
                EventsTests.NoNewRush(q);
            }))
            {
                // Type 7 ignores the period; its show is reported to the server.
                Assert.NotNull(GameObject.Find("CommonTipUI/PromotionTipUI"));
                Assert.Equal("p1", (string)p.Server.SavedPromotions.Single()["promId"]);

                // Within the interval the next start shows none; below the opening level neither.
                p.Restart(boot: false);
                EventsTests.Boot(p);
                Assert.Null(GameObject.Find("CommonTipUI/PromotionTipUI"));
                // Clearing the last-show time lifts the interval, leaving only the level rule. The
                // boundary is inclusive: with 2 passed levels it is refused, and with 3, the
                // opening level, it is allowed.
                ArchiveManager.SetTime("key_last_show_promotion", 0);
                ArchiveManager.SetString("HighestPassedLevel", "2");
                Assert.False(PromotionTip.canPopup());
                ArchiveManager.SetString("HighestPassedLevel", "3");
                Assert.True(PromotionTip.canPopup());
            }
        }

        // The data the README's start command gives the server stand-in: a catalogue the game
        // takes, a running win streak, a promotion that pops up with its picture, and the config.
        [Fact]
        public void ShippedServerDataReachesTheShopTheWinStreakThePromotionAndTheConfig()
        {
            using (Player p = EventsTests.Map(30, q =>
            {
                // ServerData.json is read from the test output folder. If the file is missing,
                // ReadAllText throws before the map starts.
                q.Server.Load(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData.json")));
                EventsTests.NoNewRush(q);
            }))
            {
                Assert.Equal(new[] { "coins_200", "coins_1200" }, ProductInfoCenter._instance.GetGoldProList().Select(g => g.thirdId));
                Assert.Equal(new[] { "booster_pack", "lives_pack" }, ProductInfoCenter._instance.GetProductList().Select(g => g.thirdId));
                // The config value is written to the archive, where key_int_level_for_gift reads
                // 10.
                Assert.Equal(10, ArchiveManager.GetInt("key_int_level_for_gift", 0));

                // The win streak dialog opens first. Closing it lets the test check the streak is
                // running and that the promotion shows its title.
                p.Command("tap CommonTipUI/CommonCanvas/WinStreakMainUI/Anim/CloseBtn");
                Assert.True(WinStreakLevelActivities.Instance().IsInAct());
                Assert.Equal("Sale Pack", GameObject.Find("CommonTipUI/PromotionTipUI").GetComponent<PromotionTip>().title.text);
                // An end several days away shows a day count ending in " days left" rather than
                // the hh:mm:ss form.
                Assert.EndsWith(" days left", UnityEngine.Object.FindObjectOfType<PromotionEntrance>().mCountdownText.text);
            }
        }

        [Fact]
        public void NoAdsOfferAfterSixInterstitialsLeadsToTheShop()
        {
            using (Player p = EventsTests.Map(6, EventsTests.NoNewRush))
            {
                // Six interstitials plus a fresh DailyMissionManager trigger the no-ads offer
                // within one frame at level 6.
                GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount = 6;
                new GameObject("DailyMissionManager").AddComponent<DailyMissionManager>();
                p.Run(1);
                Assert.NotNull(GameObject.Find("CommonTipUI/CommonCanvas/NoAdsAfterPurchaseUI"));

                p.Command("tap CommonTipUI/CommonCanvas/NoAdsAfterPurchaseUI/tipCanvasAnimObject/GoToBuyBtn");
                // Going to buy closes the offer and opens the shop with the
                // NoAdsAfterPurchase_store type.
                Assert.Equal(FruitGoStore.PurchaseProductType.NoAdsAfterPurchase_store, AppStoreUI._instance.GetPurchaseType());
                Assert.Null(GameObject.Find("CommonTipUI/CommonCanvas/NoAdsAfterPurchaseUI"));

                // Once a run.
                new GameObject("DailyMissionManager").AddComponent<DailyMissionManager>();
                p.Run(1);
                Assert.Null(GameObject.Find("CommonTipUI/CommonCanvas/NoAdsAfterPurchaseUI"));
            }
        }
    }
}
