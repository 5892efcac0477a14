/*
 * Idle state. It stands with the patrol and chase animator flags off and runs detection each
 * frame. It switches to Chase as soon as the cultist is chasing, otherwise to Patrol after five
 * seconds counted from entry, since the timer is reset there.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class IdleCultistState : CultistState
    {
        private float _timer;

        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);

            _timer = 0f;
            context.CultistAnimator.SetBool("isPatrolling", false);
            context.CultistAnimator.SetBool("isChasing", false);
        }

        public override void OnStateTick()
        {
            _timer += Time.deltaTime;

            Context.Controller.DetectTick();

            if (Context.Cultist.IsChasing)
                Context.Cultist.States.ChangeState(CultistStateEnum.Chase);
            else if (_timer >= 5)
                Context.Cultist.States.ChangeState(CultistStateEnum.Patrol);
        }
    }
}
