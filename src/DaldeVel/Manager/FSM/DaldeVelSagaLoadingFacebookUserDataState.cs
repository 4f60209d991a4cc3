/*
 * Loads the player's data after login with the loading popup shown. An already-online user
 * succeeds at once. Otherwise GetPlayerData tries up to three times and then moves to the Facebook
 * state or the offline state.
 */
using UnityEngine;

using DaldeVel.Util.FSM;
using System;

namespace DaldeVel.Manager.FSM {
    public class DaldeVelSagaLoadingFacebookUserDataState : DaldeVelSagaBaseState {
        Action success;
        Action<string> fail;

        public DaldeVelSagaLoadingFacebookUserDataState(Action success, Action<string> fail) {
            this.success = success;
            this.fail = fail;
        }

        public override bool IsOnline {
            // In this state, online status comes from the social session rather than the web
            // connection check.
            get { return DaldeVelSagaSocialFacade.CheckSessionValid(); }
        }

        public override bool IsLogged {
            get { return BHFacebook.Singleton.isSessionValid(); }
        }

        public override void Begin() {
            DaldeVelPopupManager.Singleton.Loading = true;
            DaldeVelPopupManager.Singleton.LoadingInstance.SetText("gettinguserdata".Localize());
            if (Entity.CurrentUser.IsOnline) {
                if (success != null) {
                    success();
                }
                // success is called before the state change, and End then hides the loading popup.
                StateMachine.ChangeState(new DaldeVelSagaFacebookState());
            } else {
                GetPlayerData();
            }
        }

        public override void End() {
            // Every change away from this state hides the loading popup, on success or failure.
            base.End();
            DaldeVelPopupManager.Singleton.Loading = false;
        }

        void GetPlayerData(int count = 0) {
            DaldeVelSagaSocialFacade.GetPlayerAvatar((DaldeVelAvatar playerAvatar) => {
                Entity.CurrentUser = playerAvatar;

                if (success != null) {
                    success();
                }
                StateMachine.ChangeState(new DaldeVelSagaFacebookState());
                
            }, (string message) => {
                // Attempts use count 0, 1 and 2, so the third failure switches to the offline
                // state and reports the last message.
                if (count < 2) {
                    GetPlayerData(count + 1);
                } else {
                    StateMachine.ChangeState(new DaldeVelSagaOfflineState());
                    if (fail != null) {
                        fail(message);
                    }
                }
            });
        }
    }
}
