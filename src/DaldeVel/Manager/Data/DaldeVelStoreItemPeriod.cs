using System;
using System.Collections;
using System.Globalization;

namespace DaldeVel.Manager.Data {

    public class DaldeVelStoreItemPeriod {

        private string name;

        public DaldeVelStoreItemPeriod(string name) {
            this.name = name;
        }

        /// <summary>
        /// The "periods" entry holds [start, end] as MM/dd/yyyy in local time; the end is exclusive.
        /// </summary>
        public bool Actived {
            get {
                ArrayList periodInfo = DaldeVelConstantsManager.Singleton.GetElement<ArrayList>("periods", name);
                DateTime startTime = DateTime.ParseExact(periodInfo[0].ToString(), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                DateTime endTime = DateTime.ParseExact(periodInfo[1].ToString(), "MM/dd/yyyy", CultureInfo.InvariantCulture);
                return DateTime.Now >= startTime && DateTime.Now < endTime;
            }
        }
    }
}
