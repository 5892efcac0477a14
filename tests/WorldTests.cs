/*
 * Tests the house's interactive world: the falling painting and the investigation it triggers, the
 * item stand that opens doors and adds quests, the stairs between floors, the basement escape, the
 * sliding puzzle and the quest doors. Several of these are checked again after a save or reload.
 */
using System.Linq;
using AI.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Gives head, body and base with the debug keys, stands by the stand at (0, 0, 17), and places
    /// slots 1 to 3 in turn with E.
    /// </summary>
    private static void PlaceStandItems()
    {
        Host.Press("i");
        Host.Press("o");
        Host.Press("p");
        Place(new Vector3(0, 0, 17));
        foreach (string slot in new[] { "1", "2", "3" })
        {
            Host.Press(slot);
            Host.Press("e");
        }
    }

    [Fact]
    public void KnockingThePaintingSoundsOnLandingAndSendsTheCultistToLookThenIdle()
    {
        StartHouse();
        // From (0, 0, 3), E knocks the painting down, and the player then leaves. The painting
        // lands at y 0 with a sound within a second, and the cultist investigates, idling near (0,
        // 0, 5) by 7.5 s.
        Place(new Vector3(0, 0, 3));
        Host.Press("e");
        Place(new Vector3(-40, 0, -40));
        Host.Wait(1f);
        Assert.Contains("♪ droped_item_sound", Host.Log);
        Assert.Equal(0f, Find<Painting>().transform.position.y);
        Assert.Equal("Investigate", State(Cultist()));
        Host.Wait(6.5f);
        Assert.Equal("Idle", State(Cultist()));
        AssertNear(new Vector3(0, 0, 5), Cultist().transform.position);
    }

    [Fact]
    public void APaintingIsNotSentToAChasingCultist()
    {
        StartHouse();
        // 1.4 s in sight is enough to start the chase, and the knocked painting must not turn it
        // into an investigation.
        Place(new Vector3(6, 0, 0));
        Host.Wait(1.4f);
        Find<Painting>().Interact(Inventory);
        Assert.Equal("Chase", State(Cultist()));
        Place(new Vector3(-40, 0, -40));
    }

    [Fact]
    public void AFallenPaintingIsSavedAndLoadsFallen()
    {
        StartHouse();
        // A painting saved while fallen reloads at y 0, and interacting with it again plays no
        // landing sound.
        Find<Painting>().Interact(Inventory);
        Host.Wait(1f);
        GameSaveManager.Instance.Save();
        StartHouse();
        Assert.Equal(0f, Find<Painting>().transform.position.y);
        Find<Painting>().Interact(Inventory);
        Host.Wait(1f);
        Assert.DoesNotContain("♪ droped_item_sound", Host.Log);
    }

    [Fact]
    public void ThreeDistinctStandItemsOpenTheDoorAndTheBasementAndSurviveAReload()
    {
        StartHouse(2);
        PlaceStandItems();
        // Placing all three creates the Placed_ objects, empties the slots, adds find_statue,
        // opens the door, plays hor_audio and brings in the basement cultist. The stand door has
        // swung to 90° by 1.2 s.
        Assert.All(new[] { "head", "body", "base" }, key => Assert.NotNull(Find<Transform>("Placed_" + key)));
        Assert.All(Inventory.Slots, Assert.Null);
        Assert.True(QuestManager.Instance.HasQuest("find_statue"));
        Assert.True(Find<ItemStand>().IsDoorOpened);
        Assert.Contains("♪ hor_audio", Host.Log);
        Assert.NotNull(Cultist("BasementCultist"));
        Host.Wait(1.2f);
        Assert.Equal(90f, Find<QuestDoor>("StandDoor").transform.localEulerAngles.z, 1);

        // After floor 2 reloads, the placed base is still there and the stand door is gone.
        StartHouse(2);
        Assert.NotNull(Find<Transform>("Placed_base"));
        Assert.Null(Find<StandDoor>());
    }

    [Fact]
    public void TheStandRefusesOtherItemsAndCountsEachKeyOnce()
    {
        StartHouse();
        var stand = Find<ItemStand>();
        // Item 4 is refused as not belonging to the stand. Item 1 is accepted once, and a second
        // copy of the same key is refused, so a single key cannot open the door.
        Assert.False(stand.CanAcceptItem(Object.Instantiate(DataBases.ItemById.GetItemById(4))));
        Assert.True(stand.TryPlaceItem(Object.Instantiate(DataBases.ItemById.GetItemById(1))));
        Assert.False(stand.TryPlaceItem(Object.Instantiate(DataBases.ItemById.GetItemById(1))));
        Assert.False(stand.IsDoorOpened);
    }

    [Fact]
    public void TheFirstFloorsStandUnlocksTheStairsAddsFindFragmentsLoadsTheSecondFloorAndIsRestored()
    {
        StartHouse();
        var stairs = Find<DoorToNewScene>("Stairs");
        // With the stand still empty, interacting with the stairs leaves the game on scene 1.
        stairs.Interact(Inventory);
        Host.Step();
        Assert.Equal(1, Host.Scene);
        Host.Press("i");
        Host.Press("o");
        Host.Press("p");
        // The items are put straight onto the stand with TryPlaceItem, without walking there. The
        // slots are copied to a list before placing.
        Inventory.Slots.ToList().ForEach(item => Find<ItemStand>().TryPlaceItem(item));

        Assert.True(stairs.CanBeInteracted);
        Assert.True(QuestManager.Instance.HasQuest("find_fragments"));
        // The stairs lead to floor 2 on the next frame. The floor-1 save records the unlocked
        // stairs, the stand door still closed and a player z of 20, where the reload below places
        // the player.
        Host.Step();
        Assert.Equal(2, Host.Scene);
        Assert.NotNull(Find<StandDoor>());
        GameSaveData saved = SaveSystem.LoadScene(1);
        Assert.True(saved.CanGoToSecondFloor);
        Assert.False(saved.Stand.IsDoorOpened);
        Assert.Equal(20f, saved.PlayerPosition.PZ);

        StartHouse();
        AssertNear(new Vector3(0, 0, 20), Player.position, 0.01f);
        Assert.NotNull(Find<Transform>("Placed_head"));
        // After the reload, the stairs work at once.
        Find<DoorToNewScene>("Stairs").Interact(Inventory);
        Host.Step();
        Assert.Equal(2, Host.Scene);
    }

    [Fact]
    public void TakingTheCapybaraSendsTheBasementChasingDoublesSpeedsAndLightsTheExit()
    {
        StartHouse(2);
        var exit = Find<DoorToNewScene>();
        // Before the capybara is taken, the exit leaves the game on scene 2.
        exit.Interact(Inventory);
        Host.Step();
        Assert.Equal(2, Host.Scene);

        // OnOpenPodval is invoked directly to open the basement, and E at (4, 0, 20.5) takes the
        // capybara.
        Find<StartEndGame>().OnOpenPodval.Invoke();
        Place(new Vector3(4, 0, 20.5f));
        Host.Press("e");
        Assert.True(QuestManager.Instance.HasQuest("run"));
        Assert.Contains("♪ cultist_scream", Host.Log);
        // Walk speed is expected to be 6, double the 3 units per second measured in the player
        // tests.
        Assert.Equal(6f, Find<PlayerMover>().WalkSpeed);
        Assert.True(exit.transform.GetChild(0).gameObject.activeSelf);
        Host.Wait(0.5f);
        Assert.Equal("Chase", State(Cultist("BasementCultist")));

        // The exit now leads to scene 5 and, 4 s later, to scene 0.
        exit.Interact(Inventory);
        Host.Step();
        Assert.Equal(5, Host.Scene);
        Host.Wait(4f);
        Assert.Equal(0, Host.Scene);
    }

    [Fact]
    public void ThePuzzleOpensLockedShuffledSolvableMovesOnlyTilesBesideTheGapAndIsRestored()
    {
        StartHouse();
        // Facing yaw 90 from the origin puts the puzzle in reach. While it is open, w and the
        // mouse must neither move nor turn the player.
        Place(Vector3.zero, 90f);
        Host.Press("e");
        Assert.NotNull(Find<Image>("PuzzlePanel"));
        Host.Hold("w");
        Host.MoveMouse(300, 0);
        Host.Release("w");
        AssertNear(Vector3.zero, Player.position, 0.01f);
        Assert.Equal(90f, Player.eulerAngles.y, 1);

        int[] state = Get<int[]>(Find<SlidingPuzzleUI>(), "_state");
        int[] tiles = state.Where(n => n != 0).ToArray();
        // Counts out-of-order pairs among the tiles, ignoring the gap. A 3×3 layout is solvable
        // only with an even count; for example, 1 2 3 4 5 6 8 7 has one inversion and cannot be
        // solved.
        int inversions = tiles.SelectMany((a, i) => tiles.Skip(i + 1).Where(b => b < a)).Count();
        Assert.Equal(0, inversions % 2);
        Assert.False(Find<SlidingPuzzleUI>().IsSolved);

        int gap = System.Array.IndexOf(state, 0);
        // far is the first cell more than one row-plus-column step from the gap; with the gap at 4
        // it is 0. near is the gap's left neighbour, or its right one in the left column, so a gap
        // at 3 gives 4.
        int far = Enumerable.Range(0, 9).First(i => System.Math.Abs(i % 3 - gap % 3) + System.Math.Abs(i / 3 - gap / 3) > 1);
        int near = gap % 3 > 0 ? gap - 1 : gap + 1;
        int farTile = state[far], nearTile = state[near];
        Host.Click("tile" + farTile);
        // state is the component's own array, so the clicks show up in it directly: the far tile
        // stays put, and the near tile moves into the gap.
        Assert.Equal(farTile, state[far]);
        Host.Click("tile" + nearTile);
        Assert.Equal(nearTile, state[gap]);
        int[] moved = (int[])state.Clone();

        // E closes the panel, and the reload restores the moved layout.
        Host.Press("e");
        Assert.Null(Find<Image>("PuzzlePanel"));
        StartHouse();
        Assert.Equal(moved, Get<int[]>(Find<SlidingPuzzleUI>(), "_state"));
    }

    [Fact]
    public void SolvingClosesThePanelOpensTheDoorMarksTheTriggerAndASolvedLoadOpensTheDoorAtOnce()
    {
        // The saved layout has only tile 8 out of place, beside the gap at index 7, so a single
        // click on tile8 solves it.
        SaveSystem.SaveScene(1, new GameSaveData { SlidingPuzzle = new PuzzleSaveData { State = new[] { 1, 2, 3, 4, 5, 6, 7, 0, 8 } } });
        StartHouse();
        Place(Vector3.zero, 90f);
        Host.Press("e");
        Host.Click("tile8");
        Assert.Null(Find<Image>("PuzzlePanel"));
        Assert.True(Find<SlidingPuzzleTrigger>().IsSolved);
        // Once the puzzle is solved, E no longer reopens the panel. The door reaches 90° by 1.2 s
        // and is already open after a reload.
        Host.Press("e");
        Assert.Null(Find<Image>("PuzzlePanel"));
        Host.Wait(1.2f);
        Assert.Equal(90f, Find<QuestDoor>("PuzzleDoor").transform.localEulerAngles.z, 1);

        StartHouse();
        Assert.Equal(90f, Find<QuestDoor>("PuzzleDoor").transform.localEulerAngles.z, 1);
        Assert.True(Find<SlidingPuzzleTrigger>().IsSolved);
    }

    [Fact]
    public void AQuestDoorSwingsOpenOnceByItsAngleAndAStandDoorGoesForGood()
    {
        StartHouse(2);
        var door = Find<QuestDoor>("PuzzleDoor");
        // Opening turns the door over about a second: the angle is between 10 and 80 at 0.5 s and
        // 90 at 1.1 s. A second Open leaves it at 90.
        door.Open();
        Host.Wait(0.5f);
        Assert.InRange(door.transform.localEulerAngles.z, 10f, 80f);
        Host.Wait(0.6f);
        Assert.Equal(90f, door.transform.localEulerAngles.z, 1);
        door.Open();
        Host.Wait(1.2f);
        Assert.Equal(90f, door.transform.localEulerAngles.z, 1);

        // Open removes a StandDoor within one frame, and it stays absent after floor 2 reloads.
        Find<StandDoor>().Open();
        Host.Step();
        Assert.Null(Find<StandDoor>());
        StartHouse(2);
        Assert.Null(Find<StandDoor>());
    }
}
