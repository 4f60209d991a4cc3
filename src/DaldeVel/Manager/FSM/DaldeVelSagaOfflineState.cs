/*
 * Marks the saga machine as offline and only inherits the base state's connection polling and
 * login entry.
 */
using DaldeVel.Util.FSM;
using UnityEngine;

namespace DaldeVel.Manager.FSM {
    public class DaldeVelSagaOfflineState : DaldeVelSagaBaseState {

    }
}
