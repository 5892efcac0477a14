/*
 * Stores the player's position and yaw in GameSaveData.PlayerPosition and puts them back on load.
 * Pitch and roll are not stored, and Load sets them to zero.
 */
using UnityEngine;

public class PlayerPositionSaver : SaveableObject
{
    [SerializeField] private CharacterController controller;
    protected override void Awake()
    {
        base.Awake();
        if (controller == null)
            controller = GetComponent<CharacterController>();
    }

    public override void Save(GameSaveData data)
    {
        data.PlayerPosition = new PlayerPositionData
        {
            PX = transform.position.x,
            PY = transform.position.y,
            PZ = transform.position.z,
            RotY = transform.eulerAngles.y
        };
    }

    public override void Load(GameSaveData data)
    {
        if (data.PlayerPosition == null)
            return;

        Vector3 pos = new Vector3(
            data.PlayerPosition.PX,
            data.PlayerPosition.PY,
            data.PlayerPosition.PZ);

        // An enabled CharacterController can override a direct transform change, so it is turned
        // off while the position is set and turned on again afterwards.
        if (controller != null)
            controller.enabled = false;

        transform.position = pos;
        transform.eulerAngles = new Vector3(0, data.PlayerPosition.RotY, 0);

        if (controller != null)
            controller.enabled = true;
    }
}
