/*
 * Reacts to the OnStealCapibara event by unlocking the linked scene door and switching on the
 * listed light objects. The listener is added in Awake, so an earlier event is missed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinalDoor : MonoBehaviour
{
    [SerializeField] FinalStandTrigger finalStandTrigger;
    [SerializeField] DoorToNewScene doorToNewScene;
    [SerializeField] List<GameObject> pointLights;
    
    private void Awake()
    {
        finalStandTrigger.OnStealCapibara.AddListener(TurnOnLight);
    }

    private void TurnOnLight()
    {
        doorToNewScene.CanBeInteracted = true;
        foreach (var pointLight in pointLights)
        {
            pointLight.SetActive(true);
        }
    }
}
