/*
 * Drives the player on floor 1 with simulated keys and mouse to check walk, sprint and crouch
 * speeds, mouse look, the interaction prompt, inventory slot switching, hiding, and the debug keys
 * that give items.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void ThePlayerWalksSprintsAndCrouchesAtTheMoversSpeedsAndLooksWithTheMouse()
    {
        StartHouse();
        Host.Hold("w");
        Host.Wait(1f);
        // One second of walking covers 3 units. The total of 10.5 after one more second sprinting
        // and one crouching means those two seconds add 7.5 between them.
        Assert.Equal(3f, Player.position.z, 1);
        Host.Hold("shift");
        Host.Wait(1f);
        Host.Release("shift");
        Host.Hold("ctrl");
        Host.Wait(1f);
        Host.Release("ctrl");
        Host.Release("w");
        Assert.Equal(10.5f, Player.position.z, 1);

        // Moving the mouse to (900, 200) is expected to yaw the body to 90° and set the camera's x
        // angle to 340°, that is -20°.
        Host.MoveMouse(900, 200);
        Assert.Equal(90f, Player.eulerAngles.y, 1);
        Assert.Equal(340f, Find<Camera>().transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void ThePromptNamesWhatIsInReachAndUsePicksItemsIntoTheSlotInHand()
    {
        StartHouse();
        Assert.Null(Find<TextMeshProUGUI>("Prompt"));
        // At (0, 0, 7) the head item is in reach, so the prompt appears after a frame. Pressing E
        // moves the item into the current slot; switching to empty slot 2 and back to slot 1 shows
        // which slot is in hand.
        Place(new Vector3(0, 0, 7));
        Host.Step();
        Assert.Equal("Нажмите E, чтобы подобрать", Find<TextMeshProUGUI>("Prompt").text);
        Host.Press("e");
        Assert.Null(Find<PickupItem>("head"));
        Assert.Equal("head", Inventory.GetCurrentItem().StandItemKey);
        Host.Press("2");
        Assert.Null(Inventory.GetCurrentItem());
        Host.Press("1");
        Assert.Equal("head", Inventory.GetCurrentItem().StandItemKey);
    }

    [Fact]
    public void HidingKeepsThePlayerInPlaceUntilTheNextUseLetsThemOut()
    {
        StartHouse();
        // Facing yaw -90 from the origin puts the hiding place in reach. Inside, the player sits
        // at (-3, 0, 0) and ignores movement keys until the next E returns them to the origin.
        Place(Vector3.zero, -90f);
        Host.Press("e");
        Assert.True(Find<PlayerInputReader>().IsHidden);
        AssertNear(new Vector3(-3, 0, 0), Player.position, 0.01f);
        Host.Hold("d");
        Host.Wait(0.5f);
        Host.Release("d");
        AssertNear(new Vector3(-3, 0, 0), Player.position, 0.01f);
        Host.Press("e");
        Assert.False(Find<PlayerInputReader>().IsHidden);
        AssertNear(Vector3.zero, Player.position, 0.01f);
    }

    [Fact]
    public void DebugKeysGiveTheirItemsWarnOnAnUnknownIdAndDropCopiesThatDoNotFit()
    {
        StartHouse();
        Host.Press("i");
        Host.Press("o");
        Host.Press("p");
        // The i, o and p keys fill the first three of five slots with head, body and base.
        Assert.Equal(new[] { "head", "body", "base", null, null }, Inventory.Slots.Select(item => item?.StandItemKey));

        var giver = Find<DebugItemGiver>();
        // An id of 9 yields the not-found warning. Back at id 1, three more presses fill the two
        // free slots, and the last press is refused with a single "inventory is full" warning.
        Host.Set(giver, "itemIdForI", 9);
        Host.Press("i");
        Assert.Contains("Warning: DebugItemGiver: item '9' not found", Host.Log);
        Host.Set(giver, "itemIdForI", 1);
        Host.Press("i");
        Host.Press("i");
        Host.Press("i");
        Assert.Single(Host.Log, "Warning: DebugItemGiver: inventory is full");
        Assert.All(Inventory.Slots, Assert.NotNull);
    }
}
