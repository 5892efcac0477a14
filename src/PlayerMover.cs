using UnityEngine;

/// <summary>
/// Moves the player with its CharacterController relative to where it faces, and hides it in hiding
/// places.
/// </summary>
public class PlayerMover : MonoBehaviour
{
    [SerializeField] private PlayerInputReader input;
    [SerializeField] private Collider bodyCollider;

    // Public so the final stand can double them.
    public float WalkSpeed = 3f;
    public float CrouchSpeed = 1.5f;
    public float SprintSpeed = 6f;

    private CharacterController _controller;
    private Vector3 _positionBeforeHiding;

    public bool IsHidden => input.IsHidden;

    private void Awake()
    {
        _controller = GetComponent<CharacterController>();
    }

    private void Update()
    {
        if (input.IsHidden) return;

        Vector2 move = input.Move;
        if (move.x == 0f && move.y == 0f) return;

        float speed = input.IsCrouching ? CrouchSpeed : input.IsSprinting ? SprintSpeed : WalkSpeed;
        Vector3 direction = (transform.right * move.x + transform.forward * move.y).normalized;
        _controller.Move(direction * (speed * Time.deltaTime));
    }

    public void Hide(Transform hidePoint)
    {
        _positionBeforeHiding = transform.position;
        Teleport(hidePoint.position);
        input.IsHidden = true;
    }

    public void Unhide()
    {
        Teleport(_positionBeforeHiding);
        input.IsHidden = false;
    }

    public void ForceUnhide()
    {
        if (input.IsHidden)
            Unhide();
    }

    /// <summary>
    /// The collider is what the cultists' field of view finds.
    /// </summary>
    public void SetColliderEnabled(bool value)
    {
        if (bodyCollider != null)
            bodyCollider.enabled = value;
    }

    private void Teleport(Vector3 position)
    {
        // The controller is switched off so the new position is not overridden by its own state.
        bool wasEnabled = _controller.enabled;
        _controller.enabled = false;
        transform.position = position;
        _controller.enabled = wasEnabled;
    }
}
