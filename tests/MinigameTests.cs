/*
 * Drives each minigame from the player's side through a simulated day scene. A test opens an
 * overlay, then feeds keys, drags or per-frame mouse positions, and checks task completion, the
 * shared static interaction flags and audio sources. Open is the common entry: it spawns an
 * interactable, presses E and asserts that the overlay is up and movement is locked, so every
 * later step runs with Interactable.isInteracting set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = Interactable.interactionType;

public class MinigameTests
{
    /// <summary>
    /// Converts a world point to screen space through the main camera before stepping, so callers
    /// pass world coordinates. One call is one frame of pointer movement, which lets a gesture's
    /// speed be set by the spacing between calls.
    /// </summary>
    private static void Mouse(DayScene scene, Vector3 point)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(point);
        scene.Step();
    }

    private static void Open(DayScene scene, GameObject overlay, Kind kind, string name = "Shelf")
    {
        // The overlay and the camera position both reference the overlay object itself. The Step
        // before E lets one frame pass with the interactable in place before the key is pressed.
        scene.Interactable(name, new Vector3(-2.5f, 0.8f, 0), kind, ("overlay", overlay), ("cameraPos", overlay));
        scene.Step();
        scene.Tap(KeyCode.E);
        Assert.True(overlay.activeSelf);
        Assert.True(Interactable.isInteracting);
        Assert.False(PlayerController.canMove);
    }

    [Fact]
    public void BooksSnapOnlyIntoTheirOwnSlotAndSortingAllEndsTheTask()
    {
        DayScene scene = Scenes.Day();
        Open(scene, scene.booksOverlay, Kind.Books);
        GameObject first = GameObject.Find("Books1");
        // Books1 dropped on Books2's slot stays in bookContainer: a book only snaps into the slot
        // with its own number.
        scene.Drag(first.transform.position, GameObject.Find("Books2Place").transform.position);
        Assert.Equal(scene.bookContainer.transform, first.transform.parent);

        for (int i = 1; i <= 5; i++)
        {
            scene.Drag(GameObject.Find("Books" + i).transform.position, GameObject.Find("Books" + i + "Place").transform.position);
        }
        // Once every book sits in its slot, the container is empty, the task is completed and the
        // unsorted shelf object is gone; Find returns null there, which Assert.False accepts
        // through Unity's implicit bool.
        Assert.Equal(0, scene.bookContainer.transform.childCount);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day1SortBooks));
        Assert.False(GameObject.Find("BookshelfIncompleted"));
        scene.Run(5f);
        // Five more seconds leave DayManager's private worldTime, read by name through Engine.Get,
        // between 10.9 and 11.
        Assert.InRange(Engine.Get<float>(DayManager.Instance, "worldTime"), 10.9f, 11f);
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(GameObject.Find("Books" + i + "Place").transform.position, GameObject.Find("Books" + i).transform.position);
        }

        // Escape closes the minigame without opening the pause menu and gives movement back; E
        // then opens and closes it again.
        scene.Tap(KeyCode.Escape);
        Assert.False(scene.booksOverlay.activeSelf);
        Assert.False(Interactable.isInteracting);
        Assert.True(PlayerController.canMove);
        Assert.False(CanvasManager.Instance.pause);
        scene.Tap(KeyCode.E);
        Assert.True(scene.booksOverlay.activeSelf);
        scene.Tap(KeyCode.E);
        Assert.False(scene.booksOverlay.activeSelf);
    }

    [Fact]
    public void BottlesOnTheirSymbolsSortTheShelfOnceAndRestackByHeight()
    {
        DayScene scene = Scenes.Day();
        // Builds the medicine minigame by hand around x 500. Bottle i sits at x 496+i, y 1+0.1i,
        // and its symbol trigger sits at the same x and y 4, so bottleType i-1 pairs Bottle i with
        // MedicineSymbol i.
        GameObject overlay = DayScene.Make("MedicineOverlay", new Vector3(500, 2, 0), scene.minigameOverlays);
        GameObject bottles = DayScene.Make("Bottles", new Vector3(500, 2, 0), overlay);
        bottles.AddComponent<UpdateBottleLayers>();
        for (int i = 1; i <= 6; i++)
        {
            GameObject bottle = DayScene.Make("Bottle" + i, new Vector3(496 + i, 1 + i * 0.1f, 0), bottles);
            bottle.AddComponent<SpriteRenderer>();
            DayScene.Add<Rigidbody2D>(bottle, ("bodyType", RigidbodyType2D.Kinematic));
            DayScene.Add<PolygonCollider2D>(bottle, ("size", new Vector2(0.4f, 0.6f)));
            DayScene.Add<CapsuleCollider2D>(bottle, ("size", new Vector2(0.3f, 0.8f)));
            DayScene.Add<Medicine>(bottle, ("bottle", (Medicine.bottleType)(i - 1)));
            DayScene.Trigger("MedicineSymbol" + i, "Untagged", new Vector3(496 + i, 4, 0), new Vector2(0.4f, 0.4f), overlay);
        }
        GameObject shelf = DayScene.Make("MedicineShelf", new Vector3(8, 1, 0));
        shelf.AddComponent<SpriteRenderer>();
        Sprite sorted = DayScene.Asset<Sprite>("MedicineSorted");
        DayScene.Add<InteractionSortMedicine>(overlay, ("mainCamera", scene.mainCamera), ("bottles", bottles), ("medicineObj", shelf),
            ("medicineSortedSprite", sorted), ("medicineInteraction", DayScene.Make("MedicineInteraction", new Vector3(8, 1, 0))));
        // The overlay is switched off only after its component is added, since Open asserts that
        // it becomes active.
        overlay.SetActive(false);
        Open(scene, overlay, Kind.SortMedicine);
        // Opening the overlay puts Bottle1 at sorting order 17 and z -5.
        Assert.Equal(17, GameObject.Find("Bottle1").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(-5, GameObject.Find("Bottle1").transform.position.z);

        for (int i = 1; i <= 6; i++)
        {
            Vector3 from = GameObject.Find("Bottle" + i).transform.position;
            // The drag starts from the bottle's x and y at z 0, since the bottle itself now sits
            // at z -5.
            scene.Drag(new Vector3(from.x, from.y, 0), GameObject.Find("MedicineSymbol" + i).transform.position);
        }
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day2SortMedicine));
        Assert.Equal(sorted, shelf.GetComponent<SpriteRenderer>().sprite);
        Assert.False(GameObject.Find("MedicineInteraction"));
        // A second CheckMedicine after sorting must not queue hint 2 again: exactly one entry
        // equal to 2 stays in taskHintQueue.
        overlay.GetComponent<InteractionSortMedicine>().CheckMedicine();
        List<int> hints = Engine.Get<List<int>>(scene.hintText.GetComponent<TaskHintUI>(), "taskHintQueue");
        Assert.Equal(1, hints.Count(hint => hint == 2));
    }

    [Fact]
    public void AFastStrikeLightsTheMatchAndThreeCandlesMakeTheCandlestickAnItem()
    {
        DayScene scene = Scenes.Day();
        scene.Walk(KeyCode.A, 1f);
        scene.Tap(KeyCode.E);
        // After the second E the overlay is still closed; the third opens it, with the camera at
        // (400, 2) and matchBurning on source 11.
        scene.Tap(KeyCode.E);
        Assert.False(scene.candlesOverlay.activeSelf);
        scene.Tap(KeyCode.E);
        Assert.True(scene.candlesOverlay.activeSelf);
        Assert.Equal((400f, 2f), (scene.mainCamera.transform.position.x, scene.mainCamera.transform.position.y));
        Assert.Equal("matchBurning", scene.sources[11].clip.name);

        Mouse(scene, new Vector3(396, 1, 0));
        Input.SetMouseButton(0, true);
        // Slow stroke: 0.02 units a frame from x 396 to 400 is 200 frames, and the match does not
        // light.
        for (float x = 396; x < 400; x += 0.02f)
        {
            Mouse(scene, new Vector3(x, 1, 0));
        }
        Assert.NotEqual("MatchLightingUp", scene.match.GetComponent<Animator>().playing);
        // Fast stroke: i % 5 moves x through 397.4, 397.7, 398.0, 398.3 and 398.6, then jumps
        // back, 0.3 units a frame. This lights the match and plays matchLightUp on source 7.
        for (int i = 0; i < 12; i++)
        {
            Mouse(scene, new Vector3(397.4f + i % 5 * 0.3f, 1, 0));
        }
        Assert.Equal("MatchLightingUp", scene.match.GetComponent<Animator>().playing);
        Assert.Equal("matchLightUp", scene.sources[7].played.Last().name);
        foreach (float x in new[] { 401f, 402f, 403f })
        {
            Mouse(scene, new Vector3(x, 3, 0));
            Mouse(scene, new Vector3(x, 3, 0));
        }
        // After release and half a second, the animator is on MatchLighting and source 11 is at
        // volume 0.2.
        Input.SetMouseButton(0, false);
        scene.Run(0.5f);
        Assert.Equal("MatchLighting", scene.match.GetComponent<Animator>().playing);
        Assert.Equal(0.2f, scene.sources[11].volume);

        // Three candles turn the candlestick into an enabled Pickable with its Interactable off,
        // complete LitCandles and set changeTime. E then closes the overlay and switches off
        // source 11's object.
        Assert.Equal("Pickable", scene.candlestick.tag);
        Assert.True(scene.candlestick.GetComponent<Pickable>().enabled);
        Assert.False(scene.candlestick.GetComponent<Interactable>().enabled);
        Assert.Equal("Press E to take", scene.candlestick.GetComponent<TextAbove>().objText);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.LitCandles));
        Assert.True(DayManager.Instance.changeTime);
        scene.Tap(KeyCode.E);
        Assert.False(scene.candlesOverlay.activeSelf);
        Assert.False(scene.sources[11].gameObject.activeSelf);
    }

    [Fact]
    public void PrayerScoresRightKeysOnTimeLosesPointsAndEndsAtTheTarget()
    {
        DayScene scene = Scenes.Day();
        // Seed 7 makes the prompt sequence the same on every run.
        Random.InitState(7);
        TaskManager.Instance.TaskCompleted(TaskType.Day1BringJam, false);
        scene.player.transform.position = new Vector3(14, 0.8f, 0);
        scene.Step();
        Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Pray));
        int finished = 0;
        DayScene.EventOf(scene.prayerOverlay.GetComponent<InteractionPrayer>(), "onFinished").AddListener(() => finished++);
        scene.player.transform.position = new Vector3(5, 0.8f, 0);
        scene.Step();
        scene.Tap(KeyCode.E);
        Assert.True(scene.prayerOverlay.activeSelf);

        // Only Answer(true, true) turns a prompt lightGreen and scores. The other two turn it
        // lightCoral and leave the score at 0, so the score does not go below zero.
        Assert.Equal(Color.lightCoral, scene.Answer(false, false).GetComponent<SpriteRenderer>().color);
        Assert.Equal(0, InteractionPrayer.score);
        Assert.Equal(Color.lightCoral, scene.Answer(true, false).GetComponent<SpriteRenderer>().color);
        Assert.Equal(0, InteractionPrayer.score);
        Assert.Equal(Color.lightGreen, scene.Answer(true, true).GetComponent<SpriteRenderer>().color);
        // One press answers one prompt: the next one, already out, is not judged by it.
        KeyEvent answered = scene.Answer(true, true, true);
        Assert.False(scene.game.transform.Cast<Transform>().Single(t => t != answered.transform).GetComponent<KeyEvent>().pressed);
        Assert.Equal(2, InteractionPrayer.score);
        Assert.Equal(2, scene.scoreBar.value);
        // Left unanswered, a prompt is stepped for up to 150 frames until it turns lightCoral; the
        // miss takes the score from 2 to 1.
        scene.Run(0.3f);
        SpriteRenderer missed = scene.game.transform.GetChild(0).GetComponent<SpriteRenderer>();
        for (int i = 0; i < 150 && !missed.color.Equals(Color.lightCoral); i++)
        {
            scene.Step();
        }
        Assert.Equal(1, InteractionPrayer.score);
        // A key while the missed prompt waits to go is the next prompt's.
        KeyEvent next = scene.game.transform.GetChild(1).GetComponent<KeyEvent>();
        scene.Tap(System.Enum.Parse<KeyCode>(missed.GetComponent<KeyEvent>().character));
        Assert.False(missed.GetComponent<KeyEvent>().pressed);
        Assert.True(next.pressed);
        // Three points is the target. Four seconds later onFinished has fired once, movement is
        // free again and source 22 is muted.
        while (InteractionPrayer.score < 3)
        {
            scene.Answer(true, true);
        }
        scene.Run(4f);

        Assert.Equal(1, finished);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Pray));
        Assert.False(scene.prayerOverlay.activeSelf);
        Assert.False(scene.prayer.activeSelf);
        Assert.True(PlayerController.canMove);
        Assert.False(Interactable.isInteracting);
        Assert.True(scene.sources[22].mute);
    }
}
