/*
 * Shows an off-screen pointer for each listed cultist that has detection above zero. The pointer
 * sits on the edge of a UI panel in the enemy's direction from the screen centre and shows that
 * cultist's detection fraction. Pointers are matched to enemies by list index.
 */
using UnityEngine;
using System.Collections.Generic;
using AI.Scripts;

public class DetectorManager : MonoBehaviour
{
    [SerializeField] private List<Cultist> enemies = new List<Cultist>();
    [SerializeField] private PointerIcon pointerPrefab;
    [SerializeField] private Transform playerTransform;
    [SerializeField] private Camera camera;
    [SerializeField] private RectTransform panel;
    
    private readonly List<PointerIcon> _pointers = new();

    /// <summary>
    /// Pointers are created only here, one per enemy in list order, so indices line up; enemies
    /// added later have no pointer and are skipped.
    /// </summary>
    private void Start()
    {
        // создаём префабы динамически
        foreach (Cultist cultist in enemies)
        {
            PointerIcon p = Instantiate(pointerPrefab, panel);
            p.Hide();
            _pointers.Add(p);
        }
    }

    private void LateUpdate()
    {
        if (playerTransform == null || camera == null)
        {
            return;
        }

        float padding = 10f; // отступ от краев панели

        for (int i = 0; i < enemies.Count; i++)
        {
            Cultist cultist = enemies[i];
            if (i >= _pointers.Count)
            {
                continue;
            }

            PointerIcon pointer = _pointers[i];

            if (cultist == null || pointer == null)
            {
                continue;
            }

            // 1) Если DetectProgress == 0 — скрыть
            if (cultist.DetectProgress <= 0f)
            {
                pointer.Hide();
                continue;
            }

            // Проекция врага на экран
            Vector3 screenPos = camera.WorldToScreenPoint(cultist.transform.position);

            // 2) Если враг на экране — скрыть
            bool onScreen = screenPos.z >= 0 && screenPos.x >= 0 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height;

            if (onScreen)
            {
                pointer.Hide();
                continue;
            }
            else
            {
                pointer.Show();
            }

            // 3) Обновляем полоску детекта
            float detectValue = cultist.DetectProgress / cultist.MaxDetect;
            pointer.SetDetection(detectValue);

            // 4) Позиция иконки на краю панели
            if (screenPos.z < 0)
            {
                // Behind the camera the projection is mirrored; flipping it around the screen centre
                // makes the pointer face the actual side of the enemy.
                screenPos.x = Screen.width - screenPos.x;
                screenPos.y = Screen.height - screenPos.y;
            }

            Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 dir = ((Vector2)screenPos - screenCenter).normalized;
            // The angle is measured from the screen's +x axis; 90 degrees are added when it is
            // passed as the icon's rotation.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;               

            // Ограничиваем позицию иконки по границе панели
            float maxX = panel.rect.width / 2f - padding;
            float maxY = panel.rect.height / 2f - padding;

            // Dividing each half-extent by the matching direction component and keeping the
            // smaller scale puts the point on the first panel edge the ray hits. Example: panel
            // 800×600 gives maxX 390 and maxY 290; dir (0.6, 0.8) gives scales 650 and 362.5, so
            // the icon sits at (217.5, 290) on the top edge.
            Vector2 clampedPos = dir;
            float scaleX = maxX / Mathf.Abs(clampedPos.x);
            float scaleY = maxY / Mathf.Abs(clampedPos.y);
            float scale = Mathf.Min(scaleX, scaleY);
            clampedPos *= scale;

            pointer.SetIconPosition(clampedPos, angle + 90f);
        }
    }
}
