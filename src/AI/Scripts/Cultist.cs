/*
 * MonoBehaviour that owns a cultist's AI. In Awake it builds the controller over the NavMeshAgent
 * and packs the animator, itself and the controller into one context that every state shares. It
 * then starts the state machine in Idle, and Update ticks it each frame. It exposes the serialized
 * patrol, sight and detection settings, plus the player's crouch and hide status, for states and
 * the controller to read. An animation event routed here starts the attack sequence; its
 * completion callback ends the attack and sends the cultist back to patrol from the first point.
 */
using UnityEngine;
using UnityEngine.AI;

namespace AI.Scripts
{
    public class Cultist : MonoBehaviour
    {
        [SerializeField]
        private Transform[] patrolPoints;
        [SerializeField]
        private PlayerInputReader playerInput;
        [SerializeField]
        private FieldOfView fov;
        [SerializeField]
        private AttackSequence attackSequence;
        [SerializeField]
        private Animator animator;
        
        [SerializeField]
        private int currentIndex;
        private NavMeshAgent _agent;
        
        public bool IsChasing;
        public bool IsAttacking;
        public bool SawPlayerHide;
        public AttackType CurrentAttackType;
        
        [SerializeField]
        private float attackDistance = 2f;

        private float _detectProgress;
        [SerializeField] 
        private float maxDetect;

        public FieldOfView FOV => fov;
        public float AttackDistance => attackDistance;
        public int CurrentIndex { get => currentIndex; set => currentIndex = value; }
        public CultistController Controller { get; private set; }
        public StateController States { get; private set; }

        /// <summary>
        /// Null while the field of view has not found an object tagged Player.
        /// </summary>
        public Transform Player => fov.playerRef != null ? fov.playerRef.transform : null;
        public Transform[] PatrolPoints => patrolPoints;
        public float DetectProgress
        {
            get => _detectProgress;
            set => _detectProgress = value;
        }
        public float MaxDetect => maxDetect;

        /// <summary>
        /// With no input reader assigned, the player counts as neither crouching nor hiding.
        /// </summary>
        public bool IsPlayerCrouching => playerInput != null && playerInput.IsCrouching;
        public bool IsPlayerHiding => playerInput != null && playerInput.IsHidden;

        private void Awake()
        {
            _agent = GetComponent<NavMeshAgent>();
            Controller = new CultistController(this, _agent);

            var ctx = new CultistStateContext
            {
                CultistAnimator = animator,
                Cultist = this,
                Controller = Controller,
            };

            States = new StateController(ctx);
            States.InitStartState();
        }

        private void Update()
        {
            States.Tick();
        }

        public void OnAttackAnimEvent()
        {
            if (attackSequence == null) return;

            var cultistRef = this;
            attackSequence.PlayAttack(
                CurrentAttackType,
                Player,
                transform,
                () =>
                {
                    // Uses Unity's overloaded null check, so if the cultist was destroyed before
                    // the sequence finished, the callback does nothing.
                    if (cultistRef == null) return;

                    IsAttacking = false;
                    Controller.ResetToFirstPatrolPoint();
                    States.ChangeState(CultistStateEnum.Patrol);
                }
            );
        }
    }
}
