/*
 * Patrol state. On entry it sets the patrol animation and starts the controller's patrol. Each
 * frame it advances the patrol, then runs detection, switching to Chase when the cultist is
 * chasing or to Idle once PatrolTick reports the destination reached. Leaving stops movement.
 */
namespace AI.Scripts
{
    public class PatrolCultistState : CultistState
    {
        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            context.CultistAnimator.SetBool("isPatrolling", true);
            context.CultistAnimator.SetBool("isChasing", false);
            context.Controller.StartPatrol();
        }

        public override void OnStateTick()
        {
            var reachedDestination = Context.Controller.PatrolTick();
            Context.Controller.DetectTick();

            if (Context.Cultist.IsChasing)
                Context.Cultist.States.ChangeState(CultistStateEnum.Chase);
            else if (reachedDestination)
                Context.Cultist.States.ChangeState(CultistStateEnum.Idle);
        }

        public override void OnStateExit()
        {
	        Context.Controller.StopMovement();
        }
    }
}
