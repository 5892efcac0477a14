/*
 * Wakes a group of cultists when StartEndGame raises OnOpenPodval, and sends them chasing the
 * player when OnStealCapibara fires. Both listeners are added in Awake, and the chase only happens
 * if activation came first, as recorded by CultistsWasActivated.
 */
using System.Collections.Generic;
using AI.Scripts;
using UnityEngine;

public class PodvalCultists : MonoBehaviour
{
    [SerializeField] private List<Cultist> podvalCultists;

    [SerializeField] private StartEndGame startEndGame;
    [SerializeField] private FinalStandTrigger finalStandTrigger;
    private bool CultistsWasActivated;
    
    public void Awake()
    {
        startEndGame.OnOpenPodval.AddListener(ActivateCultists);
        finalStandTrigger.OnStealCapibara.AddListener(ChasePlayer);
    }
    
    public void ActivateCultists()
    {
        foreach (var cultist in podvalCultists)
        {
            if (cultist != null)
                cultist.gameObject.SetActive(true);
        }
        
        CultistsWasActivated = true;
        
        // Zero spatial blend plays the sound 2D, at equal volume wherever the listener is.
        AudioManagerDN.Instance.PlaySFX("hor_audio", this.transform, 0f);
    }

    public void ChasePlayer()
    {
        if (!CultistsWasActivated) return;
        
        foreach (var cultist in podvalCultists)
        {
            // Entries without a state machine are skipped; the component is enabled before its
            // state is switched.
            if (cultist == null || cultist.States == null) continue;
            cultist.enabled = true;
            // Full detection is what keeps the chase state chasing.
            cultist.IsChasing = true;
            cultist.DetectProgress = cultist.MaxDetect;
            cultist.States.ChangeState(CultistStateEnum.Chase);
        }
        
        AudioManagerDN.Instance.PlaySFX("cultist_scream", this.transform, 0f);
    }
}
