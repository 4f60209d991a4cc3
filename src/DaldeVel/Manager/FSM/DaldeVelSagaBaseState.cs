/*
 * Base for the saga manager's states. It tracks connectivity by sending a web request from a
 * coroutine every 10th frame and storing whether it ended without error. It reports login from the
 * current Facebook session, and LoginWithFacebook hands control to a login state that carries the
 * callbacks.
 */
using System;
using System.Collections.Generic;
using DaldeVel.Util.FSM;
using UnityEngine;
using System.Collections;

namespace DaldeVel.Manager.FSM {
    public class DaldeVelSagaBaseState : MobUIFSMState<DaldeVelSagaManager> {
        private bool isOnline;
        private WWW checkConnection;

        virtual public bool IsOnline {
            get { return isOnline; }
        }

        virtual public bool IsLogged {
            get { return BHFacebook.Singleton.isSessionValid(); }
        }

        public override void Update() {
            base.Update();

            // A coroutine needs a running behaviour to host it, so the check is skipped until
            // BHAPIBehaviour exists.
            if (Time.frameCount % 10 == 0 && BHAAPI.Singleton.BHAPIBehaviour != null) {
                BHAAPI.Singleton.BHAPIBehaviour.StartCoroutine(HasInternetConnection());
            }
        }

        virtual public void LoginWithFacebook(System.Action success, System.Action<string> fail) {
            StateMachine.ChangeState(new DaldeVelSagaLoginState(success, fail));
        }

        virtual public void GetUserData(System.Action success, System.Action<string> fail) {
            
        }

        virtual public void Focus() {
            
        }

        protected IEnumerator HasInternetConnection() {
            // Only one request runs at a time. While one is pending, later calls end at once
            // without changing isOnline.
            if (checkConnection == null) {
                checkConnection = new WWW("http://www.google.com");
                yield return checkConnection;
                isOnline = string.IsNullOrEmpty(checkConnection.error);
                checkConnection = null;
            }
        }
    }
}
