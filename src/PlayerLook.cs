using UnityEngine;

/// <summary>
/// Mouse look: yaw turns the player, pitch turns its camera within maxPitch.
/// </summary>
public class PlayerLook : MonoBehaviour
{
    [SerializeField] private PlayerInputReader input;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private float sensitivity = 0.1f;
    [SerializeField] private float maxPitch = 80f;

    private bool _lookEnabled = true;
    private bool _verticalLookEnabled = true;
    private float _pitch;

    private void Update()
    {
        if (!_lookEnabled) return;

        Vector2 delta = input.Look * sensitivity;
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + delta.x, 0f);

        if (!_verticalLookEnabled) return;
        _pitch = Mathf.Clamp(_pitch - delta.y, -maxPitch, maxPitch);
        cameraTransform.localEulerAngles = new Vector3(_pitch, 0f, 0f);
    }

    public void SetLookEnabled(bool value)
    {
        _lookEnabled = value;
    }

    public void SetVerticalLookEnabled(bool value)
    {
        _verticalLookEnabled = value;
    }

    /// <summary>
    /// Faces the direction with a level camera; a direction without a horizontal part is ignored.
    /// </summary>
    public void SetCameraForward(Vector3 forward)
    {
        forward.y = 0f;
        if (forward.sqrMagnitude < 0.001f) return;

        transform.rotation = Quaternion.LookRotation(forward);
        _pitch = 0f;
        cameraTransform.localEulerAngles = Vector3.zero;
    }
}
