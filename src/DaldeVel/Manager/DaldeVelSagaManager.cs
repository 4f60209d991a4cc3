using System;
using System.Collections.Generic;
using DaldeVel.Manager.FSM;
using DaldeVel.Util.FSM;
using UnityEngine;

namespace DaldeVel.Manager {
    /// <summary>
    /// Lives (saved through DaldeVelLoadSaveManager, numbers from the "saga" constants), the
    /// current social user and the social state machine, which starts offline. Its own
    /// DontDestroyOnLoad object drives the machine and the queued callbacks every frame.
    /// </summary>
    public class DaldeVelSagaManager {
        private static DaldeVelSagaManager singleton;

        private const string LifeKey = "life.count";
        private const string LifeTimeKey = "life.lastTime";

        private DaldeVelSagaManagerBehaviour behaviour;
        private MobUIFSM<DaldeVelSagaManager> socialFSM;
        private DaldeVelAvatar currentUser;
        private List<Action> callbacks;

        public DaldeVelSagaManager() {
            currentUser = new DaldeVelAvatar();
            callbacks = new List<Action>();
            socialFSM = new MobUIFSM<DaldeVelSagaManager>(this);
            socialFSM.ChangeState(new DaldeVelSagaOfflineState());
        }

        #region Properties
        /// <summary>
        /// Also creates the frame object, and creates it again if it was destroyed.
        /// </summary>
        public static DaldeVelSagaManager Singleton {
            get {
                if (singleton == null) {
                    singleton = new DaldeVelSagaManager();
                }
                if (singleton.behaviour == null) {
                    singleton.behaviour = new GameObject("SagaManager").AddComponent<DaldeVelSagaManagerBehaviour>();
                }
                return singleton;
            }
        }

        public DaldeVelAvatar CurrentUser {
            get { return currentUser; }
            set { currentUser = value; }
        }

        /// <summary>
        /// Run and cleared on the next frame.
        /// </summary>
        public List<Action> Callbacks {
            get { return callbacks; }
        }

        public DaldeVelSagaBaseState CurrentState {
            get { return socialFSM.CurrentState as DaldeVelSagaBaseState; }
        }

        private TimeSpan RechargePeriod {
            get { return TimeSpan.FromMinutes(DaldeVelConstantsManager.Singleton.GetElement<double>("saga", "lives.rechargeMinutes")); }
        }
        #endregion Properties

        #region Methods
        public void Update() {
            socialFSM.Update();

            // Callbacks added while these run wait for the next frame.
            Action[] pending = callbacks.ToArray();
            callbacks.Clear();
            foreach (Action callback in pending) {
                callback();
            }
        }

        public int GetMaxLifeRecharge() {
            return DaldeVelConstantsManager.Singleton.GetElement<int>("saga", "lives.max");
        }

        /// <summary>
        /// Adds one life per recharge period since the last loss, up to GetMaxLifeRecharge, and
        /// saves; the time left over counts toward the next life. A new player starts full.
        /// </summary>
        public int UpdateLife() {
            DaldeVelLoadSaveManager save = DaldeVelLoadSaveManager.Singleton;
            int max = GetMaxLifeRecharge();
            if (!save.Contains(LifeKey)) {
                save.SetElement(LifeKey, max);
            }

            int lifes = save.GetElement<int>(LifeKey);
            if (lifes < max) {
                DateTime lastTime = new DateTime(save.GetElement<long>(LifeTimeKey));
                long recharged = (DateTime.Now - lastTime).Ticks / RechargePeriod.Ticks;
                if (recharged > 0) {
                    lifes = (int)Math.Min(max, lifes + recharged);
                    save.SetElement(LifeKey, lifes);
                    save.SetElement(LifeTimeKey, lastTime.AddTicks(recharged * RechargePeriod.Ticks).Ticks);
                }
            }
            return lifes;
        }

        public void AddLife(int n) {
            DaldeVelLoadSaveManager.Singleton.SetElement(LifeKey, UpdateLife() + n);
        }

        /// <summary>
        /// The recharge time starts again from this loss.
        /// </summary>
        public void LostLife() {
            DaldeVelLoadSaveManager.Singleton.SetElement(LifeKey, Math.Max(0, UpdateLife() - 1));
            DaldeVelLoadSaveManager.Singleton.SetElement(LifeTimeKey, DateTime.Now.Ticks);
        }

        public TimeSpan GetTimeLeftNextLife() {
            if (UpdateLife() >= GetMaxLifeRecharge()) {
                return TimeSpan.Zero;
            }
            return new DateTime(DaldeVelLoadSaveManager.Singleton.GetElement<long>(LifeTimeKey)) + RechargePeriod - DateTime.Now;
        }
        #endregion Methods
    }

    /// <summary>
    /// Frame driver of DaldeVelSagaManager; it also drives the store's periodic refresh.
    /// </summary>
    public class DaldeVelSagaManagerBehaviour : MonoBehaviour {
        void Awake() {
            DontDestroyOnLoad(gameObject);
        }

        void Update() {
            DaldeVelSagaManager.Singleton.Update();
            DaldeVelStoreManager.Singleton.Update();
        }

        void OnApplicationFocus(bool focus) {
            if (focus) {
                DaldeVelSagaManager.Singleton.CurrentState.Focus();
            }
        }
    }
}
