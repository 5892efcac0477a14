/*
 * Shows a slideshow of paired images, one pair at a time, advancing on player input. Starting,
 * either at once or on the disclaimer's completion event, runs a fade to black, swaps in the
 * current pair while the screen is covered, and fades back. ApplyFrames then reveals the two
 * images in turn and starts a blinking prompt, which also unlocks OnNext. OnNext moves the index
 * and repeats the cycle, while OnEnd loads sceneToLoad at any time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CutsceneManager : MonoBehaviour
{
    [Header("Sources")]
    [SerializeField] private List<CutsceneFrame> sprites;

    [Header("Frame targets")] 
    [SerializeField] private Image firstFrameImage;
    [SerializeField] private Image secondFrameImage;
    [SerializeField] private Sprite idleImage;
    
    [Header("Frame fade settings")]
    [SerializeField] private float fadeOutDuration;

    [Header("Fade settings")]
    [SerializeField] private Image fadeImage;
    [SerializeField] private float fadeDuration;

    [Header("Frames settings")]
    [SerializeField] private float delayBetweenFrames;
    [SerializeField] private float delayBetweenTurnOnText;

    [Header("Press any key to continue")]
    [SerializeField] private TextMeshProUGUI pressAnyKeyText;
    [SerializeField] private float bringTextDelay;
    [SerializeField] private float fadeTextDuration;

    private int currentIndex = 0;
    private Coroutine bringTextCoroutine;

    /// <summary>
    /// Input gate for OnNext: true only while the prompt coroutine runs, so a new pair cannot start
    /// while the previous one is still being revealed.
    /// </summary>
    private bool waitNextFrame = false;
    
    [SerializeField] private int sceneToLoad;

    [SerializeField] private DisclamerText disclamer;

    private void Awake()
    {
        if (disclamer == null)
        {
            FadeInFadeOut();
        }
        else
        {
            disclamer.OnDislamerComplete.AddListener(FadeInFadeOut);
        }
    }

    public void OnNext()
    {
        if (waitNextFrame == false) return;
        // Locked again at once, so a second press during the fade cannot skip a pair.
        waitNextFrame = false;
        
        // Once the index passes the last pair nothing more starts; the prompt keeps blinking and
        // OnEnd is the way out.
        currentIndex++;
        if (currentIndex < sprites.Count)
            FadeInFadeOut();
    }
    
    public void OnEnd(InputValue value)
    {
        SceneManager.LoadScene(sceneToLoad);
    }

    private void FadeInFadeOut()
    {
        fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
        fadeImage.gameObject.SetActive(true);
        
        var sequence = DOTween.Sequence();
        // The previous pair's blinking prompt is stopped and hidden before the next transition.
        if (bringTextCoroutine != null) StopCoroutine(bringTextCoroutine);
        pressAnyKeyText.gameObject.SetActive(false);
        
        // Each half takes fadeDuration / 2, e.g. 2 seconds gives 1 second to black and 1 second
        // back; the frame swap runs in the callback between them, while the screen is fully
        // covered.
        sequence.Append(fadeImage.DOFade(1, fadeDuration / 2).SetEase(Ease.Linear));
        sequence.AppendCallback(() =>
        {
            UpdateCutsceneFrames();
        }); 
        sequence.Append(fadeImage.DOFade(0, fadeDuration / 2).SetEase(Ease.Linear));
        sequence.OnComplete(() => { fadeImage.gameObject.SetActive(false); });
    }

    private void UpdateCutsceneFrames()
    {
        if (sprites == null || sprites.Count == 0)
            return;

        firstFrameImage.sprite = idleImage;
        secondFrameImage.sprite = idleImage;
        
        if (currentIndex < sprites.Count)
            StartCoroutine(ApplyFrames(currentIndex));
    }

    private IEnumerator ApplyFrames(int index)
    {
        firstFrameImage.color = new Color(firstFrameImage.color.r, firstFrameImage.color.g, firstFrameImage.color.b, 0);
        secondFrameImage.color =
            new Color(secondFrameImage.color.r, secondFrameImage.color.g, secondFrameImage.color.b, 0);
        waitNextFrame = false;
        
        // Timeline per pair: first image after delayBetweenFrames, second after another
        // delayBetweenFrames, prompt after delayBetweenTurnOnText, e.g. 1, 1 and 0.5 give 2.5
        // seconds before input is accepted.
        yield return new WaitForSeconds(delayBetweenFrames);
        
        firstFrameImage.sprite = sprites[index].firstIamge;
        firstFrameImage.DOFade(1, 0.5f).SetEase(Ease.OutQuad);
        
        yield return new WaitForSeconds(delayBetweenFrames);
        
        secondFrameImage.sprite = sprites[index].secondIamge;
        secondFrameImage.DOFade(1, 0.5f).SetEase(Ease.OutQuad);
        
        yield return new WaitForSeconds(delayBetweenTurnOnText);
        
        bringTextCoroutine = StartCoroutine(BringText());
    }

    private IEnumerator BringText()
    {
        // On the last pair the prompt text is replaced with the final wording.
        if (currentIndex >= sprites.Count - 1) 
            pressAnyKeyText.text = "Нажмите Enter, чтобы начать игру";
        
        waitNextFrame = true;
        
        // Blinks until FadeInFadeOut stops it: visible for bringTextDelay, hidden for
        // fadeTextDuration.
        while (true)
        {
            pressAnyKeyText.gameObject.SetActive(true);
            yield return new WaitForSeconds(bringTextDelay);
            pressAnyKeyText.gameObject.SetActive(false);
            yield return new WaitForSeconds(fadeTextDuration);
        }
    }
}
