using System;

namespace DaldeVel.Manager.Data {

    public class DaldeVelStoreItemSale {

        public int Price { get; set; }
        public DateTime StartTime { get; set; }
        public float Duration { get; set; }
        public string DropRate { get; set; }
        public string StoreID { get; set; }

        /// <summary>
        /// The start is read as UTC; Duration is in minutes.
        /// </summary>
        public bool IsActive {
            get { return DateTime.UtcNow >= StartTime && DateTime.UtcNow <= StartTime.AddMinutes(Duration); }
        }
    }
}
