/*
 * Interactable painting that falls when used. Interact swaps its rendering layer mask, lets the
 * Rigidbody fall, and sends the nearest cultist that is neither attacking nor chasing to
 * investigate its position. A coroutine waits for the fall to start and settle, then plays a drop
 * sound. The fallen flag and pose are saved. Loading either restores the saved pose and repeats
 * the fall, or resets to the pose recorded in Awake.
 */
using UnityEngine;

namespace AI.Scripts
{
    public class Painting : SaveableObject, IInteractable
    {
        private Rigidbody _rb;
        private bool _fell;
        private Vector3 _originalPosition;
        private Quaternion _originalRotation;

        [SerializeField] private MeshRenderer _meshRenderer;
        [SerializeField] private RenderingLayerMask defaultMask;
        [SerializeField] private RenderingLayerMask interactedMask;

        protected override void Awake()
        {
            base.Awake();
            _rb = GetComponent<Rigidbody>();
            // Kept kinematic until it falls, so physics does not move it before then.
            if (_rb != null)
                _rb.isKinematic = true;

            _originalPosition = transform.position;
            _originalRotation = transform.rotation;
        }

        public string GetInteractText() => "Нажмите E, чтобы взаимодействовать";

        public void Interact(PlayerInventory inventory)
        {
            // A painting falls only once until ResetToOriginal clears _fell.
            if (_fell) return;
            _meshRenderer.renderingLayerMask = interactedMask;
            Fall();
            AlertNearestCultist();
        }

        private void Fall()
        {
            _fell = true;

            if (_rb != null)
            {
                _rb.isKinematic = false;
            }

            StartCoroutine(CheckFall());
        }

        private System.Collections.IEnumerator CheckFall()
        {
            // Ждём, пока rb начнёт падать и остановится
            while(_rb.linearVelocity.y >= -0.1f) yield return null;
            
            while(Mathf.Abs(_rb.linearVelocity.y) > 0.1f) yield return null;

            if (AudioManagerDN.Instance != null)
                AudioManagerDN.Instance.PlaySFX("droped_item_sound", transform, 1f);
        }

        public void ResetToOriginal()
        {
            _fell = false;

            _meshRenderer.renderingLayerMask = defaultMask;
            if (_rb != null)
            {
                // Velocities are cleared before going kinematic, so no leftover motion carries
                // into the next fall.
                _rb.linearVelocity = Vector3.zero;
                _rb.angularVelocity = Vector3.zero;
                _rb.isKinematic = true;
            }

            transform.position = _originalPosition;
            transform.rotation = _originalRotation;
        }

        private void AlertNearestCultist()
        {
            // Cultists at any distance qualify. The strict less-than keeps the first one found on
            // a tie, and if none is eligible, no one is alerted.
            Cultist[] cultists = FindObjectsByType<Cultist>(FindObjectsSortMode.None);
            Cultist nearest = null;
            float minDist = float.MaxValue;

            foreach (var cultist in cultists)
            {
                if (cultist.IsAttacking || cultist.IsChasing) continue;

                float dist = Vector3.Distance(transform.position, cultist.transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    nearest = cultist;
                }
            }

            nearest?.States.Investigate(transform.position);
        }

        public override void Save(GameSaveData data)
        {
            // Position and all four quaternion components are stored even for a painting that has
            // not fallen.
            var entry = new PaintingSaveEntry
            {
                Id = Id,
                IsFallen = _fell,
                PX = transform.position.x,
                PY = transform.position.y,
                PZ = transform.position.z,
                RX = transform.rotation.x,
                RY = transform.rotation.y,
                RZ = transform.rotation.z,
                RW = transform.rotation.w,
            };
            data.SetPainting(entry);
        }

        public override void Load(GameSaveData data)
        {
            var entry = data.GetPainting(Id);
            if (entry == null) return;

            if (entry.IsFallen)
            {
                transform.position = new Vector3(entry.PX, entry.PY, entry.PZ);
                transform.rotation = new Quaternion(entry.RX, entry.RY, entry.RZ, entry.RW);
                // Fall runs after the saved pose is applied, so the body becomes dynamic again
                // from that pose.
                Fall();
            }
            else
            {
                ResetToOriginal();
            }
        }
    }
}
