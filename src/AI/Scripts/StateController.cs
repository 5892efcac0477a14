/*
 * Runs one cultist state at a time over a single shared context. Every switch goes through
 * SetState, which exits the old state before entering the new one, and Tick forwards to whichever
 * state is current. A new state object is created on each change, so per-state fields such as
 * timers start over.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class StateController
    {
        private CultistState _currentState;
        private readonly CultistStateContext _ctx;

        public StateController(CultistStateContext ctx)
        {
            _ctx = ctx;
        }

        public void InitStartState()
        {
            SetState(new IdleCultistState());
        }

        public void Tick()
        {
            _currentState?.OnStateTick();
        }

        public void ChangeState(CultistStateEnum state)
        {
            CultistState newState = state switch
            {
                CultistStateEnum.Idle => new IdleCultistState(),
                CultistStateEnum.Patrol => new PatrolCultistState(),
                CultistStateEnum.Chase => new ChaseCultistState(),
                CultistStateEnum.StandingAttack => new StandingAttackCultistState(),
                CultistStateEnum.LyingAttack => new LyingAttackCultistState(),
                _ => null
            };

            // An unmapped enum value leaves the current state running untouched.
            if (newState != null)
                SetState(newState);
        }

        public void Investigate(Vector3 point)
        {
            SetState(new InvestigateCultistState(point));
        }

        /// <summary>
        /// After ExitState, Tick does nothing until a new state is set.
        /// </summary>
        public void ExitState()
        {
            _currentState?.OnStateExit();
            _currentState = null;
        }

        private void SetState(CultistState state)
        {
            _currentState?.OnStateExit();
            _currentState = state;
            _currentState.OnStateEnter(_ctx);
        }
    }
}
