/*
 * Holds the OnOpenPodval event, which PodvalCultists listens to.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class StartEndGame : MonoBehaviour
{
    public UnityEvent OnOpenPodval;
}
