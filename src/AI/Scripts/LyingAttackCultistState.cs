/*
 * Lying attack. After the base class disables the player's colliders, it records the attack type,
 * stops movement, faces the player and fires the LyingAttack trigger. The tick is empty because
 * Cultist's attack callback ends this state.
 */
namespace AI.Scripts
{
    public class LyingAttackCultistState : AttackCultistState
    {
        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            
            context.Cultist.IsAttacking = true;
            context.Cultist.CurrentAttackType = AttackType.LyingAttack;
            context.Controller.StopMovement();

            LookAtPlayer(context);
            
            context.CultistAnimator.SetTrigger("LyingAttack");
        }

        public override void OnStateTick() { }
    }
}
