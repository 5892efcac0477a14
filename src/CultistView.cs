/*
 * Shows a cultist's DetectProgress as a 0–1 fraction on a slider and writes the value only when it
 * changes by more than 0.001.
 */
using UnityEngine;
using UnityEngine.UI;

public class CultistView : MonoBehaviour
{
    [SerializeField] private AI.Scripts.Cultist cultist;
    [SerializeField] private Slider detectionBar;
    private float _lastValue;

    private void Update()
    {
        float value = cultist.DetectProgress / cultist.MaxDetect;
        if (Mathf.Abs(value - _lastValue) > 0.001f)
        {
            detectionBar.value = value;
            _lastValue = value;
        }
    }
}
