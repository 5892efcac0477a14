/*
 * Fades in a TextMeshPro text word by word, then hides itself and signals completion. Start
 * launches the animation and optional looping music. The animation starts staggered DOTween tweens
 * that raise one float alpha per word, and each frame copies those floats into the vertex colors
 * of that word's characters until the last word is opaque. After a hold it deactivates the object,
 * raises OnDislamerComplete and may load scene 0.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DisclamerText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textComponent;
    
    [SerializeField] private float delayBetweenWords = 0.15f;

    [SerializeField] private float wordFadeDuration = 0.4f;

    [SerializeField] private float delayAfterComplete = 5f;

    [SerializeField] private TextWork textWork;

    public UnityEvent OnDislamerComplete;
    
    public UnityEvent OnStartText;

    [SerializeField] private AudioClip audioClip;
    
    private void Start()
    {
        StartSmoothTypewriter();

        if (audioClip != null)
        {
            AudioManagerDN.Instance.PlayMusic(audioClip, this.transform, true);
        }
    }

    public void StartSmoothTypewriter()
    {
        StartCoroutine(AnimateWordsRoutine());
    }

    private IEnumerator AnimateWordsRoutine()
    {
        OnStartText?.Invoke();
        
        if (AudioManagerDN.Instance != null)
            AudioManagerDN.Instance.PlaySFX("disclamer", this.transform, 0f);
        
        textComponent.ForceMeshUpdate();
        var textInfo = textComponent.textInfo;
        int wordCount = textInfo.wordCount;
        // With no words the coroutine ends here, so OnDislamerComplete is never raised and the
        // object stays active.
        if (wordCount == 0) yield break;

        // Alphas run on the 0 to 255 scale of Color32, which is why the tweens target 255f.
        float[] wordAlphas = new float[wordCount];
        
        SetAllWordsAlpha(0);
        
        StartCoroutine(LaunchWordTweens(wordAlphas, wordCount));

        // The last word starts last and every tween lasts wordFadeDuration, so it finishes last;
        // e.g. 10 words 0.15 s apart with 0.4 s fades end at 9 × 0.15 + 0.4 = 1.75 s.
        while (wordAlphas[wordCount - 1] < 255f)
        {
            for (int w = 0; w < wordCount; w++)
            {
                var wInfo = textInfo.wordInfo[w];
                byte a = (byte)Mathf.Clamp((int)wordAlphas[w], 0, 255);

                for (int c = 0; c < wInfo.characterCount; c++)
                {
                    int charIndex = wInfo.firstCharacterIndex + c;
                    var charInfo = textInfo.characterInfo[charIndex];
                    if (!charInfo.isVisible) continue;

                    int materialIndex = charInfo.materialReferenceIndex;
                    int vertexIndex = charInfo.vertexIndex;
                    var colors = textInfo.meshInfo[materialIndex].colors32;
                    
                    // Each visible character is a quad of four vertices sharing one alpha.
                    colors[vertexIndex + 0].a = a;
                    colors[vertexIndex + 1].a = a;
                    colors[vertexIndex + 2].a = a;
                    colors[vertexIndex + 3].a = a;
                }
            }

            // Only the colors are pushed to the mesh, keeping the geometry built by
            // ForceMeshUpdate.
            textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
            yield return null;
        }

        // A final pass sets every visible character fully opaque.
        SetAllWordsAlpha(255);
        
        if (AudioManagerDN.Instance != null)
            AudioManagerDN.Instance.StopSFX("disclamer");
        
        yield return new WaitForSeconds(delayAfterComplete);
        
        // No yield follows, so the event and the optional scene load still run after the object is
        // deactivated.
        gameObject.SetActive(false);
        
        OnDislamerComplete?.Invoke();

        if (textWork == TextWork.GoToMenu)
        {
            SceneManager.LoadScene(0);
        }
    }
    
    private IEnumerator LaunchWordTweens(float[] wordAlphas, int wordCount)
    {
        for (int w = 0; w < wordCount; w++)
        {
            int index = w;
            DOTween.To(() => wordAlphas[index],
                    x => wordAlphas[index] = x,
                    255f,
                    wordFadeDuration)
                .SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(delayBetweenWords);
        }
    }

    private void SetAllWordsAlpha(byte alpha)
    {
        // ForceMeshUpdate rebuilds the mesh first, so the alpha is written onto fresh vertex
        // colors for every visible character, not only those inside words.
        textComponent.ForceMeshUpdate();
        var textInfo = textComponent.textInfo;
        for (int c = 0; c < textInfo.characterCount; c++)
        {
            var charInfo = textInfo.characterInfo[c];
            if (!charInfo.isVisible) continue;

            int materialIndex = charInfo.materialReferenceIndex;
            int vertexIndex = charInfo.vertexIndex;
            var colors = textInfo.meshInfo[materialIndex].colors32;

            colors[vertexIndex + 0].a = alpha;
            colors[vertexIndex + 1].a = alpha;
            colors[vertexIndex + 2].a = alpha;
            colors[vertexIndex + 3].a = alpha;
        }
        textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.Colors32);
    }
}
