/*
 * Senses the player on a timer. Start looks up the Player-tagged object and starts a coroutine
 * that recomputes two flags every 0.2 seconds. canSeePlayer is set when a Player-tagged collider
 * on the target layers is within radius and inside the view cone, with no obstruction in between.
 * canDetectBehind is set when the player is within backDetectRadius but more than 50 degrees from
 * forward. Between checks both flags keep their last values.
 */
using System.Collections;
using UnityEngine;

namespace AI.Scripts
{
    public class FieldOfView : MonoBehaviour
    {
        public float radius;
        public float angle;
        public float backDetectRadius;
        public GameObject playerRef;
        public LayerMask targetMask;
        public LayerMask obstructionMask;
        
        public bool canSeePlayer;
        public bool canDetectBehind;

        private void Start()
        {
            playerRef = GameObject.FindGameObjectWithTag("Player");
            StartCoroutine(FOVRoutine());
        }

        private IEnumerator FOVRoutine()
        {
            var wait = new WaitForSeconds(0.2f);
            
            while (true)
            {
                yield return wait;
                FieldOfViewCheck();
                BackDetectionCheck();
            }
        }

        private void FieldOfViewCheck()
        {
            canSeePlayer = false;
            var rangeChecks = Physics.OverlapSphere(transform.position, radius, targetMask);

            foreach (var check in rangeChecks)
            {
                if (!check.CompareTag("Player")) continue;
                
                var target = check.transform;
                Vector3 directionToTarget = (target.position - transform.position).normalized;
                
                // angle is the full cone width, so half of it is compared: with angle 90, a target
                // 44 degrees off forward passes and one at 45 is skipped.
                if (Vector3.Angle(transform.forward, directionToTarget) >= angle / 2)
                    continue;
                

                float distanceToTarget = Vector3.Distance(transform.position, target.position);
                
                // The ray stops at the target's distance, so only obstructions between the cultist
                // and the player block sight.
                if (!Physics.Raycast(transform.position, directionToTarget, distanceToTarget, obstructionMask))
                {
                    canSeePlayer = true;
                    return;
                }
            }
        }

        private void BackDetectionCheck()
        {
            canDetectBehind = false;
            if (playerRef == null) return;
            
            Vector3 directionToPlayer = (playerRef.transform.position - transform.position).normalized;
            
            if (Vector3.Angle(transform.forward, directionToPlayer) <= 50f) return;
            
            float distToPlayer = Vector3.Distance(transform.position, playerRef.transform.position);

            if (distToPlayer <= backDetectRadius)
            {
                canDetectBehind = true;
            }
        }
    }
}
