/*
 * Base for the attack states. On entry it pulls the player out of hiding and turns off the
 * player's collider and CharacterController. On exit it turns both back on. Subclasses call
 * LookAtPlayer to face the player on the horizontal plane.
 */
using UnityEngine;

namespace AI.Scripts
{
    public abstract class AttackCultistState : CultistState
    {
        private PlayerMover _playerMover;
        private CharacterController _playerCC;

        public override void OnStateEnter(CultistStateContext context)
        {
            base.OnStateEnter(context);
            _playerMover = context.Cultist.Player?.GetComponent<PlayerMover>();
            _playerCC = context.Cultist.Player?.GetComponent<CharacterController>();
            _playerMover?.ForceUnhide();
            _playerMover?.SetColliderEnabled(false);
            if (_playerCC != null) _playerCC.enabled = false;
        }

        public override void OnStateExit()
        {
            _playerMover?.SetColliderEnabled(true);
            if (_playerCC != null) _playerCC.enabled = true;
        }

        protected static void LookAtPlayer(CultistStateContext context)
        {
            var player = context.Cultist.Player;
            if (player == null) return;
            var dir = player.position - context.Cultist.transform.position;
            dir.y = 0;
            // Zeroing y keeps the turn flat. The length check skips LookRotation when the player
            // stands at or directly above the cultist, where the direction is near zero.
            if (dir.sqrMagnitude > 0.001f)
                context.Cultist.transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
