/*
 * Drives a day scene through doors, a locked door, basement stairs, area changes and the clock.
 * The tests check player position, the movement lock, camera framing, light sorting layers,
 * ambience mute states on indexed audio sources, and light intensities. Each test builds its own
 * scene with Scenes.Day, adds objects through DayScene helpers, and advances time with Step, Run
 * and key taps.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Person = DialogueCharacter.Person;

public class WorldTests
{
    [Fact]
    public void DoorsMoveThePlayerAndALockedDoorWantsItsItem()
    {
        DayScene scene = Scenes.Day();
        GameObject spot = DayScene.Make("CorridorSpot", new Vector3(30, 0.8f, 0));
        scene.Door("AikaRoomDoor", new Vector3(-3, 1, 0), KeyCode.W, spot);
        scene.Step();
        scene.Tap(KeyCode.W);
        Assert.True(scene.transitionAnimator.GetBool("teleportTransition"));
        // The door clip plays on source 1, and movement stays locked while the transition runs.
        Assert.Equal("door", scene.sources[1].played.Last().name);
        Assert.False(PlayerController.canMove);
        scene.Run(0.5f);
        // The player lands on the spot's x of 30 within 0.5 s, but movement unlocks only after a
        // further 0.6 s.
        Assert.Equal(30, scene.player.transform.position.x);
        scene.Run(0.6f);
        Assert.True(PlayerController.canMove);

        GameObject locked = scene.Door("StorageDoor", new Vector3(31, 1, 0), KeyCode.W, DayScene.Make("Storage", new Vector3(60, 0.8f, 0)));
        // Sets private fields by name, so this door requires an item called Key.
        DayScene.Set(locked.GetComponent<Door>(), ("needItemToEnter", true), ("itemToEnter", "Key"));
        locked.GetComponent<DialogueTrigger>().dialogue = DayScene.Dialogue((Person.Aika, "Locked."));
        scene.Walk(KeyCode.D, 0.2f);
        scene.Tap(KeyCode.W);
        Assert.True(DialogueManager.Instance.isDialogueActive);
        // Without the key, the door starts its dialogue instead of the teleport.
        Assert.False(scene.transitionAnimator.GetBool("teleportTransition"));
        scene.Run(1f);
        scene.Click(new Vector3(0, 0, 0));
        DayScene.Pickable("Key", scene.player.transform.position);
        scene.Step();
        // The key spawned on the player is picked up with E, after which W passes the lock and the
        // player lands at x 60.
        scene.Tap(KeyCode.E);
        scene.Tap(KeyCode.W);
        scene.Run(1.1f);
        Assert.Equal(60, scene.player.transform.position.x);
    }

    [Fact]
    public void BasementStairsOpenWhileACandleIsInside()
    {
        DayScene scene = Scenes.Day();
        // The stairs teleport to the player itself, so only needItemToEnter is observed here.
        GameObject stairs = scene.Door("BasementStairs", new Vector3(20, 1, 0), KeyCode.S, scene.player, "Stairs");
        stairs.GetComponent<Door>().needItemToEnter = true;
        GameObject basement = DayScene.Trigger("Basement", "Untagged", new Vector3(20, 1, 0), new Vector2(4, 4));
        DayScene.Add<Basement>(basement, ("stairsToBasement", stairs.GetComponent<Door>()));
        GameObject candle = DayScene.Pickable("Candle", new Vector3(19, 1, 0));
        GameObject other = DayScene.Pickable("Candle", new Vector3(21, 1, 0));
        scene.Step();
        // While a candle is inside the basement trigger, the stairs' item requirement is cleared.
        Assert.False(stairs.GetComponent<Door>().needItemToEnter);
        candle.transform.position = new Vector3(10, 1, 0);
        scene.Step();
        // Moving one candle out still leaves the other inside, so the stairs stay open.
        Assert.False(stairs.GetComponent<Door>().needItemToEnter);
        Object.Destroy(other);
        // Destroy takes effect at frame end, so two frames run before the trigger sees no candle
        // and the requirement comes back.
        scene.Run(2 / 60f);
        Assert.True(stairs.GetComponent<Door>().needItemToEnter);
    }

    [Fact]
    public void AreasFrameTheCameraAndSwitchLightAndAmbience()
    {
        DayScene scene = Scenes.Day();
        scene.Run(3f);
        // After three seconds in her room, the camera settles at (0, 2).
        Assert.Equal(0f, scene.mainCamera.transform.position.x, 1);
        Assert.Equal(2f, scene.mainCamera.transform.position.y, 1);
        Assert.False(scene.sources[6].mute);
        Assert.True(scene.sources[2].mute);
        Assert.Contains("Player", scene.lightRooms.targetSortingLayers);

        // The corridor shares her room's slot 6, which stays on through the door and back.
        GameObject corridorDoor = scene.Door("CorridorDoor", new Vector3(30, 1, 0), KeyCode.W, scene.player);
        scene.Door("RoomDoor", new Vector3(-3, 1, 0), KeyCode.W, corridorDoor);
        scene.Step();
        scene.Tap(KeyCode.W);
        scene.Run(1.1f);
        Assert.False(scene.sources[6].mute || scene.sources[4].mute);
        // Points the corridor door back to a spot in the room, so the same key returns the player;
        // source 4 then mutes while 6 stays on.
        DayScene.Set(corridorDoor.GetComponent<Door>(), ("location", DayScene.Make("RoomSpot", new Vector3(-3, 0.8f, 0))));
        scene.Tap(KeyCode.W);
        scene.Run(1.1f);
        Assert.False(scene.sources[6].mute);
        Assert.True(scene.sources[4].mute);

        scene.Door("CourtyardDoor", new Vector3(-1, 1, 0), KeyCode.E, DayScene.Make("Gate", new Vector3(45, 0.8f, 0)));
        scene.Walk(KeyCode.D, 0.7f);
        scene.Tap(KeyCode.E);
        scene.Run(1.1f);
        Assert.True(PlayerController.isOutside);
        Assert.False(PlayerController.isInBuilding);
        // Outside, the camera frames at (50, 2.375) rather than at the gate's x of 45. The Player
        // layer moves to the outside light, and ambience swaps from source 6 to 2.
        Assert.Equal(50f, scene.mainCamera.transform.position.x, 2);
        Assert.Equal(2.375f, scene.mainCamera.transform.position.y, 2);
        Assert.Contains("Player", scene.lightOutside.targetSortingLayers);
        Assert.DoesNotContain("Player", scene.lightRooms.targetSortingLayers);
        Assert.False(scene.sources[2].mute);
        Assert.True(scene.sources[6].mute);

        scene.Door("CaveDoor", new Vector3(45, 1, 0), KeyCode.S, DayScene.Make("CaveSpot", new Vector3(150, 0.8f, 0)));
        scene.Step();
        scene.Tap(KeyCode.S);
        scene.Run(4f);
        // The cave switches ambience to source 23 and frames the camera at (150, 1.6).
        Assert.False(scene.sources[23].mute);
        Assert.Equal(150f, scene.mainCamera.transform.position.x, 1);
        Assert.Equal(1.6f, scene.mainCamera.transform.position.y, 1);
    }

    [Fact]
    public void TheClockEasesForwardWrapsPastMidnightAndBlendsTheLights()
    {
        DayScene scene = Scenes.Day();
        // Starting values: the rooms light is at 0.7 and the first room light at 0.375.
        Assert.Equal(0.7f, scene.lightRooms.intensity, 3);
        Assert.Equal(0.375f, scene.roomLights[0].intensity, 3);
        DayManager.Instance.ChangeTime(2);
        scene.Run(5.1f);
        // ChangeTime(2) eases worldTime forward over five seconds to about eleven, and clears
        // changeTime when done.
        Assert.InRange(Engine.Get<float>(DayManager.Instance, "worldTime"), 10.95f, 11f);
        Assert.False(DayManager.Instance.changeTime);
        // A second change three seconds after the first still eases for its full five seconds.
        DayManager.Instance.ChangeTime(2);
        scene.Run(3f);
        DayManager.Instance.ChangeTime(1.5f);
        scene.Run(5.1f);
        // Starting from about 11, two more hours and then 1.5 would reach 14.5; the range allows
        // the ease to end slightly short.
        Assert.InRange(Engine.Get<float>(DayManager.Instance, "worldTime"), 14.3f, 14.45f);

        Engine.Set(DayManager.Instance, "worldTime", 23f);
        DayManager.Instance.ChangeTime(3);
        scene.Run(5.1f);
        float hour = Engine.Get<float>(DayManager.Instance, "worldTime");
        // Three hours added at 23 wraps past midnight to about 2 rather than 26.
        Assert.InRange(hour, 1.5f, 2f);
        // Both lights blend by hour over 8: at hour 2 the rooms light is Lerp(0.1, 0.6, 0.25) =
        // 0.225, and room light 4 is Lerp(1, 0.5, 0.25) = 0.875.
        Assert.Equal(Mathf.Lerp(0.1f, 0.6f, hour / 8), scene.lightRooms.intensity, 2);
        Assert.Equal(Mathf.Lerp(1f, 0.5f, hour / 8), scene.roomLights[4].intensity, 2);
    }
}
