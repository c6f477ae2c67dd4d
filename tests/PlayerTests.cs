/*
 * Exercises the player controller through held keys and timed runs: walking, sprinting, facing,
 * jumping, wall collision, the outside speed and falling state, and picking up, swapping and
 * throwing items. Static PlayerController fields carry facing, the held item and the movement lock
 * between steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalksSprintsTurnsAndJumpsOnlyFromTheGround()
    {
        DayScene scene = Scenes.Day();
        Rigidbody2D body = scene.player.GetComponent<Rigidbody2D>();
        Input.SetKey(KeyCode.D, true);
        // One second holding D leaves x between -0.1 and 0.
        scene.Run(1f);
        Assert.InRange(scene.player.transform.position.x, -0.1f, 0f);
        Assert.True(scene.playerAnimator.GetBool("isWalking"));
        Input.SetKey(KeyCode.LeftShift, true);
        // Two frames with LeftShift give a horizontal velocity of 4.5 and set isRunning.
        scene.Run(2 / 60f);
        Assert.Equal(4.5f, body.linearVelocity.x, 3);
        Assert.True(scene.playerAnimator.GetBool("isRunning"));
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.D, false);
        // After a short walk left she faces left: isFlipped is set, scale x is -1 and isWalking is
        // off.
        scene.Walk(KeyCode.A, 0.1f);
        Assert.True(PlayerController.isFlipped);
        Assert.Equal(-1, scene.player.transform.localScale.x);
        Assert.False(scene.playerAnimator.GetBool("isWalking"));

        // A jump rises and comes down on the floor; Space in the air does nothing; once landed she
        // can jump again.
        float floor = scene.player.transform.position.y;
        scene.Tap(KeyCode.Space);
        // A jump starts at 3.5 to 4 upward, and 0.3 s later she is more than 0.5 above the floor.
        Assert.InRange(body.linearVelocity.y, 3.5f, 4f);
        scene.Run(0.3f);
        Assert.True(scene.player.transform.position.y > floor + 0.5f);
        scene.Tap(KeyCode.Space);
        Assert.True(body.linearVelocity.y < 1);
        scene.Run(0.6f);
        Assert.InRange(scene.player.transform.position.y, floor - 0.01f, floor + 0.01f);
        Assert.Equal(0f, body.linearVelocity.y);
        scene.Tap(KeyCode.Space);
        Assert.InRange(body.linearVelocity.y, 3.5f, 4f);
        scene.Run(1f);

        // The room's wall stops her.
        scene.Walk(KeyCode.A, 4f);
        // Four seconds of walking left stop her between x -7.8 and -7.6.
        Assert.InRange(scene.player.transform.position.x, -7.8f, -7.6f);

        // With canMove cleared, half a second of D leaves x unchanged.
        PlayerController.canMove = false;
        float x = scene.player.transform.position.x;
        scene.Walk(KeyCode.D, 0.5f);
        Assert.Equal(x, scene.player.transform.position.x);
    }

    [Fact]
    public void OutsideSpeedFallingAndLandingOnGround()
    {
        DayScene scene = Scenes.Day();
        scene.player.transform.position = new Vector3(45, 0.8f, 0);
        scene.Run(0.2f);
        // At x 45, one second of walking moves her about 4 units, to 49.
        scene.Walk(KeyCode.D, 1f);
        Assert.Equal(49f, scene.player.transform.position.x, 1);

        // Falling(true) plays PlayerFall and cuts the walk to about 1.33 units a second. A
        // Ground-tagged trigger then fires landed and plays one walkCave footstep.
        scene.playerController.Falling(true);
        Assert.Equal("PlayerFall", scene.playerAnimator.playing);
        scene.Walk(KeyCode.D, 1f);
        Assert.Equal(50.33f, scene.player.transform.position.x, 1);
        DayScene.Trigger("CaveFloor", "Ground", new Vector3(51, 0.8f, 0), new Vector2(1, 1));
        scene.Step();
        Assert.Contains("landed", scene.playerAnimator.triggers);
        Assert.Equal(1, scene.sources[0].played.Count(clip => clip.name.StartsWith("walkCave")));
    }

    [Fact]
    public void PicksTheClosestItemDroppingTheHeldOneAndThrowsItWithTheWalk()
    {
        DayScene scene = Scenes.Day();
        GameObject jam = DayScene.Pickable("Jam", new Vector3(-1.5f, 0.8f, 0));
        Set<Pickable>(jam, ("itemHoldingOffset", new Vector3(0.1f, 0.2f, 0)));
        int pickups = 0, drops = 0;
        DayScene.EventOf(DayScene.Add<OnPickup>(jam), "pickupEvent").AddListener(() => pickups++);
        DayScene.EventOf(DayScene.Add<OnDrop>(jam), "dropEvent").AddListener(() => drops++);
        // The first E leaves the book as the held item.
        scene.Tap(KeyCode.E);
        Assert.Equal(scene.book.transform, PlayerController.holdingItem?.transform);

        scene.Walk(KeyCode.D, 0.5f);
        // Picking up the jam drops the book into worldItems as a Dynamic body and places the jam
        // at itemPos plus the 0.1, 0.2 holding offset. It also fires pickupEvent once and makes
        // the dropped book the closest object.
        scene.Tap(KeyCode.E);
        Assert.Equal(jam, PlayerController.holdingItem);
        Assert.Equal(1, pickups);
        Assert.Equal(scene.worldItems.transform, scene.book.transform.parent);
        Assert.Equal(RigidbodyType2D.Dynamic, scene.book.GetComponent<Rigidbody2D>().bodyType);
        Vector3 expected = scene.itemPos.transform.position + new Vector3(0.1f, 0.2f, 0);
        Assert.Equal(expected.x, jam.transform.position.x, 3);
        Assert.Equal(expected.y, jam.transform.position.y, 3);
        Assert.Equal(scene.book, PlayerController.currentClosestObject);

        Input.SetKey(KeyCode.D, true);
        scene.Run(0.2f);
        // Q while walking right throws the jam with velocity x 3 and spin 6, fires dropEvent once
        // and hides aikaHand.
        Input.SetKey(KeyCode.Q, true);
        scene.Step();
        Input.SetKey(KeyCode.D, false);
        Rigidbody2D jamBody = jam.GetComponent<Rigidbody2D>();
        Assert.False(PlayerController.isHoldingItem);
        Assert.Equal(1, drops);
        Assert.Equal(3f, jamBody.linearVelocity.x, 3);
        Assert.Equal(6f, jamBody.angularVelocity, 3);
        Assert.False(scene.aikaHand.activeSelf);
        // The thrown jam lands on the floor and stops there.
        scene.Run(1f);
        Assert.InRange(jam.transform.position.y, 0.18f, 0.2f);
        Assert.Equal((0f, 0f), (jamBody.linearVelocity.x, jamBody.angularVelocity));
    }

    /// <summary>
    /// Fetches the component of type T, sets the named fields on it through DayScene.Set and
    /// returns it.
    /// </summary>
    private static T Set<T>(GameObject obj, params (string, object)[] fields) where T : Component
    {
        return DayScene.Set(obj.GetComponent<T>(), fields);
    }
}
