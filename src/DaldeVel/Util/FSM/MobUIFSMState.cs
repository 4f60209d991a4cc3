namespace DaldeVel.Util.FSM {
    /// <summary>
    /// A state of MobUIFSM; the machine sets Entity and StateMachine before Begin.
    /// </summary>
    public class MobUIFSMState<T> {
        public T Entity { get; set; }
        public MobUIFSM<T> StateMachine { get; set; }

        public virtual void Begin() {
        }

        public virtual void Update() {
        }

        public virtual void End() {
        }
    }
}
