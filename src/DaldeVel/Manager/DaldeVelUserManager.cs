/*
 * Holds the current user's ID and type in a lazily created singleton. A new instance starts as a
 * Guest with a null ID, and only the Type and CurrentUserID setters change those values, since
 * SetUserID and Update have empty bodies.
 */
using UnityEngine;

namespace DaldeVel.Manager {
	public class DaldeVelUserManager {

		private static DaldeVelUserManager singleton;

		private string currentUserID;
		private DaldeVelUserType type;

        string facebookID;

		public DaldeVelUserManager() {
			currentUserID = null;
			type = DaldeVelUserType.Guest;

            facebookID = null;
		}

        #region Properties
        public static DaldeVelUserManager Singleton {
			get {
				if(singleton == null) {
					singleton = new DaldeVelUserManager();
				}
				return singleton;
			}
		}

		public DaldeVelUserType Type {
			get{ return type; }
			set{ type = value; }
		}
    
        public string CurrentUserID {
            get { return currentUserID; }
            set { currentUserID = value; }
        }
        #endregion Properties

        #region Methods

        public void SetUserID() {
            
        }

        public void Update() {

        }
        #endregion Methods
    }
}
