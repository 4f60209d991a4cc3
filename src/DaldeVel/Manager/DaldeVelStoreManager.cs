/*
 * Builds store items from item definitions and handles buying and granting them. LoadLocalData
 * fills the item table at construction, and Update, called each frame, lets CheckStoreUpdate swap
 * in server data at most every ten minutes and rebuild the counts. CheckItemsToBuy walks the store
 * groups and fills the per-section counts and the promotion list, which PromotionItem and the
 * count getters build on first read. A purchase runs GetItem for price info, then IsAvaible, then
 * StartTransaction to charge, then FinishTransaction to grant the item and refresh the counts.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using BH02.Mission;
using System.Collections.Generic;
using DaldeVel.Manager.Data;

namespace DaldeVel.Manager {

    public class DaldeVelStoreManager {

        /// <summary>
        /// Created on the first read of Singleton and reused after that.
        /// </summary>
        private static DaldeVelStoreManager singleton;

        /// <summary>
        /// Item definitions keyed by index ID. They start from the constants data and are replaced
        /// as a whole by server store data.
        /// </summary>
        private Hashtable itemData;
        /// <summary>
        /// Starts at DateTime.MinValue so that the first CheckStoreUpdate call always sends a
        /// request.
        /// </summary>
        private DateTime lastCheckItem;
        /// <summary>
        /// Blocks overlapping server requests. Both the success and the failure callback clear it.
        /// </summary>
        private bool isCheckingItem;

        /// <summary>
        /// Counts sections that have at least one buyable item, not the total number of items.
        /// </summary>
        private int itemsToBuy;
        /// <summary>
        /// One count per store group, in group order. Null means the counts have never been built,
        /// and the lazy getters test for that.
        /// </summary>
        private int[] itemsToBuySection;
        /// <summary>
        /// Gold balance at the last rebuild. A different balance makes the count getters rebuild.
        /// </summary>
        private int lastGold;

        /// <summary>
        /// Refilled by CheckItemsToBuy, which calls Clear on it, so it must exist before the first
        /// rebuild.
        /// </summary>
        private List<DaldeVelStoreItem> promotionItems;

        /// <summary>
        /// LoadLocalData must run first, because every GetItemLocalData call reads itemData.
        /// </summary>
        public DaldeVelStoreManager() {
            LoadLocalData();
            lastGold = DaldeVelLoadSaveManager.Singleton.GetGold();
            lastCheckItem = DateTime.MinValue;
            isCheckingItem = false;
            promotionItems = new List<DaldeVelStoreItem>();
        }

        #region Properties
        /// <summary>
        /// The instance is stored before BHClient is initialized. A read of Singleton made during
        /// Initialize gets this instance instead of building a second one.
        /// </summary>
        public static DaldeVelStoreManager Singleton {
            get {
                if (singleton == null) {
                    singleton = new DaldeVelStoreManager();
                    BHClient.Singleton.Initialize();
                }
                return singleton;
            }
        }

        /// <summary>
        /// Puts the version in the file name, so version "1.2" gives persistentDataPath +
        /// "/store_1.2.txt" and each version keeps its own file.
        /// </summary>
        public string PersistStoreFile {
            get {
                return UnityEngine.Application.persistentDataPath + "/store_" + DaldeVelConstantsManager.Singleton.GetElement<string>("plugins", "General.version") + ".txt";
            }
        }

        /// <summary>
        /// CheckItemsToBuy clears and refills whatever list is set here, so an assigned list gets
        /// overwritten on the next rebuild.
        /// </summary>
        public List<DaldeVelStoreItem> PromotionItems {
            get { return promotionItems; }
            set { promotionItems = value; }
        }

        /// <summary>
        /// Only the first promotion is offered, and only while its sale is active; otherwise null.
        /// The first read builds the promotion list.
        /// </summary>
        public DaldeVelStoreItem PromotionItem {
            get {
                // A null section array means no rebuild has run yet, so the promotion list would
                // still be empty.
                if (itemsToBuySection == null) {
                    CheckItemsToBuy();
                }
                if (promotionItems != null && promotionItems.Count > 0) {
                    // The sale is checked again because it may have ended since the list was
                    // built.
                    if (promotionItems[0].Sale.IsActive) {
                        return promotionItems[0];
                    }
                }
                return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The owner must call this once per frame. The store check runs on every 20th frame.
        /// </summary>
        public void Update() {
            if (Time.frameCount % 20 == 0) {
                CheckStoreUpdate();
            }
        }

         public void CheckStoreUpdate() {
            // No store refresh happens while the "Game" scene is loaded.
            if (Application.loadedLevelName.Equals("Game")) {
                return;
            }
            // Abs makes the check also fire if the clock moved back more than ten minutes. For
            // example, 10.5 minutes elapsed passes, and 9 minutes does not.
            if (Mathf.Abs((float)(DateTime.Now - lastCheckItem).TotalMinutes) > 10 && !isCheckingItem) {
                isCheckingItem = true;
                BHClient.Singleton.GetStoreData(
                    (storeData) => {
                        // Swaps in the whole table, so later GetItemLocalData calls read the
                        // server data.
                        itemData = storeData;
                        CheckItemsToBuy();
                        isCheckingItem = false;
                    },
                    () => {
                        // After a failure the previous itemData stays in use.
                        isCheckingItem = false;
                    }
                );
                // The time is stamped when the request starts, so a failed request is not retried
                // for another ten minutes.
                lastCheckItem = DateTime.Now;
                }
        }

        /// <summary>
        /// Returns false for a one-time item that is already recorded as owned, whatever its
        /// platform or period. Otherwise both the platform check and the period check must pass.
        /// </summary>
        public bool CheckAvaibleItem(string id) {
            DaldeVelStoreItem item = GetItemLocalData(id);
            bool platformValid = true;
            if (!item.IsAvailableInThisPlatform) {
                platformValid = false;
            }
            bool checkPeriod = CheckItemPeriod(item);
            if (item.OneTime && DaldeVelLoadSaveManager.Singleton.Contains(item.OnetimeID, true)) {
                return false;
            }
            return platformValid && checkPeriod;
        }

        /// <summary>
        /// Other currencies succeed at once with local data. For "iap", BHIAP fills in the store
        /// price. During an active sale, a second lookup on NormalItem supplies DisplayNormalPrice.
        /// Either success or fail is called, not both.
        /// </summary>
        public void GetItem(string id, System.Action<DaldeVelStoreItem> success, System.Action<DaldeVelStoreItem, string> fail) {
            DaldeVelStoreItem item = GetItemLocalData(id);
            if (item.Currency.Equals("iap")) {
                BHIAP.Singleton.SetItemInfo(item, () => {
                    if (item.Sale.IsActive) {
                        DaldeVelStoreItem normalPriceItem = item.NormalItem();
                        BHIAP.Singleton.SetItemInfo(normalPriceItem, () => {
                            item.DisplayNormalPrice = normalPriceItem.DisplayPrice;
                            success(item);
                        }, (message) => {
                            fail(item, message);
                        });
                    } else {
                        success(item);
                    }
                }, (message) => {
                    fail(item, message);
                });
            } else {
                success(item);
            }
        }

        /// <summary>
        /// Gold and bucks compare the balance with Price, and equality counts: balance 100 against
        /// price 100 returns true. The other listed currencies always pass, and an unlisted
        /// currency returns false.
        /// </summary>
        public bool IsAvaible(DaldeVelStoreItem item) {
            bool avaible = false;
            switch (item.Currency) {
                case("gold"):
                    avaible = (DaldeVelLoadSaveManager.Singleton.GetGold() >= item.Price);
                    break;
                case("bucks"):
                    avaible = (DaldeVelLoadSaveManager.Singleton.GetBucks() >= item.Price);
                    break;
                case("iap"):
                    avaible = true;
                    break;
                case("facebook"):
                    avaible = true;
                    break;
                case("freeoffers"):
                    avaible = true;
                    break;
                case("reviewgoogleplay"):
                    avaible = true;
                    break;
                case("reviewamazon"):
                    avaible = true;
                    break;
                case("reviewapple"):
                    avaible = true;
                    break;
            }
            return avaible;
        }

        /// <summary>
        /// Gold and bucks are deducted here without a balance check, so callers test IsAvaible
        /// first. For "iap", BHIAP calls success or fail. The social and review currencies call
        /// success before opening the like or rate action. "freeoffers" and unlisted currencies
        /// call neither callback.
        /// </summary>
        public void StartTransaction(DaldeVelStoreItem item, Action success, Action<string> fail) {
            switch (item.Currency) {
                case("gold"):
                    DaldeVelLoadSaveManager.Singleton.SetGold(DaldeVelLoadSaveManager.Singleton.GetGold() - item.Price);
                    success();
                    break;
                case("bucks"):
                    DaldeVelLoadSaveManager.Singleton.SetBucks(DaldeVelLoadSaveManager.Singleton.GetBucks() - item.Price);
                    success();
                    break;
                case("iap"):
                    BHIAP.Singleton.BuyItem(item, success, fail);
                    break;
                case("facebook"):
                    success();
                    BHUtil.Singleton.LikeFacebook();
                    break;
                case("reviewgoogleplay"):
                    success();
                    DaldeVelRateManager.Rate();
                    break;
                case("reviewamazon"):
                    success();
                    DaldeVelRateManager.Rate();
                    break;
                case("reviewapple"):
                    success();
                    DaldeVelRateManager.Rate();
                    break;
            }
        }

        /// <summary>
        /// Grants the item by Type, marks one-time items as owned, logs the purchase and rebuilds
        /// the counts. For example, a consumable with 3 stored and Amount 5 ends at 8. An
        /// upgradable at level 2 with MaxLevel 3 becomes 3, and at 3 it stays 3.
        /// </summary>
        public void FinishTransaction(DaldeVelStoreItem item) {
            int count = 0;
            switch (item.Type) {
                case("equippable"):
                    // The item is marked owned before it is equipped.
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistID, true, true);
                    EquipItem(item);
                    break;
                case("durable"):
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistID, true, true);
                    break;
                case("consumable"):
                    count = DaldeVelLoadSaveManager.Singleton.GetElement<int>(item.PersistID, true);
                    count += item.Amount;
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistID, count, true);
                    break;
                case("upgradable"):
                    int level = DaldeVelLoadSaveManager.Singleton.GetElement<int>(item.PersistID, true);
                    level++;
                    level = Mathf.Min(level, item.MaxLevel);
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistID, level, true);
                    break;
                case("level_upgradable"):
                    DaldeVelLoadSaveManager.Singleton.AddRPGLevel();
                    break;
                case("mission"):
                    // The Id is a 1-based mission index, so "4" completes CurrentMissions[3].
                    int missionId = int.Parse(item.Id, System.Globalization.CultureInfo.InvariantCulture);
                    MissionSystem.Singleton.CurrentMissions[missionId - 1].IsComplete = true;
                    MissionSystem.Singleton.Changed = true;
                    MissionSystem.Singleton.SaveStatus();
                    break;
            }

            if (item.OneTime) {
                // CheckAvaibleItem reads this flag, so the item stops being offered.
                DaldeVelLoadSaveManager.Singleton.SetElement(item.OnetimeID, true, true);
            }

            BHClient.Singleton.LogPurchase(item);
            // The rebuild makes the counts reflect the new ownership and balance.
            CheckItemsToBuy();
        }

        /// <summary>
        /// Only equippable items act here. The item's Id is saved under PersistEquipped, and then
        /// the head factor is recomputed.
        /// </summary>
        public void EquipItem(DaldeVelStoreItem item) {
            switch (item.Type) {
                case("equippable"):
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistEquipped, item.Id, true);
                    MissionSystem.Singleton.UpdateHeadFactor();
                    break;
            }
        }

        public void UnequipItem(DaldeVelStoreItem item) {
            switch (item.Type) {
                case("equippable"):
                    // An empty string marks the slot as having nothing equipped.
                    DaldeVelLoadSaveManager.Singleton.SetElement(item.PersistEquipped, string.Empty, true);
                    MissionSystem.Singleton.UpdateHeadFactor();
                    break;
            }
        }

        /// <summary>
        /// Counts are built on the first call, then only recomputed when gold has changed since the
        /// last call; a bucks change alone leaves them as they were. An index past the known sections returns 0.
        /// </summary>
        public int GetAvaliableItemCount(int sectionIndex) {
            // Gold spent or earned since the last call makes the counts stale, so they are rebuilt
            // here.
            if (itemsToBuySection == null || lastGold != DaldeVelLoadSaveManager.Singleton.GetGold()) {
                CheckItemsToBuy();
                lastGold = DaldeVelLoadSaveManager.Singleton.GetGold();
            }
            if (itemsToBuySection != null && sectionIndex < itemsToBuySection.Length) {
                return itemsToBuySection[sectionIndex];
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Uses the same rebuild rule as GetAvaliableItemCount. Groups with counts 2, 0 and 5
        /// return 2.
        /// </summary>
        public int GetAvaliableItemCountStore() {
            if (itemsToBuySection == null || lastGold != DaldeVelLoadSaveManager.Singleton.GetGold()) {
                CheckItemsToBuy();
                lastGold = DaldeVelLoadSaveManager.Singleton.GetGold();
            }
            return itemsToBuy;
        }

        /// <summary>
        /// Builds a new item on each call from the raw entry and current save data, such as tier
        /// and level, with nothing cached. Optional keys that are missing leave the item's
        /// defaults.
        /// </summary>
        public DaldeVelStoreItem GetItemLocalData(string id) {
            Hashtable item = itemData.GetElement<Hashtable>(id);
            DaldeVelStoreItem storeItem = new DaldeVelStoreItem();
            storeItem.IndexID = id;
            storeItem.RawData = item;
            storeItem.Id = item.GetElement<string>("id");
            if (item.ContainsKey("group")) {
                storeItem.Group = item.GetElement<string>("group");
            } else {
                storeItem.Group = string.Empty;
            }
            if (item.ContainsKey("store_id")) {
                storeItem.StoreID = item.GetElement<string>("store_id");
            }
            storeItem.Type = item.GetElement<string>("type");
            storeItem.Currency = item.GetElement<string>("currency");
            if (item.ContainsKey("amount")) {
                storeItem.Amount = item.GetElement<int>("amount");
            }
            if (item.ContainsKey("resourceAsset")) {
                storeItem.ResourceAsset = item.GetElement<bool>("resourceAsset");
            }
            if (item.ContainsKey("hide_amount")) {
                storeItem.HideAmount = item.GetElement<bool>("hide_amount");
            }
            if (item.ContainsKey("platform")) {
                storeItem.Platform = item.GetElement<string>("platform");
            }
            // Upgradable Params
            storeItem.MaxLevel = 1;
            // Without a "maxLevel" key an item has a single level.
            if (item.ContainsKey("maxLevel")) {
                storeItem.MaxLevel = item.GetElement<int>("maxLevel");
            }

            if (item.ContainsKey("special_type")) {
                storeItem.SpecialType = item.GetElement<string>("special_type");
            }

            if (item.ContainsKey("special_multiplier")) {
                storeItem.SpecialMultiplier = item.GetElement<float>("special_multiplier");
            }

            // {-1} is the default when there is no "level" list. List entries are read by index
            // key "0", "1" and so on.
            storeItem.RequiredLevel = new int[]{-1};
            if (item.ContainsElement("level")) {
                ArrayList requiredLevels = item.GetElement<ArrayList>("level");
                storeItem.RequiredLevel = new int[requiredLevels.Count];
                for (int i = 0; i < requiredLevels.Count; i++) {
                    storeItem.RequiredLevel[i] = requiredLevels.GetElement<int>(i.ToString());
                }
            }

            storeItem.ImageScale = 1f;
            if (item.ContainsElement("scale")) {
                storeItem.ImageScale = item.GetElement<float>("scale");
            }

            if (item.ContainsKey("tier")) {
                storeItem.HasTier = item.GetElement<bool>("tier");
            }

            if (item.ContainsKey("image")) {
                // Takes the first entry of an image list. The "name" branch below overwrites it
                // when "name" exists.
                storeItem.ImagePath = item.GetElement<string>("image" + ".0");
            }

            if (item.Contains("period")) {
                storeItem.Period = new DaldeVelStoreItemPeriod(item["period"].ToString());
            }

            if (item.ContainsKey("one_time")) {
                storeItem.OneTime = item.GetElement<bool>("one_time");
                storeItem.OnetimeID = item.GetElement<string>("one_time_id");
            }

            if (item.ContainsKey("consumable_iap")) {
                storeItem.IsConsumableIAP = item.GetElement<bool>("consumable_iap");
            }

            storeItem.UnlockIDs = new string[0];
            // "unlock_iap" may be a list or a single string. Both forms become an array, and with
            // no key the array is empty.
            if (item.ContainsKey("unlock_iap")) {
                List<string> unlockIDs = new List<string>();

                if (item.IsType<ArrayList>("unlock_iap")) {
                    ArrayList originalUnlockIDs = item.GetElement<ArrayList>("unlock_iap");
                    foreach (string unlockID in originalUnlockIDs) {
                        unlockIDs.Add(unlockID);
                    }
                } else {
                    unlockIDs.Add(item.GetElement<string>("unlock_iap"));
                }

                storeItem.UnlockIDs = unlockIDs.ToArray();
            }

            // For example, "gold" gives "Currency/gold". IAP items get null because their price
            // comes from the store.
            storeItem.ImagePricePath = string.Format("Currency/{0}", storeItem.Currency);
            if (storeItem.Currency == "iap") {
                storeItem.ImagePricePath = null;
            }

            // Name, description, image and price are read only when "name" exists. List values are
            // indexed by Min(MaxLevel - 1, CurrentLevel): MaxLevel 3 with CurrentLevel 5 gives 2,
            // and CurrentLevel 1 gives 1.
            if (item.ContainsKey("name")) {
                int index = Mathf.Min(storeItem.MaxLevel - 1, storeItem.CurrentLevel);
                if (item.IsType<ArrayList>("name")) { 
                    storeItem.Name = item.GetElement<string>(string.Format("name.{0}", index));
                } else {
                    storeItem.Name = item.GetElement<string>("name");
                }
                
                if (item.IsType<ArrayList>("description")) {
                    storeItem.Description = item.GetElement<string>(string.Format("description.{0}", index));
                } else {
                    storeItem.Description = item.GetElement<string>("description");
                }

                if (item.IsType<ArrayList>("image")) {
                    storeItem.ImagePath = item.GetElement<string>(string.Format("image.{0}", index));
                } else {
                    storeItem.ImagePath = item.GetElement<string>("image");
                }

                if (item.IsType<ArrayList>("price")) {
                    storeItem.Price = item.GetElement<int>(string.Format("price.{0}", index));
                } else {
                    storeItem.Price = item.GetElement<int>("price");
                }
            }

            #region Items With Tiers
            int currentTier = DaldeVelLoadSaveManager.Singleton.GetTier();

            // With tier 0, the image path gets "/1" appended and the price is read from price.0.
            if (storeItem.HasTier) {
                storeItem.ImagePath = storeItem.ImagePath + "/" + (currentTier + 1).ToString();
                // For the items with tier graphics the price is the price param + the tier 
                // For example: Bustitute . price.0 = 16 , Bustitute . price.1 = 16
                storeItem.Price = item.GetElement<int>(string.Format("price.{0}", currentTier));
            }
            #endregion Items With Tiers

            // Sale is never null, so callers can read Sale.IsActive on any item.
            storeItem.Sale = new DaldeVelStoreItemSale();
            if (item.ContainsKey("promotion_price")) {
                var invariantCulture = System.Globalization.CultureInfo.InvariantCulture;

                int index = Mathf.Min(storeItem.MaxLevel - 1, storeItem.CurrentLevel);
                if (item.IsType<ArrayList>("promotion_price")) {
                    storeItem.Sale.Price = item.GetElement<int>(string.Format("promotion_price.{0}", index));
                } else {
                    storeItem.Sale.Price = item.GetElement<int>("promotion_price");
                }
                string timeString = item.GetElement<string>("promotion_start");
                // The start string must match "MM/dd/yyyy HH:mm:ss" exactly, and ParseExact throws
                // otherwise.
                storeItem.Sale.StartTime = DateTime.ParseExact(timeString, "MM/dd/yyyy HH:mm:ss", invariantCulture);
                storeItem.Sale.Duration = item.GetElement<float>("promotion_duration");
                storeItem.Sale.DropRate = item.GetElement<string>("promotion_sale_text");

                if (item.ContainsKey("promotion_store_id")) {
                    storeItem.Sale.StoreID = item.GetElement<string>("promotion_store_id");
                }
            }

            if (storeItem.Name != null) {
                storeItem.DisplayName = storeItem.Name.Localize();
            }

            if (storeItem.Description != null) {
                storeItem.DisplayDescription = storeItem.Description.Localize();
            }
            storeItem.DisplayPrice = storeItem.Price.ToString();
            // NormalPrice is turned into text here. For IAP items, GetItem later replaces it with
            // the store's price text.
            storeItem.DisplayNormalPrice = storeItem.NormalPrice.ToString();

            if (!string.IsNullOrEmpty(storeItem.Name)) {
                storeItem.DisplayName = storeItem.Name.Localize();
            }
            if (!string.IsNullOrEmpty(storeItem.Description)) {
                storeItem.DisplayDescription = storeItem.Description.Localize();
            }
            storeItem.DisplayPrice = storeItem.Price.ToString();

            if (storeItem.IsConsumableIAP) {
                // The localized description is a format string, and Amount fills its {0}.
                storeItem.DisplayDescription = string.Format(storeItem.DisplayDescription, storeItem.Amount);
            }

            // The mission's description and texture replace the item's. The price is scaled by
            // stars, so price 10 with 3 stars gives 30, and DisplayPrice is recomputed.
            if (storeItem.Type.Equals("mission")) {
                int missionId = item.GetElement<int>("id");
                AbstractMission mission = MissionSystem.Singleton.CurrentMissions[missionId - 1];

                storeItem.DisplayDescription = mission.GetDescription();
                storeItem.ImagePath = mission.TexturePath;
                storeItem.Price = storeItem.Price * mission.Stars;

                storeItem.DisplayPrice = storeItem.Price.ToString();
            }

            return storeItem;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// An item with no period always passes. An item whose period is not active still passes if
        /// it is owned.
        /// </summary>
        bool CheckItemPeriod(DaldeVelStoreItem item) {
            if (item.Period != null) {
                if (item.Period.Actived) {
                    return true;
                } else {
                    if (item.HasItem) {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds every count and the promotion list from the "store" groups. Each group's
        /// "items" are index IDs, and the array position matches the group order.
        /// </summary>
        private void CheckItemsToBuy() {
            ArrayList groups = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("store", "groups");
            itemsToBuySection = new int[groups.Count];
            itemsToBuy = 0;
            promotionItems.Clear();

            for (int i = 0; i < groups.Count; i++) {
                Hashtable groupData = groups[i] as Hashtable;

                List<string> groupDataItems = new List<string>();
                foreach (string item in groupData.GetElement<ArrayList>("items")) {
                    groupDataItems.Add(item);
                }

                // This query is deferred, so the promotion loop and the count below each build
                // fresh items from itemData.
                IEnumerable<DaldeVelStoreItem> items = groupDataItems.Select(itemID => GetItemLocalData(itemID));

                foreach (DaldeVelStoreItem iter in items) {
                    if (iter.Sale.IsActive) {
                        // Equippable and mission items already owned stay out of the promotion
                        // list. Other types go in whenever their sale is active.
                        if ((iter.Type == "equippable" && !iter.HasItem) || iter.Type != "equippable") {
                            if ((iter.Type == "mission" && !iter.HasItem) || iter.Type != "mission") {
                                promotionItems.Add(iter);
                            }
                        }
                    }
                }

                // Counts items the player can afford that are not maxed upgrades, owned
                // equippables or owned missions. They must also pass CheckAvaibleItem and the
                // level requirement and must not be IAP.
                int result = items.Where(item => 
                        IsAvaible(item) && 
                        ((item.Type == "upgradable" && item.MaxLevel > item.CurrentLevel) || item.Type != "upgradable") && 
                        ((item.Type == "equippable" && !item.HasItem) || item.Type != "equippable") &&
                        ((item.Type == "mission" && !item.HasItem) || item.Type != "mission") &&
                        CheckAvaibleItem(item.IndexID) && 
                        item.CurrentRequiredLevel <= DaldeVelLoadSaveManager.Singleton.GetCurrentLevel() && 
                        item.Currency != "iap"
                ).Count();
                itemsToBuySection[i] = result;
                // A section with any buyable item counts once toward itemsToBuy.
                itemsToBuy += (result != 0 ? 1 : 0);
            }
        }

        public void LoadLocalData() {
            // Reloads the whole "item" table from constants, which replaces any server data
            // fetched earlier.
            itemData = DaldeVelConstantsManager.Singleton.GetElement<Hashtable>("item", string.Empty);
        }
        #endregion
    }
}
