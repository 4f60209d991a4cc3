/*
 * Sends Flurry analytics events that carry a snapshot of the player's state: bucketed gold, last
 * unlocked level, a bucketed Facebook friend count, current scene, spender tier, consumable and
 * upgrade counts as JSON, and days since install. The lazily created singleton keeps no state of
 * its own, and every value is read from the load/save manager or other singletons at call time.
 * Missing save keys for the friend count, install date and spent money are written with defaults
 * on first use, so logging an event can change saved data.
 */
using DaldeVel.Manager;
using DaldeVel.Manager.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DaldeVel.JSONParser;

namespace DaldeVel
{
    public class CandyAnalytics
    {
        private static CandyAnalytics singleton;
        public static CandyAnalytics Singleton => singleton ?? (singleton = new CandyAnalytics());
        
        //Buy Item
        public void BuyEvent(DaldeVelStoreItem item)
        {
            var parameters = new Dictionary<string,string>();
            parameters.Add("ItemID", item.Id);
            LogEvent("ShopBuy", false, parameters);
        }

        /// <summary>
        /// A caller's dictionary is filled in place; if it already holds any key added below,
        /// Dictionary.Add throws.
        /// </summary>
        public void LogEvent(string log, bool isTimed = false, Dictionary<string,string> parameters = null)
        {
            if(parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            parameters.Add("CoinAmount", getRange(DaldeVelLoadSaveManager.Singleton.GetGold()));
            parameters.Add("LastLevelUnlocked", string.Format("{0}",DaldeVelLoadSaveManager.Singleton.GetLastLevel()));
            if(!DaldeVelLoadSaveManager.Singleton.Contains("MaxFacebookFriendsPLaying",true))
            { DaldeVelLoadSaveManager.Singleton.SetElement<int>("MaxFacebookFriendsPLaying", 0, true); }
            // Reports "-1" without a valid session; otherwise the stored count is bucketed.
            parameters.Add("Facebook", BHFacebook.Singleton.isSessionValid() ? getRange(DaldeVelLoadSaveManager.Singleton.GetElement<int>("MaxFacebookFriendsPLaying",true)) : "-1");
            parameters.Add("CurrentScreen", Application.loadedLevelName);
            parameters.Add("UserType", this.getSpenderType());

            var upgrade = new Hashtable();
            upgrade.Add("Bomb", RENVINIXLoadSaveManager.GetConsumableBombAmount());
            upgrade.Add("Potions", RENVINIXLoadSaveManager.GetConsumablePotionAmount());
            var upgradeKey = "powerup.upgradable.timemachine";
            int timeMachineLevel;
            if(DaldeVelLoadSaveManager.Singleton.Contains(upgradeKey, true))
            {
                timeMachineLevel = DaldeVelLoadSaveManager.Singleton.GetElement<int>(upgradeKey, true);
            }
            else
            {
                timeMachineLevel = 0;
            }
            upgrade.Add("TimeMachine",timeMachineLevel);
            parameters.Add("Upgrades", upgrade.toJson());
            // The first logged event stamps the install date, so DayIntallGap counts from that
            // moment; for example, 36 hours later Days is 1.
            if(!DaldeVelLoadSaveManager.Singleton.Contains("InstallDate",true))
            { DaldeVelLoadSaveManager.Singleton.SetElement<System.DateTime>("InstallDate", System.DateTime.UtcNow,true); }
            var dayIntallGap = System.DateTime.UtcNow - DaldeVelLoadSaveManager.Singleton.GetElement<System.DateTime>("InstallDate",true);
            parameters.Add("DayIntallGap", string.Format("{0}",dayIntallGap.Days));

            BHAnalytics.Singleton.FlurryLogEvent(log, isTimed, parameters);
        }

        /// <summary>
        /// Sorts the player into a tier by the stored SpentMoney: 0 gives Free, 1-5 gives Minnions,
        /// 6-25 gives Dolphins and 26 or more gives Whale; negative values also land in Minnions.
        /// </summary>
        string getSpenderType()
        {
            if(!DaldeVelLoadSaveManager.Singleton.Contains("SpentMoney", true))
            {
                DaldeVelLoadSaveManager.Singleton.SetElement<int>("SpentMoney", 0, true);
            }
            var spent = DaldeVelLoadSaveManager.Singleton.GetElement<int>("SpentMoney", true);
            if(spent == 0)
            { return "Free";}

            if (spent < 6)
            { return "Minnions"; }

            if (spent < 26)
            { return "Dolphins"; }

            return "Whale";
        }
        /// <summary>
        /// Puts a count into fixed ranges up to 1000, then into thousand-wide ranges by integer
        /// division; for example, 2345 gives 2345/1000 = 2 and so "2000-2999", while negative
        /// values return "1-5".
        /// </summary>
        string getRange(int v)
        {
            if (v == 0) return "0";

            if (v < 6)
                return "1-5";

            if (v < 26)
                return "6-25";

            if (v < 51)
                return "26-50";

            if (v < 101)
                return "51-100";

            if (v < 201)
                return "101-200";

            if (v < 401)
                return "201-400";

            if (v < 801)
                return "401-800";

            if (v < 1001)
                return "801-1000";

            return string.Format("{0}-{1}",v / 1000 * 1000, (v / 1000 + 1) * 1000 - 1);
        }

        /// <summary>
        /// Ends a timed event by name directly through BHFlurry, without the player-state fields
        /// that LogEvent attaches.
        /// </summary>
        public void endEvent(string log, Dictionary<string,string> parameters = null) {
            BHFlurry.Singleton.EndEvent(log, parameters);
        }
    }
}
