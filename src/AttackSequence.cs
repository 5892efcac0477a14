/*
 * Runs the capture sequence when a cultist catches the player: it turns the player toward the
 * cultist, locks input, fades the screen to black, advances the saved day count and resets every
 * painting. It then ends one of three ways: a game-over screen, a load of another scene with a
 * respawn pose written into that scene's save, or a teleport to the local respawn point and a fade
 * back in. A static flag shared by all instances blocks overlapping runs. Start consumes
 * GameSaveManager's ShouldShowDayPanel flag to show the day panel once after such a load.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using TMPro;

public class AttackSequence : MonoBehaviour
{
    [SerializeField] private CanvasGroup fade;
    [SerializeField] private GameObject dayPanel;
    [SerializeField] private TextMeshProUGUI dayCountText;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private int respawnSceneIndex = -1;
    [SerializeField] private string mainMenuSceneName = "MainMenu";
    [SerializeField] private PlayerInputReader inputReader;
    [SerializeField] private PlayerLook playerLook;
    [SerializeField] private PlayerMover playerMover;
    [SerializeField] private PlayerInventory inventory;
    [SerializeField] private Transform respawnPoint;
    [SerializeField] private Vector3 crossSceneRespawnPosition;
    [SerializeField] private float crossSceneRespawnRotY;
    private const int MaxDays = 5;
    /// <summary>
    /// Static, so it is shared by every AttackSequence and outlives a scene load; each exit of
    /// AttackRoutine clears it, including before the game-over and cross-scene branches.
    /// </summary>
    private static bool _isRunning;
    private void Start()
    {
        if (GameSaveManager.Instance == null)
        {
            return;
        }

        // UpdateDayText also raises a DayCount of zero or less to 1, so a fresh save starts on day
        // 1 and shows 4 days left.
        UpdateDayText();

        if (GameSaveManager.Instance.ShouldShowDayPanel)
        {
            // Cleared before the coroutine starts so the panel appears only once for each time the
            // flag is raised.
            GameSaveManager.Instance.ShouldShowDayPanel = false;
            StartCoroutine(ShowDayPanelOnStart());
        }
    }

    private IEnumerator ShowDayPanelOnStart()
    {
        if (dayPanel != null)
        {
            dayPanel.SetActive(true);
            yield return new WaitForSeconds(2f);
            dayPanel.SetActive(false);
        }
    }

    public void PlayAttack(AttackType attackType, Transform player, Transform cultist, Action onComplete = null)
    {
        // The `this == null` test uses Unity's destroyed-object check, so a destroyed or inactive
        // component does nothing; onComplete is not called in that case.
        if (this == null || !gameObject.activeInHierarchy)
        {
            return;
        }

        // While another sequence is running, the caller's callback runs at once, so whatever waits
        // on it is not left waiting.
        if (_isRunning)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        StartCoroutine(AttackRoutine(player, cultist, onComplete));
    }

    private IEnumerator AttackRoutine(Transform player, Transform cultist, Action onComplete)
    {
        _isRunning = true;
        // Zeroing y keeps the facing horizontal, so the player turns toward the cultist without
        // tilting up or down.
        Vector3 dir = cultist.position - player.position;
        dir.y = 0;
        player.rotation = Quaternion.LookRotation(dir);

        if (playerLook != null)
        {
            playerLook.SetCameraForward(dir);
        }
        if (playerMover != null)
        {
            // The player is pulled out of hiding and its collider is turned off for the sequence;
            // the early exit and the local respawn turn it back on.
            playerMover.ForceUnhide();
            playerMover.SetColliderEnabled(false);
        }
        if (inputReader != null)
        {
            inputReader.SetInputLocked(true);
        }

        fade.gameObject.SetActive(true);
        yield return fade.GetComponent<Image>().DOFade(1f, 0.2f).WaitForCompletion();
        yield return fade.DOFade(1f, 2f).WaitForCompletion();

        // With no save manager there is no day to advance, so the routine restores collider and
        // input, hides the overlay and ends without calling onComplete.
        if (GameSaveManager.Instance == null)
        {
            playerMover?.SetColliderEnabled(true);
            if (inputReader != null) inputReader.SetInputLocked(false);
            fade.gameObject.SetActive(false);
            _isRunning = false;
            yield break;
        }

        GameSaveData data = GameSaveManager.Instance.Data;
        data.DayCount++;
        UpdateDayText();

        AI.Scripts.Painting[] paintings = FindObjectsByType<AI.Scripts.Painting>(FindObjectsSortMode.None);
        foreach (AI.Scripts.Painting painting in paintings)
        {
            painting.ResetToOriginal();
        }

        // Start counts the first day as 1, so with MaxDays 5 the fifth capture (DayCount passing 5)
        // ends the game instead of respawning.
        if (data.DayCount > MaxDays)
        {
            _isRunning = false;
            yield return ShowGameOver();
            yield break;
        }

        // The flag is raised so that a scene loaded by the next branch shows the panel from Start;
        // the local path clears it again after saving.
        dayPanel.SetActive(true);
        GameSaveManager.Instance.ShouldShowDayPanel = true;

        // A negative index, the default -1, or the current scene's own index keeps the respawn in
        // this scene.
        if (respawnSceneIndex >= 0 && respawnSceneIndex != UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex)
        {
            _isRunning = false;
            yield return RespawnInOtherScene();
            yield break;
        }

        // An enabled CharacterController can overwrite direct transform moves, so it is switched
        // off around the teleport.
        CharacterController playerCC = player.GetComponent<CharacterController>();
        if (playerCC != null)
        {
            playerCC.enabled = false;
        }

        player.position = respawnPoint.position;

        if (playerCC != null)
        {
            playerCC.enabled = true;
        }

        playerMover?.SetColliderEnabled(true);

        GameSaveManager.Instance.Save();
        GameSaveManager.Instance.ShouldShowDayPanel = false;

        dayPanel.SetActive(false);
        // onComplete runs while the screen is still black, after the player is moved and the game
        // is saved; the game-over and cross-scene branches do not call it.
        onComplete?.Invoke();

        yield return fade.GetComponent<Image>().DOFade(0f, 0.5f).WaitForCompletion();
        yield return fade.DOFade(0f, 2f).WaitForCompletion();
        fade.gameObject.SetActive(false);

        // Unlike the early exit, this path also clears the movement lock and turns both look axes
        // back on.
        if (inputReader != null)
        {
            inputReader.SetInputLocked(false);
            inputReader.SetMovementLocked(false);
        }
        playerLook?.SetLookEnabled(true);
        playerLook?.SetVerticalLookEnabled(true);

        _isRunning = false;
    }

    private void UpdateDayText()
    {
        if (dayCountText == null)
        {
            return;
        }

        if (GameSaveManager.Instance == null)
        {
            return;
        }

        GameSaveData data = GameSaveManager.Instance.Data;
        if (data.DayCount <= 0)
        {
            data.DayCount = 1;
        }

        // Example: DayCount 1 gives 4, DayCount 5 gives 0, and Max keeps the value at 0 beyond
        // that.
        int daysLeft = Mathf.Max(0, MaxDays - data.DayCount);
        dayCountText.text = $"Дней до ритуала: {daysLeft}";
    }

    private IEnumerator RespawnInOtherScene()
    {
        // The target scene's save is edited, not the current one, so its next load places the
        // player at the configured position and yaw and carries over the current day count.
        GameSaveData targetData = SaveSystem.LoadScene(respawnSceneIndex);

        targetData.PlayerPosition = new PlayerPositionData
        {
            PX = crossSceneRespawnPosition.x,
            PY = crossSceneRespawnPosition.y,
            PZ = crossSceneRespawnPosition.z,
            RotY = crossSceneRespawnRotY
        };

        targetData.DayCount = GameSaveManager.Instance.Data.DayCount;
        SaveSystem.SaveScene(respawnSceneIndex, targetData);
        // The current scene is saved as well, so its progress and new day count are stored before
        // it unloads.
        GameSaveManager.Instance.Save();

        fade.gameObject.SetActive(true);
        fade.alpha = 1f;
        yield return fade.DOFade(1f, 0.5f).WaitForCompletion();

        fade.gameObject.SetActive(false);

        UnityEngine.SceneManagement.SceneManager.LoadScene(respawnSceneIndex);
    }

    private IEnumerator ShowGameOver()
    {
        if (gameOverPanel != null)
        {
            gameOverPanel.SetActive(true);
        }

        yield return new WaitForSeconds(3f);

        int currentSceneIndex = UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        // Removing this scene's save means its next load begins without the stored state.
        SaveSystem.DeleteScene(currentSceneIndex);

        fade.gameObject.SetActive(true);
        fade.alpha = 1f;
        yield return fade.DOFade(1f, 1f).WaitForCompletion();

        fade.gameObject.SetActive(false);

        UnityEngine.SceneManagement.SceneManager.LoadScene(5);
    }
}
