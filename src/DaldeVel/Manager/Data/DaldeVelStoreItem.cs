/*
 * Holds one store catalogue entry as settable properties and derives from them what the store
 * shows and saves. While the sale's IsActive holds, Sale overrides the price and store id.
 * Ownership is read from DaldeVelLoadSaveManager under PersistID as a flag, count or level,
 * depending on Type. For mission items it is read from MissionSystem's current missions instead.
 * NormalItem gives a copy with a fresh sale and the normal display price.
 */
using System;
using System.Collections;
using BH02.Mission;
using UnityEngine;

namespace DaldeVel.Manager.Data {

    /// <summary>
    /// One catalogue entry as DaldeVelStoreManager.GetItemLocalData builds it.
    /// </summary>
    public class DaldeVelStoreItem {

        /// <summary>
        /// Normal price backing field; the Price getter may substitute the sale price for it.
        /// </summary>
        private int price;
        private string storeID;

        public string IndexID { get; set; }
        public Hashtable RawData { get; set; }
        public string Id { get; set; }
        public string Group { get; set; }
        public string Type { get; set; }
        public string Currency { get; set; }
        public int Amount { get; set; }
        public bool ResourceAsset { get; set; }
        public bool HideAmount { get; set; }
        public string Platform { get; set; }
        public int MaxLevel { get; set; }
        public string SpecialType { get; set; }
        public float SpecialMultiplier { get; set; }
        public int[] RequiredLevel { get; set; }
        public float ImageScale { get; set; }
        public bool HasTier { get; set; }
        public string ImagePath { get; set; }
        public string ImagePricePath { get; set; }
        public DaldeVelStoreItemPeriod Period { get; set; }
        public bool OneTime { get; set; }
        public string OnetimeID { get; set; }
        public bool IsConsumableIAP { get; set; }
        public string[] UnlockIDs { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public string DisplayDescription { get; set; }
        public string DisplayPrice { get; set; }
        public string DisplayNormalPrice { get; set; }
        public DaldeVelStoreItemSale Sale { get; set; }

        #region Properties
        /// <summary>
        /// The sale price while the sale is active; the setter sets the normal price.
        /// </summary>
        public int Price {
            // Sale must be set before Price or StoreID is read, or a NullReferenceException
            // follows.
            get { return Sale.IsActive ? Sale.Price : price; }
            set { price = value; }
        }

        public int NormalPrice {
            get { return price; }
        }

        public string StoreID {
            // An active sale without its own store id keeps the normal store id.
            get { return Sale.IsActive && !string.IsNullOrEmpty(Sale.StoreID) ? Sale.StoreID : storeID; }
            set { storeID = value; }
        }

        public string PersistID {
            // Group "powerup", Type "consumable" and Id "bomb" give "powerup.consumable.bomb", the
            // key RENVINIXLoadSaveManager reads.
            get { return string.Format("{0}.{1}.{2}", Group, Type, Id); }
        }

        public string PersistEquipped {
            get { return Group + ".equipped"; }
        }

        /// <summary>
        /// Only upgradables have a level; other types save a count or a flag under their PersistID.
        /// </summary>
        public int CurrentLevel {
            get { return Type == "upgradable" ? DaldeVelLoadSaveManager.Singleton.GetCurrentUpgradeLevel(PersistID) : 0; }
        }

        public int CurrentRequiredLevel {
            // The level index is clamped to the last entry: with RequiredLevel {1, 5, 10} and
            // level 4 it reads index 2, giving 10. An empty array throws.
            get { return RequiredLevel[Mathf.Min(CurrentLevel, RequiredLevel.Length - 1)]; }
        }

        public bool HasItem {
            get {
                DaldeVelLoadSaveManager save = DaldeVelLoadSaveManager.Singleton;
                switch (Type) {
                    case("equippable"):
                    case("durable"):
                        // Checking Contains first, with &&, makes a missing key count as not
                        // owned.
                        return save.Contains(PersistID) && save.GetElement<bool>(PersistID);
                    case("consumable"):
                        // Consumables keep their count in the upgrade level, so an item is owned
                        // while the count is above zero.
                        return save.GetCurrentUpgradeLevel(PersistID) > 0;
                    case("upgradable"):
                        // An upgradable counts as owned only at MaxLevel, when no level is left to
                        // buy.
                        return CurrentLevel >= MaxLevel;
                    case("mission"):
                        // The mission Id is a 1-based number, so "1" reads CurrentMissions[0]; a
                        // non-numeric Id throws FormatException.
                        return MissionSystem.Singleton.CurrentMissions[int.Parse(Id) - 1].IsComplete;
                }
                return false;
            }
        }

        /// <summary>
        /// Items without a platform are sold everywhere; the others only on the platform named by
        /// the GAME_PLATFORM environment variable.
        /// </summary>
        public bool IsAvailableInThisPlatform {
            // The comparison is exact and case-sensitive. When the variable is unset, only items
            // without a platform are available.
            get { return string.IsNullOrEmpty(Platform) || Platform == Environment.GetEnvironmentVariable("GAME_PLATFORM"); }
        }
        #endregion

        public DaldeVelStoreItem NormalItem() {
            // MemberwiseClone is shallow, so RawData, RequiredLevel and UnlockIDs are shared with
            // the original. The new Sale keeps the copy from sharing the original's sale.
            DaldeVelStoreItem item = (DaldeVelStoreItem)MemberwiseClone();
            item.Sale = new DaldeVelStoreItemSale();
            item.DisplayPrice = DisplayNormalPrice;
            return item;
        }
    }
}
