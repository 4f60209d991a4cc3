/*
 * Tests the store manager against the game's singletons: catalogue data, sale and promotion
 * pricing, level and tier scaling, balance checks, purchases, platform filtering, section counts,
 * the periodic catalogue refresh, and the desktop item, store and promotional popups. Most tests
 * buy through Buy, which runs StartTransaction and, on success, FinishTransaction. They then read
 * the results back through the save manager and other singletons. After changing saved state, a
 * test looks the item up again before reading values that depend on level. UI tests build small
 * GameObject trees under a popup root and advance the engine loop frame by frame so component
 * lifecycles run.
 */
using System;
using System.Collections;
using System.Linq;
using DaldeVel.JSONParser;
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using BH02.Mission;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : GameTest
    {
        static DaldeVelStoreManager S => DaldeVelStoreManager.Singleton;
        static DaldeVelLoadSaveManager Save => DaldeVelLoadSaveManager.Singleton;
        static DaldeVelStoreItem Item(string id) => S.GetItemLocalData(id);

        // Pays and grants as the store scripts do; null when paid, else the failure message.
        static string Buy(string id)
        {
            DaldeVelStoreItem item = Item(id);
            // The "none" value stays if neither callback runs, so a purchase that never completes
            // reads as a failure, not as a success.
            string failed = "none";
            // FinishTransaction runs before failed is cleared, so the grant has happened by the
            // time Buy returns null. On failure, the message is returned, for example "No app
            // store available".
            S.StartTransaction(item, () => { S.FinishTransaction(item); failed = null; }, m => failed = m);
            return failed;
        }

        /// <summary>
        /// Adds a T at each slash path under root, using the base class's Add.
        /// </summary>
        static void Many<T>(GameObject root, params string[] paths) where T : Component, new() => Array.ForEach(paths, p => Add<T>(root, p));

        /// <summary>
        /// Builds a desktop store item beside the popup root. It stays inactive until its labels,
        /// sprite and ID exist, because Unity delays a component's Awake and OnEnable on an
        /// inactive object until it is activated.
        /// </summary>
        static GameObject Desktop(PopupControlBehaviour root, string id)
        {
            GameObject go = Node(root.transform.parent.gameObject, "Item" + id);
            go.SetActive(false);
            Many<UILabel>(go, "title", "description", "Button/Label");
            Add<UISprite>(go, "Image/Sprite");
            go.AddComponent<StoreDesktopItemBehavior>().ID = id;
            go.SetActive(true);
            // Ten frames let the item fill its title, description, price label and sprite before
            // the test reads them.
            EngineLoop.RunFrames(10);
            return go;
        }

        [Fact]
        public void CatalogueItems()
        {
            DaldeVelStoreItem red = Item("head.red");
            Assert.Equal(("head.equippable.red", "head.equipped", "equippable", "gold", 500), (red.PersistID, red.PersistEquipped, red.Type, red.Currency, red.Price));
            DaldeVelStoreItem tm = Item("powerup.timemachine");
            Assert.Equal(("powerup.upgradable.timemachine", 3, 200, 0), (tm.PersistID, tm.MaxLevel, tm.Price, tm.CurrentRequiredLevel));
            DaldeVelStoreItem pack = Item("powerup.bombpack");
            Assert.Equal(("powerup.consumable.bomb", 10, "10 bomb", "49", "99"), (pack.PersistID, pack.Amount, pack.DisplayDescription, pack.DisplayPrice, pack.DisplayNormalPrice));
            Assert.True(S.CheckAvaibleItem("head.blue"));
            // A period ending today is over: the item is hidden, unless owned.
            ArrayList period = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("periods", "valentineflashsale");
            // Index 1 is the period's end date. The invariant culture keeps the MM/dd/yyyy text
            // the same on any machine locale.
            period[1] = DateTime.Now.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            Assert.False(S.CheckAvaibleItem("head.blue"));
            // Owning the item, through its persisted ID being true, makes it available again even
            // though the period is over.
            Save.SetElement(Item("head.blue").PersistID, true);
            Assert.True(S.CheckAvaibleItem("head.blue"));
            AbstractMission m = MissionSystem.Singleton.CurrentMissions[0];
            DaldeVelStoreItem mi = Item("mission.1");
            // A mission item's price is five per star of the current mission, so a 3-star mission
            // costs 15. Its text and image come from the mission.
            Assert.Equal((5 * m.Stars, m.GetDescription(), m.TexturePath), (mi.Price, mi.DisplayDescription, mi.ImagePath));
        }

        [Fact]
        public void SalePrices()
        {
            DaldeVelStoreItem pack = Item("powerup.bombpack");
            // While the sale runs, the pack reports its sale price and its own store ID.
            Assert.Equal((49, 99, "bombpack.sale", "50%"), (pack.Price, pack.NormalPrice, pack.StoreID, pack.Sale.DropRate));
            DaldeVelStoreItem normal = pack.NormalItem();
            // NormalItem gives the normal item, and the pack keeps its sale price of 49.
            Assert.Equal((99, "bombpack", 49), (normal.Price, normal.StoreID, pack.Price));
            // A sale that starts in a minute is not running yet, so the normal price and ID apply.
            pack.Sale.StartTime = DateTime.UtcNow.AddMinutes(1);
            Assert.Equal((99, "bombpack"), (pack.Price, pack.StoreID));
            // Moving the start Duration + 1 minutes into the past ends the sale.
            pack.Sale.StartTime = DateTime.UtcNow.AddMinutes(-pack.Sale.Duration - 1);
            Assert.Equal(99, pack.Price);
        }

        [Fact]
        public void LevelsAndTiers()
        {
            Save.SetGold(10000);
            Buy("powerup.timemachine");
            DaldeVelStoreItem tm = Item("powerup.timemachine");
            // One purchase moves the item to level 1. The price doubles from 200 to 400, the
            // required player level becomes 1, and the image path takes the next level number.
            Assert.Equal((1, 400, 1, "Powerups/timemachine2"), (tm.CurrentLevel, tm.Price, tm.CurrentRequiredLevel, tm.ImagePath));
            // A level written straight to the save, even above MaxLevel 3, is read on the next
            // lookup: price 800, required level 2.
            Save.SetElement("powerup.upgradable.timemachine", 5);
            tm = Item("powerup.timemachine");
            Assert.Equal((800, 2), (tm.Price, tm.CurrentRequiredLevel));
            // A consumable reports -1 as its required level.
            Assert.Equal(-1, Item("powerup.bomb").CurrentRequiredLevel);
            Assert.Equal((30, "Extras/magnet/1"), (Item("extra.magnet").Price, Item("extra.magnet").ImagePath));
            // Tier 2 raises the magnet from 30 to 60 and picks image variant 3.
            Save.SetTier(2);
            Assert.Equal((60, "Extras/magnet/3"), (Item("extra.magnet").Price, Item("extra.magnet").ImagePath));
        }

        [Fact]
        public void IsAvaibleChecksBalanceOfGoldAndBucks()
        {
            // 499 gold is one short of red's 500. 20 bucks covers blue, and 499 gold covers the
            // potion.
            Save.SetGold(499);
            Save.SetBucks(20);
            Assert.Equal((false, true, true), (S.IsAvaible(Item("head.red")), S.IsAvaible(Item("head.blue")), S.IsAvaible(Item("powerup.potion"))));
            // The limits are inclusive: exactly 500 gold is enough, while 19 bucks is one short of
            // blue.
            Save.SetGold(500);
            Save.SetBucks(19);
            Assert.Equal((true, false), (S.IsAvaible(Item("head.red")), S.IsAvaible(Item("head.blue"))));
            // The sale pack and a free item pass on these balances.
            Assert.True(S.IsAvaible(Item("powerup.bombpack")) && S.IsAvaible(Item("free.apple")));
            DaldeVelStoreItem odd = Item("free.like");
            // An unknown currency is never affordable.
            odd.Currency = "other";
            Assert.False(S.IsAvaible(odd));
        }

        [Fact]
        public void StartTransactionPerCurrency()
        {
            Save.SetGold(1000);
            Save.SetBucks(100);
            Assert.Null(Buy("powerup.potion"));
            Assert.Null(Buy("extra.magnet"));
            // Worked check: the potion costs 75 gold (1000 becomes 925) and the magnet costs 30
            // bucks (100 becomes 70).
            Assert.Equal((925, 70), (Save.GetGold(), Save.GetBucks()));
            // With no paid app store, the pack fails and grants no bombs. TestPaid lets the same
            // purchase grant its 10 bombs.
            Assert.Equal("No app store available", Buy("powerup.bombpack"));
            Assert.Equal(0, RENVINIXLoadSaveManager.GetConsumableBombAmount());
            BHIAP.Singleton.TestPaid = true;
            Assert.Null(Buy("powerup.bombpack"));
            Assert.Equal(10, RENVINIXLoadSaveManager.GetConsumableBombAmount());
            // The like reward is granted once and then leaves the available list.
            Assert.Null(Buy("free.like"));
            Assert.Equal(1, BHUtil.Singleton.Likes);
            Assert.False(S.CheckAvaibleItem("free.like"));
            int rates = DaldeVelRateManager.Rates;
            // Each rating reward adds one to Rates. Together they add 12 potions on top of the one
            // bought.
            foreach (string id in new[] { "free.googleplay", "free.amazon", "free.apple" })
                Assert.Null(Buy(id));
            Assert.Equal(rates + 3, DaldeVelRateManager.Rates);
            Assert.Equal(1 + 3 + 9, RENVINIXLoadSaveManager.GetConsumablePotionAmount());
            // Seven purchases are recorded: potion, magnet, the paid pack, the like and the three
            // rating rewards. The failed pack attempt is not recorded.
            Assert.Equal(7, BHClient.Singleton.Purchases.Count);
        }

        [Fact]
        public void FinishTransactionPerType()
        {
            Save.SetGold(100000);
            Save.SetBucks(1000);
            // Buying an equippable equips it and sets the head factor to 0.8. Unequipping sets the
            // factor back to 1 and clears the saved head.
            Buy("head.red");
            Assert.Equal("red", Save.GetElement<string>("head.equipped"));
            Assert.True(Item("head.red").HasItem);
            Assert.Equal(0.8f, MissionSystem.Singleton.CurrentHeadFactor, 3);
            S.UnequipItem(Item("head.red"));
            Assert.Equal((1f, ""), (MissionSystem.Singleton.CurrentHeadFactor, Save.GetElement<string>("head.equipped")));
            S.EquipItem(Item("head.blue"));
            // Equipping a non-equippable bomb leaves the equipped head as blue.
            S.EquipItem(Item("powerup.bomb"));
            Assert.Equal("blue", Save.GetElement<string>("head.equipped"));
            Buy("powerup.bomb");
            Buy("powerup.bomb");
            Assert.Equal(2, RENVINIXLoadSaveManager.GetConsumableBombAmount());
            Assert.True(Item("powerup.bomb").HasItem && S.CheckAvaibleItem("powerup.bomb"));
            // Four upgrades stop at MaxLevel 3.
            for (int i = 0; i < 4; i++) Buy("powerup.timemachine");
            Assert.Equal(3, Item("powerup.timemachine").CurrentLevel);
            Assert.True(Item("powerup.timemachine").HasItem);
            Assert.True(S.CheckAvaibleItem("extra.rpglevel"));
            Buy("extra.rpglevel");
            // The RPG level item raises the RPG level to 2 and is then no longer offered.
            Assert.Equal(2, Save.GetRPGLevel());
            Assert.False(S.CheckAvaibleItem("extra.rpglevel"));
            Buy("extra.magnet");
            Assert.True(Item("extra.magnet").HasItem);
            // A mission item completes only its own mission, here the second one.
            Buy("mission.2");
            Assert.True(MissionSystem.Singleton.CurrentMissions[1].IsComplete);
            Assert.True(Item("mission.2").HasItem);
            Assert.False(MissionSystem.Singleton.CurrentMissions[0].IsComplete);
        }

        [Theory]
        [InlineData(null, 2)]
        [InlineData("android", 3)]
        public void PlatformFiltering(string platform, int freeCount)
        {
            // GAME_PLATFORM decides which platform's free rating items are shown. The old value is
            // restored in finally so that later tests see it unchanged.
            string old = Environment.GetEnvironmentVariable("GAME_PLATFORM");
            Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
            try
            {
                Assert.Equal(platform == "android", S.CheckAvaibleItem("free.googleplay"));
                Assert.Equal(platform == "ios", S.CheckAvaibleItem("free.apple"));
                // The amazon reward is hidden in both cases.
                Assert.False(S.CheckAvaibleItem("free.amazon"));
                // With 1 gold, section 4 counts its free items: 2 with no platform set, 3 on
                // android.
                Save.SetGold(1);
                Assert.Equal(freeCount, S.GetAvaliableItemCount(4));
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_PLATFORM", old);
            }
        }

        [Fact]
        public void SectionCountsAndPromotions()
        {
            // A session that starts with saved gold counts it at once.
            Save.SetGold(1000);
            // Restart starts a new session with the saved 1000 gold. An index with no items, here
            // 9, counts 0.
            Restart();
            Assert.Equal(new[] { 1, 3, 0, 0, 2, 0 }, new[] { 0, 1, 2, 3, 4, 9 }.Select(S.GetAvaliableItemCount));
            Assert.Equal(3, S.GetAvaliableItemCountStore());
            // Promotions keep their order. PromotionItem is the potion at its promotion price of
            // 75.
            Assert.Equal(new[] { "potion", "bomb" }, S.PromotionItems.Select(i => i.Id));
            Assert.Equal(75, S.PromotionItem.Price);
            // The time machine's next level needs player level 1.
            Buy("powerup.timemachine");
            Assert.Equal(2, S.GetAvaliableItemCount(1));
            Save.SetCurrentLevel(1);
            Save.SetGold(799);
            // At player level 1, 799 gold covers the next level's 400, so section 1 counts 3
            // again.
            Assert.Equal(3, S.GetAvaliableItemCount(1));
            Buy("head.red");
            Save.SetGold(5000);
            // The owned red head leaves section 0 however much gold there is.
            Assert.Equal(0, S.GetAvaliableItemCount(0));
            Save.SetGold(0);
            // With no gold, only section 4's free items are counted.
            Assert.Equal(new[] { 0, 0, 0, 0, 2 }, new[] { 0, 1, 2, 3, 4 }.Select(S.GetAvaliableItemCount));
            Assert.Equal(1, S.GetAvaliableItemCountStore());
            // Moving the first promotion's start a day ahead leaves no current promotion.
            S.PromotionItems[0].Sale.StartTime = DateTime.UtcNow.AddDays(1);
            Assert.Null(S.PromotionItem);
        }

        [Fact]
        public void CatalogueRefreshEveryTwentiethFrameThrottled()
        {
            Hashtable Data(double price)
            {
                // Builds store data from the bundled item JSON. Red gets a promotion that started
                // two minutes ago at the given price.
                Hashtable data = ((TextAsset)Resources.Load("Constants/item")).text.hashtableFromJson();
                Hashtable red = (Hashtable)((Hashtable)data["head"])["red"];
                (red["promotion_price"], red["promotion_duration"], red["promotion_sale_text"]) = (price, 12.0, "");
                red["promotion_start"] = DateTime.UtcNow.AddMinutes(-2).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                return data;
            }
            BHClient.Singleton.TestStoreData = Data(7);
            // In the Game level, CheckStoreUpdate does not apply the new data.
            Application.LoadLevel("Game");
            EngineLoop.RunFrame();
            S.CheckStoreUpdate();
            Assert.Equal(500, Item("head.red").Price);
            Application.LoadLevel("Map");
            DaldeVelSagaManager.Singleton.UpdateLife();
            // On the Map level, after UpdateLife, 18 frames go by without the update, so red keeps
            // 500 and the potion stays the promotion.
            EngineLoop.RunFrames(18);
            Assert.Equal(500, Item("head.red").Price);
            Assert.Equal("potion", S.PromotionItem.Id);
            // The next frame, the twentieth since the level load, applies the data. Red drops to 7
            // and becomes the promotion item.
            EngineLoop.RunFrame();
            Assert.Equal((7, 7), (Item("head.red").Price, S.PromotionItem.Price));
            BHClient.Singleton.TestStoreData = Data(8);
            // Later data at 8 is not applied, even after 100 frames and an explicit check.
            EngineLoop.RunFrames(100);
            S.CheckStoreUpdate();
            Assert.Equal(7, Item("head.red").Price);
            NoErrors();
        }

        [Fact]
        public void DesktopItemShowsAndBuys()
        {
            PopupControlBehaviour root = PopupRoot();
            GameObject go = Desktop(root, "powerup.bomb");
            Assert.Equal(("Bomba", "Jedna bomba", "100"), (Text(go.transform, "title"), Text(go.transform, "description"), Text(go.transform, "Button/Label")));
            Assert.Equal("Powerups/bomb", go.transform.Find("Image/Sprite").GetComponent<UISprite>().spriteName);
            Save.SetGold(150);
            // With 150 gold, the click spends 100, grants one bomb and logs ShopBuy for "bomb".
            go.SendMessage("BuyButtonClickEvent");
            Assert.Equal((50, 1), (Save.GetGold(), RENVINIXLoadSaveManager.GetConsumableBombAmount()));
            Assert.Contains(BHAnalytics.Singleton.Events, e => e.Name == "ShopBuy" && e.Parameters["ItemID"] == "bomb");

            // With 50 gold left, a no-coins alert opens with only its first button.
            go.SendMessage("BuyButtonClickEvent");
            GameObject alert = root.transform.GetChild(0).gameObject;
            Assert.Equal(("Za mało monet", "Nie masz dość monet."), (Text(alert.transform, "Title"), Text(alert.transform, "Text/Label")));
            Assert.False(Node(alert, "Button2").activeSelf);
            // Clicking again while the alert is open does not add a second alert.
            go.SendMessage("BuyButtonClickEvent");
            Assert.Equal(1, root.transform.childCount);
            // Button1 closes the alert a frame later. Gold is unchanged and ShopFail is logged
            // with "nocoins".
            Node(alert, "Button1").SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.Equal((0, 50), (root.transform.childCount, Save.GetGold()));
            Assert.Contains(BHAnalytics.Singleton.Events, e => e.Name == "ShopFail" && e.Parameters["errorLog"] == "nocoins");
            NoErrors();
        }

        [Fact]
        public void DesktopItemNoBucksOpensStore()
        {
            PopupControlBehaviour root = PopupRoot();
            GameObject owned = Desktop(root, "extra.magnet");
            GameObject go = Desktop(root, "head.blue");
            Save.SetBucks(19);
            Save.SetElement("extra.durable.magnet", true);
            // Clicking an owned durable item opens no alert.
            owned.SendMessage("BuyButtonClickEvent");
            Assert.Equal(0, root.transform.childCount);
            // With 19 bucks, blue opens the no-bucks alert. Its second button leads to the store.
            go.SendMessage("BuyButtonClickEvent");
            GameObject alert = root.transform.GetChild(0).gameObject;
            Assert.Equal(("Za mało dolców", "Tak"), (Text(alert.transform, "Title"), Text(alert.transform, "Button2/Label")));
            Node(alert, "Button2").SendMessage("OnClick");
            UICamera cam = root.transform.parent.GetComponent<UICamera>();
            // Going to the store turns off UI camera input at once. A frame later the alert is
            // gone and the bucks are unchanged.
            Assert.False(cam.enabled);
            EngineLoop.RunFrame();
            Assert.Equal((0, 19), (root.transform.childCount, Save.GetBucks()));
            NoErrors();
        }

        [Fact]
        public void OpenStoreIAP()
        {
            PopupControlBehaviour root = PopupRoot();
            Transform cam = root.transform.parent;
            // OpenStoreIAP stores section "4" as a temp value and disables UI input. The camera
            // itself turns off two frames later.
            root.StartCoroutine(DaldeVelPopupManager.Singleton.OpenStoreIAP());
            Assert.Equal("4", Save.GetTempElement<string>("StoreLoadSection"));
            Assert.False(cam.GetComponent<UICamera>().enabled);
            EngineLoop.RunFrames(2);
            Assert.False(cam.GetComponent<Camera>().enabled);

            PopupControlBehaviour store = PopupRoot(store: true);
            var go = new GameObject("Store");
            go.SetActive(false);
            var control = go.AddComponent<IStoreControlBehaviour>();
            control.Sections = new GameObject[5];
            for (int i = 0; i < 5; i++) control.Sections[i] = Node(go, "S" + i);
            go.SetActive(true);
            EngineLoop.RunFrame();
            // On its first frame, the store control opens the stored section 4 and removes the
            // temp key.
            Assert.True(control.Sections[4].activeSelf && !control.Sections[0].activeSelf);
            Assert.False(Save.ContainsTemp("StoreLoadSection"));
            control.LoadSection(0);
            // Called from inside the open store, OpenStoreIAP switches back to section 4 directly.
            store.StartCoroutine(DaldeVelPopupManager.Singleton.OpenStoreIAP());
            Assert.True(control.Sections[4].activeSelf && !control.Sections[0].activeSelf);
            NoErrors();
        }

        [Fact]
        public void PromotionalPopupBuys()
        {
            PopupControlBehaviour root = PopupRoot();
            Save.SetGold(100);
            // The popup shows the potion at 75 against 150. Buying with 100 gold leaves 25, grants
            // one potion and closes the popup after a frame.
            DaldeVelPopupManager.Singleton.ShowPromotionalPopup(S.PromotionItem);
            GameObject popup = root.transform.GetChild(0).gameObject;
            Assert.Equal(("Mikstura", "75", "150", "50%"), (Text(popup.transform, "Title"), Text(popup.transform, "Price"), Text(popup.transform, "NormalPrice"), Text(popup.transform, "DropRate")));
            Node(popup, "Buy").SendMessage("OnClick");
            EngineLoop.RunFrame();
            Assert.Equal((25, 1, 0), (Save.GetGold(), RENVINIXLoadSaveManager.GetConsumablePotionAmount(), root.transform.childCount));
            NoErrors();
        }
    }
}
