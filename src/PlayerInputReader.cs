using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Reads the player's keys and mouse each frame; the locks set by the puzzle and the capture silence
/// them.
/// </summary>
public class PlayerInputReader : MonoBehaviour
{
    private bool _inputLocked;
    private bool _movementLocked;

    /// <summary>
    /// Lets use through the input lock, so an open puzzle panel can be closed with the same key.
    /// </summary>
    public bool ForceUseAllowed { get; set; }
    public bool IsHidden { get; set; }

    private bool CanMove => !_inputLocked && !_movementLocked;

    /// <summary>
    /// W A S D as x (strafe) and y (forward), each -1, 0 or 1.
    /// </summary>
    public Vector2 Move
    {
        get
        {
            if (!CanMove) return Vector2.zero;
            Keyboard keyboard = Keyboard.current;
            float x = (keyboard.dKey.isPressed ? 1f : 0f) - (keyboard.aKey.isPressed ? 1f : 0f);
            float y = (keyboard.wKey.isPressed ? 1f : 0f) - (keyboard.sKey.isPressed ? 1f : 0f);
            return new Vector2(x, y);
        }
    }

    public bool IsSprinting => CanMove && Keyboard.current.leftShiftKey.isPressed;
    public bool IsCrouching => CanMove && Keyboard.current.leftCtrlKey.isPressed;

    /// <summary>
    /// E, or F as the door's prompt names it.
    /// </summary>
    public bool UsePressed => (!_inputLocked || ForceUseAllowed) &&
                              (Keyboard.current.eKey.wasPressedThisFrame || Keyboard.current.fKey.wasPressedThisFrame);

    public Vector2 Look => _inputLocked ? Vector2.zero : Mouse.current.delta.ReadValue();

    /// <summary>
    /// The slot chosen with a number key this frame, from 0, or -1.
    /// </summary>
    public int SelectedSlot
    {
        get
        {
            if (_inputLocked) return -1;
            KeyControl[] keys =
            {
                Keyboard.current.digit1Key, Keyboard.current.digit2Key, Keyboard.current.digit3Key,
                Keyboard.current.digit4Key, Keyboard.current.digit5Key
            };
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].wasPressedThisFrame) return i;
            }
            return -1;
        }
    }

    public void SetInputLocked(bool locked)
    {
        _inputLocked = locked;
    }

    public void SetMovementLocked(bool locked)
    {
        _movementLocked = locked;
    }
}
