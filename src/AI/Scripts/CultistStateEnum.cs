/*
 * Enumerates six named states; values count up from zero in declaration order.
 */
namespace AI.Scripts
{
    public enum CultistStateEnum
    {
        Idle,
        Patrol,
        Chase,
        StandingAttack,
        LyingAttack,
        Investigate
    }
}
