/// <summary>
/// Two attack kinds: StandingAttack is zero and LyingAttack is one.
/// </summary>
public enum AttackType
{
    StandingAttack,
    LyingAttack
}
