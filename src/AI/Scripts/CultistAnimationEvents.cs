/*
 * Forwards the attack animation event on this object to the assigned Cultist.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class CultistAnimationEvents : MonoBehaviour
    {
        [SerializeField]
        private Cultist cultist;

        public void OnAttackAnimEvent()
        {
            cultist.OnAttackAnimEvent();
        }
    }
}
