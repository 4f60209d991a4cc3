namespace DaldeVel.Util.FSM {
    /// <summary>
    /// Runs one state at a time for its entity. ChangeState ends the old state, then begins the
    /// new one, which may itself change state inside Begin.
    /// </summary>
    public class MobUIFSM<T> {
        private T entity;

        public MobUIFSM(T entity) {
            this.entity = entity;
        }

        public MobUIFSMState<T> CurrentState { get; private set; }

        public void ChangeState(MobUIFSMState<T> state) {
            if (CurrentState != null) {
                CurrentState.End();
            }
            CurrentState = state;
            state.Entity = entity;
            state.StateMachine = this;
            state.Begin();
        }

        public void Update() {
            if (CurrentState != null) {
                CurrentState.Update();
            }
        }
    }
}
