/*
 * Builds each playable scene from the game's own components and registers each builder with Host
 * under its build index, so that Host.LoadScene runs the matching builder. Each builder makes a
 * root canvas and the world objects. The intro and house builders first create the managers.
 * References are wired through Add, which adds a component and hands name and value pairs to
 * Host.Set. Both house floors share one builder, and a floor flag chooses the stand's target, the
 * doors, the basement guard and the capybara. Describe reads the live scene back as text for the
 * screen command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AI.Scripts;
using AYellowpaper.SerializedCollections;
using Quest;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the scenes by build index from the game's classes, their fields set as
/// the scene files would; art and sound are blank placeholders named as the scripts call them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The colliders and the masks depend on these layers. The player's box sits on PlayerLayer, so
    /// a cultist's targetMask of 1 &lt;&lt; 3 = 8 finds it. Interactables sit on layer 7, so
    /// PlayerInteraction's mask of 1 &lt;&lt; 7 = 128 selects only them.
    /// </summary>
    public const int PlayerLayer = 3, ObstructionLayer = 6, InteractableLayer = 7;

    public static void Register()
    {
        // Only indices 0, 1, 2 and 5 get a builder. The scenes named below all use these: the
        // stairs load 2, the exit loads 5 and a capture upstairs respawns in 1.
        Host.Scenes[0] = BuildIntro;
        Host.Scenes[1] = () => BuildHouse(false);
        Host.Scenes[2] = () => BuildHouse(true);
        Host.Scenes[5] = BuildEnding;
    }

    private static GameObject Obj(string name, Vector3 position, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays set to false, the position is local to the parent; a null parent
        // makes a root object, where local and world positions match.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        go.SetActive(active);
        return go;
    }

    private static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // UI objects get their RectTransform at creation, so Canvas can cast transform to
        // RectTransform.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields, given as name, value pairs.</summary>
    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        // Fields are read in pairs, the name at i and the value at i + 1. For ("size", s,
        // "center", c) the loop runs at i = 0 and 2, and it sets the fields only after
        // AddComponent has returned.
        for (int i = 0; i < fields.Length; i += 2) Host.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text, bool active = true)
    {
        var label = Add<TextMeshProUGUI>(Ui(name, parent, active));
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent, float alpha = 1f, bool active = true)
    {
        var image = Add<Image>(Ui(name, parent, active));
        // The colour is always white, and only alpha varies: the cutscene frames and the fade
        // start at 0, the panels at 1.
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    /// <summary>
    /// A blank asset whose only content is its name, so anything that looks it up by name, such as
    /// the sound clips, still matches.
    /// </summary>
    private static T Art<T>(string name) where T : Object, new() => new T { name = name };

    private static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, int layer)
    {
        // The layer is set before the collider is added, so the collider lies on the layer that
        // the masks test.
        go.layer = layer;
        return Add<BoxCollider>(go, "size", size, "center", center);
    }

    private static Transform Canvas()
    {
        var canvas = Ui("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        return canvas.transform;
    }

    private static void BuildIntro()
    {
        // The intro is where the game starts, so these manager copies are the ones that persist.
        Managers();
        Transform canvas = Canvas();
        TextMeshProUGUI text = Text("Disclamer", canvas, "Все события и персонажи вымышлены. Любые совпадения случайны.");
        // The same DisclamerText is handed to CutsceneManager below as its disclamer field.
        var disclamer = Add<DisclamerText>(text.gameObject, "textComponent", text, "delayAfterComplete", 1f,
            "audioClip", Art<AudioClip>("intro_music"));

        var frames = new List<CutsceneFrame>
        {
            new() { firstIamge = Art<Sprite>("frame1a"), secondIamge = Art<Sprite>("frame1b") },
            new() { firstIamge = Art<Sprite>("frame2a"), secondIamge = Art<Sprite>("frame2b") }
        };
        GameObject cutscene = Obj("Cutscene", Vector3.zero);
        // Times are in seconds, and sceneToLoad 1 leads to the first floor of the house.
        Add<CutsceneManager>(cutscene,
            "sprites", frames,
            "firstFrameImage", Picture("FirstFrame", canvas, 0f),
            "secondFrameImage", Picture("SecondFrame", canvas, 0f),
            "idleImage", Art<Sprite>("idle"),
            "fadeImage", Picture("Fade", canvas, 0f, false),
            "fadeDuration", 1f,
            "delayBetweenFrames", 1f,
            "delayBetweenTurnOnText", 0.5f,
            "pressAnyKeyText", Text("PressAnyKey", canvas, "Нажмите любую клавишу", false),
            "bringTextDelay", 0.5f,
            "fadeTextDuration", 0.5f,
            "sceneToLoad", 1,
            "disclamer", disclamer);
        // Both bindings go on the cutscene object, next to the CutsceneManager that uses them.
        var input = Add<PlayerInput>(cutscene);
        input.AddBinding("Next", "any");
        input.AddBinding("End", "enter");
    }

    private static void BuildEnding()
    {
        TextMeshProUGUI text = Text("Ending", Canvas(), "Ритуал свершился. Конец.");
        // The ending builds no managers, so the persistent ones come from an earlier scene.
        Add<DisclamerText>(text.gameObject, "textComponent", text, "delayAfterComplete", 2f, "textWork", TextWork.GoToMenu);
    }

    /// <summary>
    /// The persistent managers, in every scene that the game can start from: the first scene's copies
    /// live on and a later scene's copies destroy themselves.
    /// </summary>
    private static void Managers()
    {
        // GameSaveManager reads SaveRegistry.Instance when a scene loads and skips loading when it
        // is null, so both are built together.
        Add<SaveRegistry>(Obj("SaveRegistry", Vector3.zero));
        Add<GameSaveManager>(Obj("GameSaveManager", Vector3.zero));

        GameObject audio = Obj("AudioManager", Vector3.zero);
        Add<AudioManager>(audio,
            "musicSource", Add<AudioSource>(Obj("Music", Vector3.zero, audio.transform)),
            "sfxSource", Add<AudioSource>(Obj("Sfx", Vector3.zero, audio.transform)));
        // Each of the five names becomes a clip with that same name, so a lookup by sound name
        // finds it.
        var clips = new[] { "detected_sound", "droped_item_sound", "disclamer", "hor_audio", "cultist_scream" }
            .Select(n => new AudioManagerDN.SoundClip { name = n, clip = Art<AudioClip>(n) }).ToList();
        Add<AudioManagerDN>(Obj("AudioManagerDN", Vector3.zero),
            "soundClips", clips,
            "musicObj", Add<AudioSource>(Host.Prefab(new GameObject("MusicSource"))),
            "sfxObject", Add<AudioSource>(Host.Prefab(new GameObject("SfxSource"))));
    }

    /// <summary>
    /// A floor of the house. Both floors have the patrolling cultist, the painting, the wardrobe, the
    /// statue pieces, a stand and the puzzle; the first floor's stand unlocks the stairs up, the second
    /// floor's opens its door and the basement, and the capybara and the exit are there.
    /// </summary>
    private static void BuildHouse(bool secondFloor)
    {
        Managers();
        Transform canvas = Canvas();
        // The prompt starts hidden, and PlayerInteraction shows or hides it each frame, depending
        // on whether it found a target.
        TextMeshProUGUI prompt = Text("Prompt", canvas, "", false);
        Transform quests = Ui("Quests", canvas).transform;
        var pointers = (RectTransform)Ui("Pointers", canvas).transform;
        pointers.sizeDelta = new Vector2(1920, 1080);
        // The fade is black at alpha 0 and inactive; AttackSequence receives its CanvasGroup.
        GameObject fade = Ui("Fade", canvas, false);
        Add<Image>(fade).color = new Color(0, 0, 0, 0);
        Add<CanvasGroup>(fade).alpha = 0f;
        GameObject dayPanel = Picture("DayPanel", canvas, 1f, false).gameObject;
        TextMeshProUGUI dayText = Text("DayText", dayPanel.transform, "");
        GameObject gameOverPanel = Picture("GameOverPanel", canvas, 1f, false).gameObject;
        GameObject puzzlePanel = Picture("PuzzlePanel", canvas).gameObject;
        var grid = Add<GridLayoutGroup>(Ui("Grid", puzzlePanel.transform));

        var questPrefab = Host.Prefab(Ui("Quest", null));
        Add<QuestObject>(questPrefab, "text", Text("Hint", questPrefab.transform, ""));
        // Four QuestKeys and four plain keys, turned below into QuestEntry records in the
        // dictionary's order.
        var hints = new Dictionary<string, string>
        {
            [QuestKeys.SearchHouse] = "Осмотрите дом", [QuestKeys.FindStatue] = "Найдите статую в подвале",
            [QuestKeys.FindFragments] = "Найдите осколки", [QuestKeys.SaveCapybara] = "Спасите капибару",
            ["run"] = "Бегите к выходу!", ["search"] = "Обыщите комнату", ["talk"] = "Поговорите", ["collect"] = "Соберите предметы"
        };
        GameObject questManager = Obj("QuestManager", Vector3.zero);
        Add<QuestManager>(questManager,
            "gridParent", quests,
            "questItemPrefab", questPrefab.GetComponent<QuestObject>(),
            "allQuests", hints.Select(h => new QuestEntry { key = h.Key, hint = h.Value }).ToArray());
        // Upstairs, the starting quest is FindFragments; downstairs it is SearchHouse.
        Add<QuestStarter>(questManager, "questToStart", new List<string> { secondFloor ? QuestKeys.FindFragments : QuestKeys.SearchHouse });
        Add<QuestDebugUI>(questManager);

        // The player.
        GameObject player = Obj("Player", Vector3.zero);
        player.tag = "Player";
        Add<CharacterController>(player);
        // The box is 0.6 by 1.8 by 0.6, centred 0.9 up, so it spans y from 0 to 1.8 above the
        // player's origin.
        BoxCollider body = Box(player, new Vector3(0.6f, 1.8f, 0.6f), new Vector3(0, 0.9f, 0), PlayerLayer);
        var reader = Add<PlayerInputReader>(player);
        var mover = Add<PlayerMover>(player, "input", reader, "bodyCollider", body);
        // The camera is a child 1.6 up. PlayerLook turns the player for yaw and only this child
        // for pitch.
        GameObject eye = Obj("Camera", new Vector3(0, 1.6f, 0), player.transform);
        var camera = Add<Camera>(eye);
        var look = Add<PlayerLook>(player, "input", reader, "cameraTransform", eye.transform);
        var inventory = Add<PlayerInventory>(player, "input", reader);
        // The camera is the view point, so with the default reach of 3 the overlap sphere has
        // radius 1.5 and is centred 1.5 ahead of the camera.
        Add<PlayerInteraction>(player, "input", reader, "inventory", inventory, "viewPoint", eye.transform,
            "interactMask", (LayerMask)(1 << InteractableLayer), "promptText", prompt);
        Add<PlayerPositionSaver>(player, "id", "player");
        Add<InventorySaver>(player, "id", "inventory");
        // IDs 1, 2 and 3 are the head, body and base entries that are added to the item table
        // below.
        Add<DebugItemGiver>(player, "inventory", inventory, "itemIdForI", 1, "itemIdForO", 2, "itemIdForP", 3);

        var table = ScriptableObject.CreateInstance<ItemById>();
        // The table's private itemById dictionary is fetched by reflection and filled in place
        // before the table is registered.
        var items = (SerializedDictionary<int, PickupItem>)typeof(ItemById)
            .GetField("itemById", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table);
        string[] keys = { "head", "body", "base" };
        for (int i = 0; i < keys.Length; i++)
        {
            // Each key gets a hidden table entry at ID i + 1 and a world copy at z = 9 + 3i: head
            // at 9, body at 12, base at 15.
            items[i + 1] = Item(keys[i], Vector3.zero, i + 1, true, false);
            Item(keys[i], new Vector3(0, 0, 9 + 3 * i), i + 1, true, true);
        }
        // The capybara is ID 4 and not a stand item. Only the second floor places one in the
        // world.
        items[4] = Item("capybara", Vector3.zero, 4, false, false);
        Host.RegisterResource("DataBases/ItemById", table);

        // Capture: the sequence and the patrolling cultist. A capture upstairs wakes the player at the
        // foot of the stairs.
        Transform respawn = Obj("RespawnPoint", Vector3.zero).transform;
        // At z 20. Its position becomes crossSceneRespawnPosition, and downstairs it is also the
        // stand's DoorPosition.
        Transform stairsFoot = Obj("StairsFoot", new Vector3(0, 0, 20)).transform;
        var attack = Add<AttackSequence>(Obj("AttackSequence", Vector3.zero),
            "fade", fade.GetComponent<CanvasGroup>(), "dayPanel", dayPanel, "dayCountText", dayText,
            "gameOverPanel", gameOverPanel, "inputReader", reader, "playerLook", look, "playerMover", mover,
            "inventory", inventory, "respawnPoint", respawn,
            "respawnSceneIndex", secondFloor ? 1 : -1, "crossSceneRespawnPosition", stairsFoot.position);
        // The route runs through three points, and the cultist starts at Point0 facing yaw -90.
        Transform[] patrol =
        {
            Obj("Point0", new Vector3(12, 0, 0)).transform, Obj("Point1", new Vector3(12, 0, 12)).transform,
            Obj("Point2", new Vector3(6, 0, 12)).transform
        };
        // The list collects every cultist for DetectorManager; upstairs it also gets the basement
        // guard.
        var enemies = new List<Cultist> { MakeCultist("Cultist", patrol, -90f, reader, attack, true) };

        GameObject painting = Obj("Painting", new Vector3(0, 1.5f, 5));
        Add<Rigidbody>(painting);
        Box(painting, new Vector3(1, 1, 0.1f), Vector3.zero, InteractableLayer);
        // The painting has rendering layer masks 1 and 2 for its default and used looks.
        Add<Painting>(painting, "id", "painting", "_meshRenderer", Add<MeshRenderer>(painting),
            "defaultMask", (RenderingLayerMask)1u, "interactedMask", (RenderingLayerMask)2u);

        GameObject wardrobe = Obj("Wardrobe", new Vector3(-3, 0, 0));
        Box(wardrobe, new Vector3(1, 2, 1), new Vector3(0, 1, 0), InteractableLayer);
        // The wardrobe's own transform serves as its hide point.
        Add<HidingPlace>(wardrobe, "hidePoint", wardrobe.transform, "interactText", "Нажмите E, чтобы спрятаться");

        // The item stand: downstairs it unlocks the stairs, upstairs it opens its door and the basement
        // behind it.
        GameObject stand = Obj("ItemStand", new Vector3(0, 0, 19));
        Box(stand, Vector3.one, new Vector3(0, 0.5f, 0), InteractableLayer);
        // Each key gets one child, named Placed_ plus the key, one unit above the stand; Describe
        // reads the stand's contents back from these names.
        var visuals = keys.Select(k => new StandVisualEntry { itemKey = k, visualObject = Obj("Placed_" + k, Vector3.up, stand.transform) }).ToList();
        if (!secondFloor)
        {
            GameObject stairs = Obj("Stairs", new Vector3(0, 1, 21));
            Box(stairs, new Vector3(2, 2, 0.2f), Vector3.zero, InteractableLayer);
            // The stairs load scene 2 but start with CanBeInteracted false. The stand receives
            // them with isStandTo2Floor set.
            Add<ItemStand>(stand, "itemVisuals", visuals, "isStandTo2Floor", true, "DoorPosition", stairsFoot,
                "doorToNewScene", Add<DoorToNewScene>(stairs, "sceneIndexToLoad", 2, "CanBeInteracted", false),
                "interactText", "Нажмите E, чтобы поставить предмет");
        }
        else
        {
            GameObject door = Obj("StandDoor", new Vector3(0, 1, 21));
            // The door is on ObstructionLayer rather than the interactable layer, so it can block
            // a cultist's view.
            Box(door, new Vector3(2, 2, 0.2f), Vector3.zero, ObstructionLayer);
            var questDoor = Add<QuestDoor>(door);
            Add<StandDoor>(door);
            // The StartEndGame at z 25 is shared by the stand and PodvalCultists.
            var startEndGame = Add<StartEndGame>(Obj("Basement", new Vector3(0, 0, 25)));
            Add<ItemStand>(stand, "itemVisuals", visuals, "questDoor", questDoor, "startEndGame", startEndGame,
                "interactText", "Нажмите E, чтобы поставить предмет");
            // The guard is created inactive, with one point in the basement and yaw 0.
            Cultist guard = MakeCultist("BasementCultist", new[] { Obj("GuardPoint", new Vector3(0, 0, 25)).transform }, 0f, reader, attack, false);
            enemies.Add(guard);

            // The world capybara at (4, 0, 23) carries FinalStandTrigger, which FinalDoor also
            // receives.
            GameObject capybara = Item("capybara", new Vector3(4, 0, 23), 4, false, true).gameObject;
            var finalStand = Add<FinalStandTrigger>(capybara, "playerMover", mover);
            Add<PodvalCultists>(Obj("PodvalCultists", Vector3.zero),
                "podvalCultists", new List<Cultist> { guard }, "startEndGame", startEndGame, "finalStandTrigger", finalStand);

            GameObject exit = Obj("ExitDoor", new Vector3(0, 1, -3));
            Box(exit, new Vector3(2, 2, 0.2f), Vector3.zero, InteractableLayer);
            // The exit loads scene 5, the ending, and starts locked; its two lights are inactive
            // children.
            var toEnding = Add<DoorToNewScene>(exit, "sceneIndexToLoad", 5, "CanBeInteracted", false);
            Add<FinalDoor>(exit, "finalStandTrigger", finalStand, "doorToNewScene", toEnding,
                "pointLights", new List<GameObject> { Obj("ExitLight1", new Vector3(-1, 1, 0), exit.transform, false), Obj("ExitLight2", new Vector3(1, 1, 0), exit.transform, false) });
        }

        // DetectorManager is built after both branches, so upstairs its enemies include the guard.
        Add<DetectorManager>(Obj("DetectorManager", Vector3.zero),
            "enemies", enemies, "pointerPrefab", PointerPrefab(),
            "playerTransform", player.transform, "camera", camera, "panel", pointers);

        // The sliding puzzle: its box opens the panel, solving opens its door.
        GameObject puzzleBox = Obj("PuzzleBox", new Vector3(3, 0, 0));
        Box(puzzleBox, new Vector3(1, 2, 1), new Vector3(0, 1, 0), InteractableLayer);
        var trigger = Add<SlidingPuzzleTrigger>(puzzleBox, "interactText", "Нажмите E, чтобы открыть пазл");
        GameObject tile = Host.Prefab(Ui("Tile", null));
        Add<Image>(tile);
        Add<Button>(tile);
        var puzzle = Add<SlidingPuzzleUI>(Obj("SlidingPuzzle", Vector3.zero),
            "panelRoot", puzzlePanel, "grid", grid, "tilePrefab", tile.GetComponent<Button>(),
            "tileSprites", Enumerable.Range(0, 9).Select(i => Art<Sprite>("tile" + i)).ToArray(),
            "questDoor", Add<QuestDoor>(Obj("PuzzleDoor", new Vector3(6, 1, -3))),
            "playerLook", look, "inputReader", reader, "puzzleTrigger", trigger);
        // The trigger and the puzzle refer to each other. The trigger exists first so the puzzle
        // can take it, and its puzzle field is filled afterward.
        Host.Set(trigger, "puzzle", puzzle);
    }

    private static PickupItem Item(string key, Vector3 position, int id, bool standItem, bool inWorld)
    {
        GameObject go = Obj(key, position);
        // Only table entries go through Host.Prefab; world items stay scene objects.
        if (!inWorld) Host.Prefab(go);
        Box(go, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0, 0.25f, 0), InteractableLayer);
        // Only world copies get a saver, with an ID such as item_head; table entries get none.
        if (inWorld) Add<PickupItemSaver>(go, "id", "item_" + key);
        return Add<PickupItem>(go, "itemId", id, "isStandItem", standItem, "standItemKey", key,
            "interactText", "Нажмите E, чтобы подобрать");
    }

    private static Cultist MakeCultist(string name, Transform[] patrol, float yaw, PlayerInputReader reader, AttackSequence attack, bool active)
    {
        // The root starts at the first patrol point, so patrol needs at least one point.
        GameObject root = Obj(name, patrol[0].position, null, active);
        root.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Add<NavMeshAgent>(root, "speed", 2f, "stoppingDistance", 0.1f);
        var fov = Add<FieldOfView>(root);
        fov.radius = 10f;
        fov.angle = 90f;
        fov.backDetectRadius = 3f;
        // 1 << 3 = 8 and 1 << 6 = 64, taken from the layer constants.
        fov.targetMask = 1 << PlayerLayer;
        fov.obstructionMask = 1 << ObstructionLayer;

        GameObject model = Obj("Model", Vector3.zero, root.transform);
        // Each of the two clips fires OnAttackAnimEvent at 0.5 s. CultistAnimationEvents sits on
        // the same model object as the Animator, so it can receive the event.
        var animator = Add<Animator>(model, "clips", new[] { "StandingAttack", "LyingAttack" }
            .Select(n => new AnimationClip { name = n, events = new[] { new AnimationEvent { functionName = "OnAttackAnimEvent", time = 0.5f } } }).ToArray());
        var cultist = Add<Cultist>(root, "patrolPoints", patrol, "playerInput", reader, "fov", fov,
            "attackSequence", attack, "animator", animator, "maxDetect", 5f);
        Add<CultistAnimationEvents>(model, "cultist", cultist);
        Add<SuppressRootMotion>(model);
        // The detection bar is a UI slider parented under the cultist's root.
        Add<CultistView>(root, "cultist", cultist, "detectionBar", Add<Slider>(Ui(name + "Bar", root.transform)));
        return cultist;
    }

    private static PointerIcon PointerPrefab()
    {
        GameObject pointer = Host.Prefab(Ui("Pointer", null));
        var slider = Add<Slider>(Ui("Detection", pointer.transform));
        // The pointer's image is on its root, and its slider is the Detection child.
        return Add<PointerIcon>(pointer, "image", Add<Image>(pointer), "slider", slider);
    }

    /// <summary>
    /// The screen, then where the player stands, what the stand shows, which doors to other scenes are
    /// unlocked, and where each cultist stands and what it does.
    /// </summary>
    public static string Describe()
    {
        // The first line gives the scene index and the time to two decimals, and the screen text
        // follows.
        var lines = new List<string> { $"-- scene {Host.Scene}, {Time.time:0.00} s --", Host.PrintScreen() };
        PlayerMover player = Object.FindFirstObjectByType<PlayerMover>();
        if (player != null)
        {
            var inventory = player.GetComponent<PlayerInventory>();
            // The current slot is prefixed with *, and an empty slot shows as -. Slots of head and
            // four empty ones, with slot 0 current, give "*head - - - -".
            string slots = string.Join(" ", inventory.Slots.Select((item, i) => (i == inventory.CurrentSlot ? "*" : "") + (item != null ? item.StandItemKey : "-")));
            lines.Add($"player at {player.transform.position} facing {player.transform.eulerAngles.y:0}°{(player.IsHidden ? ", hidden" : "")}, slots {slots}");
        }
        if (Object.FindFirstObjectByType<ItemStand>() != null)
        {
            // FindObjectsByType without an include-inactive flag skips inactive objects, so only
            // active Placed_ children are listed. Substring(7) strips the seven-character Placed_
            // prefix.
            string placed = string.Join(" ", Object.FindObjectsByType<Transform>(FindObjectsSortMode.None)
                .Where(t => t.name.StartsWith("Placed_")).Select(t => t.name.Substring(7)));
            lines.Add($"stand shows {(placed == "" ? "nothing" : placed)}");
        }
        foreach (DoorToNewScene door in Object.FindObjectsByType<DoorToNewScene>(FindObjectsSortMode.None))
            lines.Add($"{door.name} {(door.CanBeInteracted ? "unlocked" : "locked")}");
        foreach (Cultist cultist in Object.FindObjectsByType<Cultist>(FindObjectsSortMode.None))
        {
            // The cultist's current state is read from StateController's private _currentState. A
            // state type named CultistStateX prints as X, and a null state prints nothing.
            object state = typeof(StateController).GetField("_currentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cultist.States);
            lines.Add($"{cultist.name} at {cultist.transform.position}: {state?.GetType().Name.Replace("CultistState", "")}, detection {cultist.DetectProgress:0.0}/{cultist.MaxDetect}");
        }
        return string.Join(System.Environment.NewLine, lines);
    }
}
