using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// UI пазла «15» 3×3. Ведёт состояние, реагирует на клики, вызывает открытие двери.
/// </summary>
public class SlidingPuzzleUI : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private GameObject panelRoot;          // панель (можно оставить null → gameObject)
    [SerializeField] private GridLayoutGroup grid;          // 3 колонки
    [SerializeField] private Button tilePrefab;             // плитка-кнопка
    [SerializeField] private int gridSize = 3;              // обычно 3×3

    [Header("Refs")]
    [SerializeField] private PlayerLook playerLook;         // если пусто — авто
    [SerializeField] private PlayerInputReader inputReader; // авто
    [SerializeField] private SlidingPuzzleTrigger puzzleTrigger; // авто
    [Header("Sprites")]
    [SerializeField] private Sprite[] tileSprites; // k-му элементу соответствует номер k (1…8)

    [SerializeField] private QuestDoor questDoor;
    public QuestDoor QuestDoor => questDoor;
    

    public bool IsOpen { get; private set; }
    public bool IsSolved { get; private set; }

    private int[] _state;                 // 0 — пустая клетка
    private Button[] _tileButtons;

    // ---------- жизненный цикл ----------

    private void Awake()
    {
        if (panelRoot == null) panelRoot = gameObject;

        if (playerLook == null)
            playerLook = FindObjectOfType<PlayerLook>();
        if (inputReader == null)
            inputReader = FindObjectOfType<PlayerInputReader>();
        if (puzzleTrigger == null)
            puzzleTrigger = FindObjectOfType<SlidingPuzzleTrigger>();

        // Разместим плитки
        int total = gridSize * gridSize;
        _state = new int[total];
        // _tileButtons must be sized before SpawnTiles, which writes into it by index; the grid
        // then holds gridSize*gridSize buttons, 9 for the default 3.
        _tileButtons = new Button[total];
        SpawnTiles();

        // Прячем панель
        panelRoot.SetActive(false);
        IsOpen = false;
    }

    private void Start()
    {
        // The solved flag is read before the state so a solved save keeps the panel from opening
        // even if the stored array is rejected below.
        LoadSolvedFlag();
        InitStateFromSave();
        UpdateVisual();          // показать уже сохранённый порядок
    }

    // ---------- публичные методы ----------

    /// <summary>Переключить открытие панели (E, когда рядом).</summary>
    public void Toggle()
    {
        if (IsSolved) return;

        if (IsOpen)
        {
            Close();
        }
        else
        {
            IsOpen = true;
            panelRoot.SetActive(true);
            if (playerLook != null) playerLook.SetLookEnabled(false);
            if (inputReader != null)
            {
                inputReader.SetInputLocked(true);
                inputReader.ForceUseAllowed = true;
            }
        }
    }

    /// <summary>Закрыть, но не трогать solved.</summary>
    private void Close()
    {
        IsOpen = false;
        panelRoot.SetActive(false);
        if (playerLook != null) playerLook.SetLookEnabled(true);
        if (inputReader != null)
        {
            inputReader.SetInputLocked(false);
            inputReader.ForceUseAllowed = false;
        }

        SaveProgress(); // сохраняем состояние
    }

    // ---------- внутренние ----------

    /// <summary>Создать плитки в GridLayoutGroup.</summary>
    private void SpawnTiles()
    {
        // На всякий случай очищаем контейнер
        foreach (Transform t in grid.transform) Destroy(t.gameObject);

        int total = gridSize * gridSize;
        for (int i = 0; i < total; i++)
        {
            Button btn = Instantiate(tilePrefab, grid.transform);
            int idx = i;
            btn.onClick.AddListener(() => OnTileClicked(idx));
            _tileButtons[i] = btn;
        }

        // Настраиваем автомасштаб под gridSize
        if (grid != null)
        {
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = gridSize;
        }
    }

    /// <summary>Грузит состояние из GameSaveManager или задаёт случайное.</summary>
    private void InitStateFromSave()
    {
        GameSaveManager gsm = GameSaveManager.Instance;

        // 1. Есть сохранённое состояние → берём его
        if (gsm != null &&
            gsm.Data != null &&
            gsm.Data.SlidingPuzzle != null &&
            gsm.Data.SlidingPuzzle.State != null &&
            gsm.Data.SlidingPuzzle.State.Length == _state.Length)
        {
            // The saved array is taken only when its length equals gridSize squared, so a save
            // made with another grid size falls through to a fresh shuffle.
            gsm.Data.SlidingPuzzle.State.CopyTo(_state, 0);
            IsSolved = gsm.Data.SlidingPuzzle.IsSolved;
            if (IsSolved) { DisableTriggerLayerImmediate(); }

            return;
        }

        // 2. Нет сейв-данных – стартовое состояние, уже перемешанное
        bool allZero = true;
        // _state is freshly allocated in Awake, so on this path it is all zeros and the solved
        // layout is always built and shuffled.
        for (int i = 0; i < _state.Length; i++) if (_state[i] != 0) { allZero = false; break; }

        if (allZero)
        {
            int countTiles = _state.Length - 1;
            // Solved layout for 3×3: 1,2,3,4,5,6,7,8 then 0 in the last cell.
            for (int i = 0; i < countTiles; i++) _state[i] = i + 1;
            _state[countTiles] = 0;
            // Shuffling by random moves of the empty cell only reaches layouts that can be slid
            // back, so the puzzle stays solvable.
            ShuffleState(200);
            IsSolved = false; 
        }
    }

    /// <summary>
    /// Случайно перемешивает существующий _state ходами пустой ячейкой.
    /// Длина shuffleMoves ≥ 100 даёт достаточную энтропию.
    /// </summary>
    private void ShuffleState(int shuffleMoves)
    {
        System.Random rng = new System.Random();
        for (int m = 0; m < shuffleMoves; m++)
        {
            int empty = GetEmptyIndex();
            // -1 means no zero in _state, which only a malformed array can cause.
            if (empty == -1) break;              // таких случаев не бывает, но…

            int x = empty % gridSize;
            int y = empty / gridSize;

            // все соседи, куда можем сдвинуть плитку на пустое место
            int[] n = new int[4];
            int i = 0;
            if (y > 0) n[i++] = empty - gridSize;   // сверху
            if (y < gridSize - 1) n[i++] = empty + gridSize;   // снизу
            if (x > 0) n[i++] = empty - 1;           // слева
            if (x < gridSize - 1) n[i++] = empty + 1;           // справа
            // With gridSize 1 the empty cell has no neighbours and no move is possible.
            if (i == 0) break;                       // вдруг gridSize == 1

            int target = n[rng.Next(i)];
            (_state[empty], _state[target]) = (_state[target], _state[empty]);
        }

        // После случайных ходов конфигурация может оказаться «solved».
        // Проверяем готовность без CheckSolved (он открыл бы дверь и сохранил solved)
        // и, если нужно, сдвигаем одну плитку.
        bool solved = true;
        for (int i = 0; i < _state.Length - 1; i++) if (_state[i] != i + 1) solved = false;
        if (solved)
        {
            // меняем местами две последние клетки
            int last = _state.Length - 1;          // индекс 8
            // Swapping cells 7 and 8 of a solved 3×3 layout moves the empty cell one step left, a
            // legal slide, so the layout stays solvable.
            int prev = last - 1;                 // индекс 7
            (_state[prev], _state[last]) = (_state[last], _state[prev]);
            IsSolved = false;
        }
    }

    /// <summary>Клик по плитке</summary>
    private void OnTileClicked(int index)
    {
        if (!IsOpen) return;           // пазл закрыт – игнорируем
        if (IsSolved) return;

        int emptyIdx = GetEmptyIndex();
        if (emptyIdx == -1) return; // сбой

        // Only a tile next to the empty cell moves; IsAdjacent uses Manhattan distance 1, so
        // diagonals and the empty cell itself are refused.
        if (IsAdjacent(index, emptyIdx))
        {
            // меняем
            (_state[index], _state[emptyIdx]) = (_state[emptyIdx], _state[index]);
            UpdateVisual();

            CheckSolved();
            // On solve the panel closes, and Close saves the final state again.
            if (IsSolved) { Close(); return; }

            SaveProgress();            // ← сохранить новое состояние
        }
    }

    /// <summary>Возвращает индекс пустой клетки (0)</summary>
    private int GetEmptyIndex()
    {
        for (int i = 0; i < _state.Length; i++)
            if (_state[i] == 0) return i;
        return -1;
    }

    /// <summary>Проверка, что клетки соседние</summary>
    private bool IsAdjacent(int a, int b)
    {
        int ax = a % gridSize, ay = a / gridSize;
        int bx = b % gridSize, by = b / gridSize;
        // Index to grid: 5 on a 3×3 grid is x=2, y=1; 5 and 8 differ by one row, so they are
        // adjacent.
        return Mathf.Abs(ax - bx) + Mathf.Abs(ay - by) == 1;
    }

    /// <summary>Обновить плитки после хода</summary>
    private void UpdateVisual()
    {
        for (int i = 0; i < _tileButtons.Length; i++)
        {
            Button btn = _tileButtons[i];
            int num = _state[i];

            Image img = btn.GetComponent<Image>();
            // Tiles are shown only by sprite, so any prefab label is hidden on every refresh.
            TMP_Text txt = btn.GetComponentInChildren<TMP_Text>();   // всё равно отключаем, если вдруг есть

            // --- прячем любой текст, если он висит на префабе ---
            if (txt != null) txt.gameObject.SetActive(false);

            if (num == 0)                       // пустая клетка
            {
                btn.interactable = false;

                if (img != null)
                {
                    img.sprite = null;
                    img.enabled = false;       // клетка полностью скрыта
                }
            }
            else                                // обычная плитка
            {
                btn.interactable = true;

                if (img != null)
                {
                    img.enabled = true;
                    img.color = Color.white;   // чтобы спрайт не был полупрозрачным

                    // tileSprites is indexed by tile number, so element 0 goes unused and a 3×3
                    // grid needs at least 9 entries; a shorter array leaves the old sprite.
                    if (tileSprites != null && num < tileSprites.Length)
                        img.sprite = tileSprites[num];
                }
            }
        }
    }

    /// <summary>Проверка: 1..8 по порядку, пустая последняя</summary>
    private void CheckSolved()
    {
        int countTiles = _state.Length - 1;
        for (int i = 0; i < countTiles; i++)
        {
            // Any cell out of order clears IsSolved and returns before the door code below.
            if (_state[i] != i + 1) { IsSolved = false; return; }
        }
        if (_state[countTiles] == 0)
        {
            IsSolved = true;
            if (puzzleTrigger != null) puzzleTrigger.ApplySolvedVisual();
            // сохраняем solved-флаг и финальное состояние
            GameSaveManager gsm = GameSaveManager.Instance;
            if (gsm != null && gsm.Data != null && gsm.Data.SlidingPuzzle != null)
            {
                gsm.Data.SlidingPuzzle.IsSolved = true;
                gsm.Data.SlidingPuzzle.State = (int[])_state.Clone();
                gsm.Save();
            }
        }

        // This runs whenever the first cells are in order, even if the last cell is not zero.
        if (questDoor != null)
        {
            questDoor.Open();
        }

    }
    // ---------- сохранение ----------

    /// <summary>Пишет текущий _state и IsSolved в GameSaveManager.</summary>
    private void SaveProgress()
    {
        GameSaveManager gsm = GameSaveManager.Instance;
        if (gsm == null || gsm.Data == null) return;

        // SlidingPuzzle is dereferenced without a null check here, unlike the load paths.
        if (gsm.Data.SlidingPuzzle.State == null ||
            gsm.Data.SlidingPuzzle.State.Length != _state.Length)
            gsm.Data.SlidingPuzzle.State = new int[_state.Length];

        _state.CopyTo(gsm.Data.SlidingPuzzle.State, 0);
        gsm.Data.SlidingPuzzle.IsSolved = IsSolved;
        gsm.Save();
    }

    /// <summary>Читает только флаг IsSolved (state грузим отдельно).</summary>
    private void LoadSolvedFlag()
    {
        GameSaveManager gsm = GameSaveManager.Instance;
        if (gsm != null && gsm.Data != null && gsm.Data.SlidingPuzzle != null)
        {
            IsSolved = gsm.Data.SlidingPuzzle.IsSolved;
            return;
        }
        IsSolved = false;
    }
    private void DisableTriggerLayerImmediate()
    {
        if (puzzleTrigger != null)
            puzzleTrigger.MakeSolvedState();
    }
}
