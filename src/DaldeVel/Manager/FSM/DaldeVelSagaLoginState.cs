/*
 * Signs the user in and passes the callbacks on to the data loading state, so the caller hears the
 * result only after the user data has loaded. A valid session skips the login call. A failed login
 * hides the loading popup and moves to the offline state.
 */
using System;
using System.Collections.Generic;
using DaldeVel.Util.FSM;
using UnityEngine;
using System.Collections;

namespace DaldeVel.Manager.FSM {
    public class DaldeVelSagaLoginState : DaldeVelSagaBaseState {
        Action success;
        Action<string> fail;

        public DaldeVelSagaLoginState(Action success, Action<string> fail) {
            this.success = success;
            this.fail = fail;
        }

        public override void Begin() {
            DaldeVelPopupManager.Singleton.Loading = true;
            DaldeVelPopupManager.Singleton.LoadingInstance.SetText("logging.message".Localize());
            Debug.Log("DaldeVelSagaLoginState 1");
            if (BHFacebook.Singleton.isSessionValid()) {
                Debug.Log("DaldeVelSagaLoginState 2");
                StateMachine.ChangeState(new DaldeVelSagaLoadingFacebookUserDataState(success, fail));
            } else {
                Debug.Log("DaldeVelSagaLoginState 3");
                DaldeVelSagaSocialFacade.Login(() => {
                    Debug.Log("DaldeVelSagaLoginState 4");
                    StateMachine.ChangeState(new DaldeVelSagaLoadingFacebookUserDataState(success, fail));
                }, (string message) => {
                    DaldeVelPopupManager.Singleton.Loading = false;
                    StateMachine.ChangeState(new DaldeVelSagaOfflineState());
                    // The raw "Unknown Error" text is swapped for localized text only if that
                    // localization key exists.
                    if (message.Equals("Unknown Error") && DaldeVelLocalizationManager.Singleton.Contains("facebook.unknowerror")) {
                        message = "facebook.unknowerror".Localize();
                    }
                    if (fail != null) {
                        fail(message);
                    }
                });
            }
        }

        /// <summary>
        /// Needs BHAPIBehaviour to host the coroutine.
        /// </summary>
        public override void Focus() {
            Debug.Log("DaldeVelSagaLoginState X 1");
            BHAAPI.Singleton.BHAPIBehaviour.StartCoroutine(CheckLogin());
        }

        /// <summary>
        /// Yields each frame for about one second of wall-clock time, then compares this state with
        /// the current state.
        /// </summary>
        public IEnumerator CheckLogin() {
            DaldeVelSagaLoginState currentState = this;
            DateTime startTime = DateTime.Now;
            while((DateTime.Now - startTime).TotalSeconds < 1) {
                yield return null;
            }

            if (currentState == StateMachine.CurrentState) {
            }

        }
    }
}
