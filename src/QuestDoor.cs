/*
 * Rotates a door by openAngleZ around its local Z axis, either tweened with Open or at once with
 * ImmediatelyOpen. Awake records the closed and open angles, and _isOpen with _openTween keeps the
 * two paths from stacking.
 */
using DG.Tweening;
using UnityEngine;

public class QuestDoor : MonoBehaviour
{
    [SerializeField] private float openAngleZ = 90f;
    [SerializeField] private float openDuration = 1f;
    [SerializeField] private Ease openEase = Ease.InOutQuad;

    private bool _isOpen = false;
    private Tween _openTween;
    
    private Vector3 _closedEuler;
    private Vector3 _openEuler;

    
    private void Awake()
    {
        _closedEuler = transform.localEulerAngles;
        _openEuler = _closedEuler + new Vector3(0f, 0f, openAngleZ);
    }

    public void Open()
    {   
        if (_isOpen) return;
        // Calls while the tween runs are ignored; _isOpen is set only when it completes.
        if (_openTween != null && _openTween.IsActive()) return;
        
        _openTween = transform
            .DOLocalRotate(_openEuler, openDuration, RotateMode.FastBeyond360)
            .SetEase(openEase)
            .OnComplete(() =>
            {
                _isOpen = true;
                transform.localEulerAngles = _openEuler;
            });
    }
    
    public void ImmediatelyOpen()
    {
        // A running Open tween is finished first, so it cannot turn the door on past the target.
        if (_openTween != null && _openTween.IsActive()) _openTween.Complete();
        if (_isOpen) return;
        // Angles are re-read from the current pose, so the door turns openAngleZ from wherever it
        // stands, e.g. Z 10 with 90 gives 100.
        _closedEuler = transform.localEulerAngles;
        _openEuler = _closedEuler + new Vector3(0f, 0f, openAngleZ);
        Debug.Log(_closedEuler.ToString() + " -> " + _openEuler.ToString());

        transform.localEulerAngles = _openEuler;
        _isOpen = true;
    }

    private void OnDestroy()
    {
        // Killing the tween keeps its callback from touching a destroyed transform.
        _openTween?.Kill();
    }
}
