/*
 * Bundle of references each state receives from StateController on entry.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class CultistStateContext
    {
        public Animator CultistAnimator;
        public Cultist Cultist;
        public CultistController Controller;
    }
}
