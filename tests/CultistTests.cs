/*
 * Exercises the cultist enemy through the shared GameTest harness. Every test loads a house floor,
 * moves the player with Place or simulated keys, advances time with Host.Wait or Host.Step, and
 * reads the cultist's state from the name of its current state class. The tests cover idle and
 * patrol timing, and detection speed in front, behind, crouched, behind a wall and while hidden.
 * They also cover the chase, both attack kinds, what a capture resets and saves, game over after
 * five captures, and the detection bar and off-screen pointer.
 */
using System.Linq;
using AI.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CultistTests : GameTest
{
    [Fact]
    public void ACultistIdlesFiveSecondsThenWalksItsPatrolRoundAndIdlesAgain()
    {
        // The first check at 4.8 s falls just before the five-second idle ends. The next, at 9.2 s
        // in total, falls inside the patrol, with the cultist within 0.5 of (12, 0, 8.4). By 14.2
        // s it stands at (6, 0, 12) and idles again.
        StartHouse();
        Cultist cultist = Cultist();
        Host.Wait(4.8f);
        Assert.Equal("Idle", State(cultist));
        Host.Wait(4.4f);
        Assert.Equal("Patrol", State(cultist));
        AssertNear(new Vector3(12, 0, 8.4f), cultist.transform.position, 0.5f);
        Host.Wait(5f);
        Assert.Equal("Idle", State(cultist));
        AssertNear(new Vector3(6, 0, 12), cultist.transform.position);
    }

    [Fact]
    public void FullDetectionInSightStartsTheChaseAndDrainingItEndsIt()
    {
        StartHouse();
        Cultist cultist = Cultist();
        // Standing at (6, 0, 0) puts the player in sight. Progress should reach 1.5–2.5 after 0.6
        // s, and the chase should start by 1.4 s.
        Place(new Vector3(6, 0, 0));
        Host.Wait(0.6f);
        Assert.InRange(cultist.DetectProgress, 1.5f, 2.5f);
        Host.Wait(0.8f);
        Assert.Equal("Chase", State(cultist));
        Assert.Contains("♪ detected_sound", Host.Log);

        // Moving far away lets progress drain. The chase still holds at 3 s and has turned back
        // into patrol by 5.5 s.
        Place(new Vector3(-40, 0, 0));
        Host.Wait(3f);
        Assert.Equal("Chase", State(cultist));
        Host.Wait(2.5f);
        Assert.Equal("Patrol", State(cultist));
    }

    [Fact]
    public void DetectionFromBehindIsSlowSilencedByCrouchingBlockedByWallsAndClearedByHiding()
    {
        StartHouse();
        Cultist cultist = Cultist();
        // At (14, 0, 0) the player is behind the cultist, so 1.2 s only raises progress to
        // 0.8–1.1, much slower than in front.
        Place(new Vector3(14, 0, 0));
        Host.Wait(1.2f);
        Assert.InRange(cultist.DetectProgress, 0.8f, 1.1f);
        // Holding ctrl crouches, and progress is expected to fall to 0.3–0.6 within half a second
        // instead of rising.
        Host.Hold("ctrl");
        Host.Wait(0.5f);
        Assert.InRange(cultist.DetectProgress, 0.3f, 0.6f);
        Host.Release("ctrl");

        // The wall sits on the obstruction layer between the cultist and a player at (6, 0, 0), so
        // a full second in view still leaves progress at exactly zero.
        var wall = new GameObject("Wall") { layer = Scenes.ObstructionLayer };
        Host.Set(wall.AddComponent<BoxCollider>(), "size", new Vector3(0.5f, 3, 3));
        wall.transform.position = new Vector3(9, 0, 0);
        Place(new Vector3(6, 0, 0));
        Host.Wait(1f);
        Assert.Equal(0f, cultist.DetectProgress);

        // Once the wall is destroyed detection resumes, and entering the hiding place clears it
        // within a single frame.
        Object.Destroy(wall);
        Host.Wait(0.6f);
        Assert.True(cultist.DetectProgress > 1f);
        Find<HidingPlace>().Interact(Inventory);
        Host.Step();
        Assert.Equal(0f, cultist.DetectProgress);
    }

    [Fact]
    public void ACaptureAdvancesTheDayResetsPaintingsRespawnsSavesAndPatrolsAgain()
    {
        StartHouse();
        Cultist cultist = Cultist();
        var painting = Find<Painting>();
        // Knocking the painting over first lets the test check that the capture hangs it back at
        // (0, 1.5, 5).
        painting.Interact(Inventory);
        Place(new Vector3(6, 0, 0));
        Host.Wait(3f);
        // After 3 s in sight the cultist has gone past the chase into the standing attack; the
        // further 6 s lets the capture finish.
        Assert.Equal("StandingAttack", State(cultist));
        Host.Wait(6f);

        Assert.Equal(2, Data.DayCount);
        // The day count is checked both in memory and in the scene-1 save, so the capture has to
        // save.
        Assert.Equal(2, SaveSystem.LoadScene(1).DayCount);
        AssertNear(new Vector3(0, 1.5f, 5), painting.transform.position, 0.01f);
        AssertNear(Vector3.zero, Player.position, 0.01f);
        Assert.Equal("Patrol", State(cultist));
        // The respawned cultist's x is compared with 12 to two decimal places.
        Assert.Equal(12f, cultist.transform.position.x, 2);
        // Walking with w shows that the player has control again after the capture.
        Host.Hold("w");
        Host.Wait(0.5f);
        Assert.True(Player.position.magnitude > 1f);

        // With no input reader assigned a capture still ends, so the next one is played too.
        Host.Release("w");
        Host.Set(Find<AttackSequence>(), "inputReader", null);
        for (int capture = 3; capture <= 4; capture++)
        {
            // Standing 4 units along the cultist's facing direction puts the player straight in
            // its sight. Each 8 s wait covers detection, attack and capture, raising the day to 3
            // and then 4.
            Place(cultist.transform.position + cultist.transform.forward * 4f);
            Host.Wait(8f);
            Assert.Equal(capture, Data.DayCount);
        }
    }

    [Fact]
    public void HidingInSightDuringAChaseBringsTheLyingAttackFromDoubleReach()
    {
        StartHouse();
        Cultist cultist = Cultist();
        // The hiding place is moved one unit from the player, so it is in reach while the chase
        // runs in the cultist's sight.
        Find<HidingPlace>().transform.position = new Vector3(4, 0, 0);
        Place(new Vector3(5, 0, 0));
        Host.Wait(1.5f);
        Assert.True(cultist.IsChasing);
        Find<HidingPlace>().Interact(Inventory);
        Assert.True(Find<PlayerInputReader>().IsHidden);

        // Steps frame by frame until the lying attack begins, capped at 200 steps so a failing run
        // cannot loop forever.
        for (int i = 0; i < 200 && State(cultist) != "LyingAttack"; i++) Host.Step();
        Assert.Equal("LyingAttack", State(cultist));
        // The attack starts 3 to 4 units from the hiding place, the doubled reach named in the
        // test, and has already pulled the player out of hiding.
        Assert.InRange(Vector3.Distance(cultist.transform.position, new Vector3(4, 0, 0)), 3f, 4f);
        Assert.False(Find<PlayerInputReader>().IsHidden);
        Host.Wait(7f);
        Assert.Equal(2, Data.DayCount);
    }

    [Fact]
    public void TheFifthCaptureShowsGameOverDeletesTheSceneSaveAndLoadsSceneFive()
    {
        StartHouse();
        GameSaveManager.Instance.Save();
        Cultist cultist = Cultist();
        for (int capture = 1; capture <= 5; capture++)
        {
            // No game over panel may show during the first four captures.
            Assert.Null(Find<Image>("GameOverPanel"));
            Place(cultist.transform.position + cultist.transform.forward * 4f);
            // The fifth wait is shorter, 5.5 s, so the panel is checked before the further 4.5 s
            // that end in scene 5.
            Host.Wait(capture < 5 ? 8f : 5.5f);
        }
        Assert.NotNull(Find<Image>("GameOverPanel"));
        Host.Wait(4.5f);
        Assert.Equal(5, Host.Scene);
        // The scene-1 save written at the start is expected to be deleted by the game over.
        Assert.False(SaveSystem.SceneExists(1));
    }

    [Fact]
    public void ACaptureUpstairsCarriesTheDayToTheFootOfTheStairsAndShowsTheDayPanelThere()
    {
        // A capture on floor 2 is expected to switch to scene 1, raise the day in memory and in
        // the scene-2 save, put the player at (0, 0, 20), and show a day panel that is gone 2.5 s
        // later.
        StartHouse(2);
        Place(new Vector3(6, 0, 0));
        Host.Wait(6f);

        Assert.Equal(1, Host.Scene);
        Assert.Equal(2, Data.DayCount);
        Assert.Equal(2, SaveSystem.LoadScene(2).DayCount);
        AssertNear(new Vector3(0, 0, 20), Player.position, 0.01f);
        Assert.NotNull(Find<Image>("DayPanel"));
        Host.Wait(2.5f);
        Assert.Null(Find<Image>("DayPanel"));
    }

    [Fact]
    public void TheBarFollowsDetectionAndAPointerShowsOnlyForAnOffScreenDetectingCultist()
    {
        StartHouse();
        Cultist cultist = Cultist();
        PointerIcon pointer = Find<PointerIcon>();
        Assert.False(pointer.GetComponent<Image>().enabled);

        // At (14, 0, -1) the cultist detects the player from behind while off screen, so the
        // pointer shows. The bar and the pointer's slider both track DetectProgress / MaxDetect to
        // two decimals.
        Place(new Vector3(14, 0, -1));
        Host.Wait(1.2f);
        Assert.Equal(cultist.DetectProgress / cultist.MaxDetect, Find<Slider>("CultistBar").value, 2);
        Assert.True(pointer.GetComponent<Image>().enabled);
        Assert.Equal(cultist.DetectProgress / cultist.MaxDetect, pointer.GetComponentInChildren<Slider>().value, 2);
        Vector3 icon = pointer.transform.localPosition;
        Assert.True(icon.x < 0f);
        // The pointer's z rotation is the icon's direction angle plus 90, wrapped into 0–360. An
        // icon straight left at (-r, 0) gives atan2 180°, and (180 + 450) % 360 = 270.
        Assert.Equal((Mathf.Atan2(icon.y, icon.x) * Mathf.Rad2Deg + 450f) % 360f, pointer.transform.localEulerAngles.z, 1);

        // At (10, 0, 1) the cultist is behind on the other side, so one frame later the icon moves
        // to positive x.
        Place(new Vector3(10, 0, 1));
        Host.Step();
        Assert.True(pointer.transform.localPosition.x > 0f, "a cultist behind on the right points right");

        // Turning to yaw -90 at (20, 0, 0) is expected to bring the cultist on screen: detection
        // continues, but the pointer image is disabled.
        Place(new Vector3(20, 0, 0), -90f);
        Host.Step();
        Assert.True(cultist.DetectProgress > 0f);
        Assert.False(pointer.GetComponent<Image>().enabled);
    }
}
