/*
 * While logged in, every 10th frame, this state fetches the player avatar if the current user is
 * not flagged online. The flag blocks overlapping requests and is cleared on failure too, so a
 * failed fetch is retried.
 */
using UnityEngine;
using DaldeVel.Util.FSM;

namespace DaldeVel.Manager.FSM {
    public class DaldeVelSagaFacebookState : DaldeVelSagaBaseState {
        private bool isGettingUserData;

        public override void Update() {
            base.Update();

            if (Time.frameCount % 10 == 0) {
                GetUserAvatar();
            }
        }

        void GetUserAvatar() {
            if (!Entity.CurrentUser.IsOnline && !isGettingUserData) {
                isGettingUserData = true;
                DaldeVelSagaSocialFacade.GetPlayerAvatar((DaldeVelAvatar playerAvatar) => {
                    Entity.CurrentUser = playerAvatar;
                    isGettingUserData = false;
                }, (string message) => {
                    isGettingUserData = false;
                });
            }
        }
    }
}
