/*
 * Drives one cultist's NavMeshAgent and its detection state, which lives on the Cultist object.
 * The cultist patrols PatrolPoints at speed 2, raises or drains DetectProgress from field-of-view
 * results, and chases at speed 4.5 once detection is full. The tick methods use Time.deltaTime, so
 * each call advances state by one frame. CanAttack and GetAttackType both depend on SawPlayerHide.
 * MoveToPoint sends the agent to any point and IsAtForcedPoint reports arrival;
 * ResetToFirstPatrolPoint clears detection and warps the agent to the start of the route.
 */
using UnityEngine;
using UnityEngine.AI;
using AI.Scripts;

public class CultistController
{
    private readonly Cultist cultist;
    private readonly NavMeshAgent agent;

    private float repathTimer;
    private Vector3? forcedPoint;

    public CultistController(Cultist cultist, NavMeshAgent agent)
    {
        this.cultist = cultist;
        this.agent = agent;
    }

    /// <summary>
    /// Returns true when the agent reaches the last route point; this shows as CurrentIndex having
    /// wrapped to 0, and no new destination is set. With 3 points: StartPatrol targets 0 (index 1),
    /// arrival targets 1 (index 2), then 2 (index wraps to 0), and the next arrival returns true.
    /// </summary>
    public bool PatrolTick()
    {
        Transform[] points = cultist.PatrolPoints;
        if (points == null || points.Length == 0)
        {
            return false;
        }
        if (agent.isStopped)
        {
            return false;
        }                        
        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            if (cultist.CurrentIndex == 0)
            {
                return true;
            }
            GoNextPoint();
        }

        return false;
    }

    public void StartPatrol()
    {
        agent.isStopped = false;
        agent.speed = 2f;
        GoNextPoint();
    }

    public void GoNextPoint()
    {
        Transform[] points = cultist.PatrolPoints;

        // Requires PatrolPoints to be non-null and non-empty and CurrentIndex to be in range;
        // StartPatrol calls this without checking.
        agent.SetDestination(points[cultist.CurrentIndex].position);

        cultist.CurrentIndex++;

        if (cultist.CurrentIndex >= points.Length)
        {
            cultist.CurrentIndex = 0;
        }
    }

    public void DetectTick()
    {
        if (cultist.Player == null)
        {
            return;
        }
        // Within this class only ResetToFirstPatrolPoint clears this flag. While it is set,
        // detection holds instead of draining, the chase never drops, attack range doubles and the
        // attack becomes LyingAttack.
        if (cultist.IsChasing && cultist.IsPlayerHiding && cultist.FOV.canSeePlayer)
        {
            cultist.SawPlayerHide = true;
        }
        float rate = 0f;

        // Full sight fills at 5 per second and rear detection at 1 per second unless crouching.
        // With MaxDetect 2 that takes 0.4 s or 2 s; hiding blocks both.
        if (cultist.FOV.canSeePlayer && !cultist.IsPlayerHiding)
        {
            rate = 5f;
        }
        else if (cultist.FOV.canDetectBehind && !cultist.IsPlayerHiding)
        {
            rate = (cultist.IsPlayerCrouching) ? 0f : 1f;
        }

        if (rate > 0f)
        {
            cultist.DetectProgress += Time.deltaTime * rate;
        }
        else if (!cultist.SawPlayerHide)
        {
            // Hiding without being seen wipes detection at once; otherwise it drains at 1 per
            // second.
            if (cultist.IsPlayerHiding)
            {
                cultist.DetectProgress = 0f;
            }
            else
            {
                cultist.DetectProgress -= Time.deltaTime;
            }
        }

        cultist.DetectProgress = Mathf.Clamp(cultist.DetectProgress, 0, cultist.MaxDetect);

        if (cultist.DetectProgress >= cultist.MaxDetect)
        {
            cultist.IsChasing = true;
        }

        if (cultist.DetectProgress <= 0 && !cultist.SawPlayerHide)
        {
            cultist.IsChasing = false;
        }
    }

    public void ChaseTick()
    {
        if (cultist.IsAttacking)
        {
            return;
        }
        if (agent.isStopped)
        {
            return;
        }
        agent.speed = 4.5f;

        Transform player = cultist.Player;
        if (player == null)
        {
            return;
        }

        // The destination is refreshed at most every 0.2 s rather than every frame, so the agent
        // follows a moving player without requesting a path each tick.
        repathTimer += Time.deltaTime;

        if (repathTimer >= 0.2f)
        {
            repathTimer = 0f;
            agent.SetDestination(player.position);
        }
    }

    public void StopMovement()
    {
        agent.isStopped = true;
        agent.ResetPath();
    }

    public void ResumeMovement()
    {
        agent.isStopped = false;
    }

    public void ResetToFirstPatrolPoint()
    {
        cultist.IsChasing = false;
        cultist.DetectProgress = 0;
        cultist.SawPlayerHide = false;

        agent.isStopped = true;
        agent.ResetPath();

        cultist.CurrentIndex = 0;

        Transform[] points = cultist.PatrolPoints;
        if (points == null || points.Length == 0)
        {
            return;
        }

        agent.Warp(points[0].position);
        agent.velocity = Vector3.zero;
        agent.isStopped = false;
    }

    public void MoveToPoint(Vector3 point)
    {
        cultist.IsChasing = false;
        cultist.IsAttacking = false;
        forcedPoint = point;
        // StopMovement drops the old path before the new destination is set, and ResumeMovement
        // clears isStopped so the agent moves again.
        StopMovement();
        agent.SetDestination(point);
        ResumeMovement();
    }

    public bool IsAtForcedPoint()
    {
        if (!forcedPoint.HasValue)
        {
            return false;
        }
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }

    public bool CanAttack()
    {
        Transform player = cultist.Player;
        if (player == null)
        {
            return false;
        }
        // Example: with AttackDistance 1.5 the reach is 3 once the cultist has seen the player
        // hide.
        float attackDist = cultist.SawPlayerHide ? cultist.AttackDistance * 2f : cultist.AttackDistance;
        float dist = Vector3.Distance(agent.transform.position, player.position);
        return dist <= attackDist;
    }

    public AttackType GetAttackType()
    {
        if (cultist.SawPlayerHide)
        {
            return AttackType.LyingAttack;
        }
        return AttackType.StandingAttack;
    }

    public bool HasReachedPoint()
    {
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }
}
