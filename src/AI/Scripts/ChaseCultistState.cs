/*
 * Chase state. Each frame it advances the chase and detection on the controller, and drops back to
 * Patrol once the cultist stops chasing. When the controller allows an attack, it hands off to the
 * lying or standing attack state by the controller's chosen attack type. Entering plays the
 * detection sound and resumes movement; leaving clears the isChasing animator flag.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class ChaseCultistState : CultistState
    {
        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            context.CultistAnimator.SetBool("isChasing", true);
            
            AudioManagerDN.Instance.PlaySFX("detected_sound", null, 0f);
            
            Context.Controller.ResumeMovement();
        }

        public override void OnStateTick()
        {
            Context.Controller.ChaseTick();
            Context.Controller.DetectTick();

            // IsChasing is read after this frame's DetectTick has run. The return keeps an ended
            // chase from also starting an attack.
            if (!Context.Cultist.IsChasing)
            {
                Context.Cultist.States.ChangeState(CultistStateEnum.Patrol);
                return;
            }

            if (!Context.Controller.CanAttack()) return;
            
            var attackType = Context.Controller.GetAttackType();
            
            // Any attack type other than LyingAttack maps to the standing attack.
            Context.Cultist.States.ChangeState(
                attackType == AttackType.LyingAttack 
                    ? CultistStateEnum.LyingAttack 
                    : CultistStateEnum.StandingAttack
            );
        }

        public override void OnStateExit()
        {
            Context.CultistAnimator.SetBool("isChasing", false);
        }
    }
}
