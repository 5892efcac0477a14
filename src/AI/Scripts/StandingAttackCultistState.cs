/*
 * Standing attack: the same steps as the lying attack, with the StandingAttack type and trigger.
 * The empty tick keeps the cultist here until Cultist's attack callback switches to Patrol.
 */
namespace AI.Scripts
{
    public class StandingAttackCultistState : AttackCultistState
    {
        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            
            context.Cultist.IsAttacking = true;
            context.Cultist.CurrentAttackType = AttackType.StandingAttack;
            context.Controller.StopMovement();

            LookAtPlayer(context);
            
            context.CultistAnimator.SetTrigger("StandingAttack");
        }

        public override void OnStateTick() {}
    }
}
