/*
 * Investigate state for one point. On entry it plays the patrol animation and sends the controller
 * to the point. Each frame it runs detection, breaks off into Chase if the cultist starts chasing,
 * and falls to Idle once the point is reached.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class InvestigateCultistState : CultistState
    {
        /// <summary>
        /// Fixed at construction; StateController.Investigate creates a fresh state for each point.
        /// </summary>
        private readonly Vector3 _point;

        public InvestigateCultistState(Vector3 point)
        {
            _point = point;
        }

        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            context.CultistAnimator.SetBool("isPatrolling", true);
            context.CultistAnimator.SetBool("isChasing", false);
            context.Controller.MoveToPoint(_point);
        }

        public override void OnStateTick()
        {
            Context.Controller.DetectTick();

            if (Context.Cultist.IsChasing)
            {
                Context.Cultist.States.ChangeState(CultistStateEnum.Chase);
                return;
            }

            if (Context.Controller.HasReachedPoint())
                Context.Cultist.States.ChangeState(CultistStateEnum.Idle);
        }

        public override void OnStateExit()
        {
            Context.CultistAnimator.SetBool("isPatrolling", false);
        }
    }
}
