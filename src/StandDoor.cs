/*
 * Acts as a door tied to StandSaveData.IsDoorOpened. It destroys itself in Awake if the flag is
 * already set. Open sets the flag, saves through GameSaveManager, and destroys the door, with
 * _isOpened stopping a second run.
 */
using UnityEngine;


public class StandDoor : MonoBehaviour
{
    private bool _isOpened;

    private void Awake()
    {
        GameSaveManager mgr = GameSaveManager.Instance;
        if (mgr != null && mgr.Data != null && mgr.Data.Stand != null && mgr.Data.Stand.IsDoorOpened)
        {
            _isOpened = true;
            Destroy(gameObject);
        }
    }

    public void Open()
    {
        if (_isOpened)
        {
            return;
        }
        _isOpened = true;
        GameSaveManager mgr = GameSaveManager.Instance;
        if (mgr != null && mgr.Data != null && mgr.Data.Stand != null)
        {
            mgr.Data.Stand.IsDoorOpened = true;
            mgr.Save();
        }
        Destroy(gameObject);
    }
}
