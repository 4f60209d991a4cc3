/*
 * Defines a mission whose count is replaced, not added to, by an integer read from event data
 * under a configured key. Its target is scaled by the equipped head's factor from MissionSystem.
 * Reaching the target clamps the count and completes the mission, and the count is written into
 * its data for saving.
 */
using UnityEngine;
using System.Collections;

using DaldeVel;
using DaldeVel.Manager;

namespace BH02.Mission
{
    public class CountElementSingleMission : AbstractMission
    {
        private string countType;

        public CountElementSingleMission(Hashtable data) : base(data)
        {
            // A new instance starts at zero; a saved "current" entry is not read here.
            Current = 0;
            HasChangedProgress = false;
            if (data.ContainsKey("countType"))
            {
                countType = data.GetElement<string>("countType");
            }
            if (data.ContainsKey("total"))
            {
                Total = data.GetElement<int>("total");
            }
        }

        public override float CurrentProgress
        {
            get
            {
                return Current / Total;
            }
        }

        public override bool IsComplete
        {
            set
            {
                base.IsComplete = value;
                if (value)
                {
                    Current = Total;
                }
            }
        }

        public override float Total
        {
            get
            {
                // The stored target is multiplied by the head factor, rounded up and kept at least
                // 1, e.g. 30 with a factor of 0.8 gives 24.
                return Mathf.Max(Mathf.CeilToInt(total * MissionSystem.Singleton.CurrentHeadFactor), 1);
            }
        }

        public override bool HandleEvent(MissionActionType action, Hashtable data)
        {
            // Events without the configured key are ignored and return false; with it, the
            // reported value overwrites the count, e.g. a report of 12 sets Current to 12 even if
            // it was 15.
            if (data.ContainsKey(countType))
            {
                Current = data.GetElement<int>(countType);
                HasChangedProgress = true;
                MissionSystem.Singleton.Changed = true;
                if (Current >= Total)
                {
                    Current = Total;
                    IsComplete = true;
                }
                return true;
            }
            return false;
        }

        public override void HandleHeadChange()
        {
            if (Current >= Total && !IsOnTheSameRun)
            {
                Current = Total;
                IsComplete = true;
                MissionSystem.Singleton.Changed = true;
            }
        }

        public override void HandleReset()
        {
            Current = 0;
            HasChangedProgress = false;
        }

        public override string ToString()
        {
            return string.Format("[Desc={0}, Current={2}, Final={3},  End={1}]",
                                 GetDescription(),
                                 IsComplete,
                                 Current,
                                 Total);
        }

        public override Hashtable ToHashtable()
        {
            Data["current"] = Current;
            return base.ToHashtable();
        }
    }
}
