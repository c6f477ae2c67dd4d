/*
 * Each test builds a fresh day scene with Scenes.Day and drives it the way a player would, by
 * walking, tapping keys and clicking, while time is run forward in steps. The results are read
 * from shared static state: the DialogueManager, TaskManager, DayManager and CanvasManager
 * instances, PlayerController's flags, and private fields read through Engine.Get. Interactables
 * are set up through DayScene.Set and Add, which take field names as strings. Because of that, a
 * renamed serialized field in src breaks these tests when they run, not when they compile.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Person = DialogueCharacter.Person;
using Kind = Interactable.interactionType;

public class InteractTests
{
    [Fact]
    public void ADialogueTypesItsLinesAndAssignsItsTaskAtTheEnd()
    {
        DayScene scene = Scenes.Day();
        GameObject lada = scene.Interactable("Lada", new Vector3(-1.5f, 0.8f, 0), Kind.Dialogue);
        DialogueTrigger trigger = DayScene.Set(lada.GetComponent<DialogueTrigger>(), ("dialogue", DayScene.Dialogue((Person.Lada, "Hello there."), (Person.MotherIrena, "Go."))),
            ("assignTask", true), ("taskToAssign", TaskType.Day1BringJam), ("callEvent", true));
        int ended = 0;
        trigger.eventAfterDialogue.AddListener(() => ended++);
        DialogueTrigger other = DayScene.Add<DialogueTrigger>(DayScene.Make("Nun", new Vector3(0, 0, 0)), ("dialogue", DayScene.Dialogue((Person.Vidana, "No."))));
        scene.Walk(KeyCode.D, 0.3f);
        scene.Tap(KeyCode.E);

        Assert.True(DialogueManager.Instance.isDialogueActive);
        Assert.False(PlayerController.canMove);
        Assert.True(Engine.Get<bool>(scene.mainCamera.GetComponent<CameraController>(), "isInteractable"));
        Assert.Equal("Lada", scene.dialogueName.text);
        // Right after E the text has typed only its first letter, so the dialogue fills in over
        // time instead of all at once.
        Assert.Equal("H", scene.dialogueText.text);
        // Starting a second dialogue while one is running does not take over: after the click, the
        // speaker is still Lada.
        other.TriggerDialogue();
        scene.Click(new Vector3(0, 0, 0));
        Assert.Equal("Lada", scene.dialogueName.text);
        scene.Run(0.6f);
        Assert.Equal("Hello there.", scene.dialogueText.text);
        // Once a line is fully typed, a click moves on to the next speaker.
        scene.Click(new Vector3(0, 0, 0));
        Assert.Equal("Mother Irena", scene.dialogueName.text);
        // A click as the next line begins only speeds it up.
        scene.Click(new Vector3(0, 0, 0));
        Assert.True(DialogueManager.Instance.isDialogueActive);
        scene.Run(0.5f);
        scene.Click(new Vector3(0, 0, 0));

        // When the last line is dismissed, movement comes back and the task is assigned. The
        // listener count of 1 shows the after-dialogue event fired exactly once.
        Assert.False(DialogueManager.Instance.isDialogueActive);
        Assert.True(PlayerController.canMove);
        Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Day1BringJam));
        Assert.Equal(1, ended);
    }

    [Fact]
    public void TheTaskListShowsAmountsAndDoneTasksButNotDuringADialogue()
    {
        DayScene scene = Scenes.Day();
        TaskManager.Instance.AddAmountAndCheck(TaskType.Day1KillRats, 1);
        TaskManager.Instance.TaskCompleted(TaskType.Day1SortBooks, false);
        scene.Tap(KeyCode.Tab);
        // In the list, amounts show as (current/goal), and a done task ends in an underscore.
        Assert.Equal(new[] { "•Day1KillRats(1/2)", "•Day1SortBooks_", "•Day1TalkWithLadaVidana", "•LightFireplaces(0/2)" }, scene.TaskLines());
        scene.Tap(KeyCode.Tab);

        // While a dialogue is active, Tab shows no task lines.
        DayScene.Add<DialogueTrigger>(DayScene.Make("Nun", new Vector3(0, 0, 0)), ("dialogue", DayScene.Dialogue((Person.Vidana, "No.")))).TriggerDialogue();
        scene.Tap(KeyCode.Tab);
        Assert.Empty(scene.TaskLines());
    }

    [Fact]
    public void AnItemIsHandedOverForTheResponseAndTheOtherDialoguesCycle()
    {
        DayScene scene = Scenes.Day();
        GameObject container = DayScene.Make("Table", new Vector3(-1, 1.5f, 0));
        GameObject irena = scene.Interactable("Irena", new Vector3(-1.5f, 0.8f, 0), Kind.Dialogue, ("requiresItem", true), ("requiredItemName", "Jam"),
            ("responseDialogue", DayScene.Dialogue((Person.MotherIrena, "Thank you."))), ("itemContainer", container));
        DayScene.Set(irena.GetComponent<DialogueTrigger>(), ("dialogue", DayScene.Dialogue((Person.MotherIrena, "Bring jam."))), ("taskToComplete", TaskType.Day1BringJam));
        Input.SetKey(KeyCode.D, true);
        scene.Run(0.3f);
        scene.Tap(KeyCode.Q);
        scene.Walk(KeyCode.D, 0f);
        scene.Tap(KeyCode.E);
        // The player is not yet holding the jam, so E opens no dialogue on an object that requires
        // an item.
        Assert.False(DialogueManager.Instance.isDialogueActive);

        // The jam is placed where the player stands, and one step lets the overlap register before
        // E picks it up.
        GameObject jam = DayScene.Pickable("Jam", scene.player.transform.position);
        scene.Step();
        scene.Tap(KeyCode.E);
        Assert.Equal(jam, PlayerController.holdingItem);
        scene.Run(0.2f);
        // E during a thought hands nothing over.
        DayScene.Add<DialogueTrigger>(DayScene.Make("Thought", new Vector3(0, 0, 0)), ("dialogue", DayScene.Dialogue((Person.Aika, "Hm.")))).TriggerDialogue();
        // E during a dialogue without a required item keeps the jam in hand.
        scene.Tap(KeyCode.E);
        Assert.Equal(jam, PlayerController.holdingItem);
        scene.Run(0.5f);
        scene.Click(new Vector3(0, 0, 0));
        scene.Tap(KeyCode.E);
        // Handing the jam over moves it under the container, drops its tag and empties the
        // player's hands. Then the response dialogue starts.
        Assert.Equal(container.transform, jam.transform.parent);
        Assert.Equal("Untagged", jam.tag);
        Assert.False(PlayerController.isHoldingItem);
        Assert.Equal("Mother Irena", scene.dialogueName.text);
        scene.Run(1f);
        scene.Click(new Vector3(0, 0, 0));
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day1BringJam));
        scene.Run(4f);
        Assert.InRange(Engine.Get<float>(DayManager.Instance, "worldTime"), 10.9f, 11f);
        scene.Tap(KeyCode.E);
        scene.Step();
        // The object is false here because it has been destroyed, which the engine's bool operator
        // treats like null.
        Assert.False(irena);

        GameObject nun = scene.Interactable("Nun", new Vector3(-1.5f, 0.8f, 0), Kind.Dialogue,
            ("otherDialogues", new[] { DayScene.Dialogue((Person.Vidana, "A.")), DayScene.Dialogue((Person.Vidana, "B.")) }));
        nun.GetComponent<DialogueTrigger>().dialogue = DayScene.Dialogue((Person.Vidana, "First."));
        string said = "";
        // Talking four times gives the main dialogue once, then otherDialogues in turn: A, B and
        // then A again, so the cycle wraps after the last entry.
        for (int i = 0; i < 4; i++)
        {
            scene.Step();
            scene.Tap(KeyCode.E);
            scene.Run(1f);
            said += scene.dialogueText.text;
            scene.Click(new Vector3(0, 0, 0));
        }
        Assert.Equal("First.A.B.A.", said);
    }

    [Fact]
    public void FirewoodIsTakenAndPutIntoTheFireplace()
    {
        DayScene scene = Scenes.Day();
        // The firewood serves as the prefab the box copies from, placed far away from the player.
        GameObject firewood = DayScene.Pickable("FirewoodPrefab", new Vector3(0, -50, 0));
        GameObject box = scene.Interactable("FirewoodBox", new Vector3(-2f, 0.8f, 0), Kind.GetFirewood,
            ("itemContainer", DayScene.Make("FirewoodContainer", new Vector3(-2, 0.5f, 0))), ("firewoodPrefab", firewood));
        scene.Walk(KeyCode.D, 0.1f);
        scene.Tap(KeyCode.E);
        // The copy handed to the player is named Firewood, which matches the fireplace's
        // requiredItemName.
        Assert.Equal("Firewood", PlayerController.holdingItem.name);

        GameObject fireplace = scene.Interactable("Fireplace", new Vector3(-0.8f, 0.8f, 0), Kind.PutFirewood, ("requiredItemName", "Firewood"),
            ("itemContainer", DayScene.Make("Grate", new Vector3(-0.8f, 0.3f, 0))));
        GameObject fire = DayScene.Make("Fire", new Vector3(-0.8f, 1, 0), fireplace);
        fire.SetActive(false);
        scene.Walk(KeyCode.D, 0.6f);
        scene.Tap(KeyCode.E);
        scene.Step();
        // Putting the firewood in removes the fireplace object, lights the fire, counts one toward
        // LightFireplaces and sets DayManager's changeTime flag.
        Assert.False(fireplace);
        Assert.True(fire.activeInHierarchy);
        Assert.Equal(1, scene.tasks[(int)TaskType.LightFireplaces].currentAmount);
        Assert.True(DayManager.Instance.changeTime);
    }

    [Fact]
    public void TheBedEndsTheDayOnlyOnceGoToBedIsAssigned()
    {
        DayScene scene = Scenes.Day();
        GameObject bed = scene.Interactable("Bed", new Vector3(-2.5f, 0.8f, 0), Kind.Bed);
        bed.GetComponent<DialogueTrigger>().dialogue = DayScene.Dialogue((Person.Aika, "Not tired yet."));
        scene.Step();
        scene.Tap(KeyCode.E);
        Assert.True(DialogueManager.Instance.isDialogueActive);
        scene.Run(1.5f);
        scene.Click(new Vector3(0, 0, 0));

        // Without GoToBed the bed only talks. Once the task is added, E while paused starts no day
        // end, and after unpausing the same E loads Day2.
        CanvasManager.Instance.Pause();
        TaskManager.Instance.AddTask(TaskType.GoToBed, false);
        scene.Tap(KeyCode.E);
        Assert.DoesNotContain("startDayEnd", scene.dayAnimator.triggers);
        CanvasManager.Instance.Pause();
        scene.Tap(KeyCode.E);
        scene.Run(1f);
        Assert.Equal("Day2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}

/// <summary>
/// Runs on the day-4 scene, where the well and the chest consume items and set off follow-up
/// effects.
/// </summary>
public class WellAndChestTests
{
    [Fact]
    public void TheWellTakesTheItemThenGivesTheBucketAndTheChestTakesTheComb()
    {
        DayScene scene = Scenes.Day(4);
        scene.Run(2.1f);
        scene.Click(new Vector3(0, 0, 0));
        scene.Run(1f);
        scene.Click(new Vector3(0, 0, 0));
        GameObject bucket = DayScene.Pickable("Bucket", new Vector3(-20, 0.8f, 0));
        // The trigger collider is left null while the object is built and set to the well's own
        // collider afterwards.
        GameObject well = scene.Interactable("Well", new Vector3(0.5f, 0.8f, 0), Kind.Well, ("requiredItemName", "Rope"), ("itemContainer", bucket),
            ("triggerCollider", null), ("wellActiveAnimation", new AnimationClip { length = 1f }), ("objectsForScript", new[] { scene.dayObj }));
        DayScene.Set(well.GetComponent<Interactable>(), ("triggerCollider", well.GetComponent<Collider2D>()));
        well.AddComponent<Animator>();
        GameObject rope = DayScene.Pickable("Rope", scene.player.transform.position);
        scene.Step();
        scene.Tap(KeyCode.E);
        scene.Run(0.5f);
        scene.Tap(KeyCode.E);
        // Giving the rope destroys it and fires wellActivate. Once the 1-second clip has played,
        // the prompt changes to taking the bucket.
        Assert.False(rope);
        Assert.Contains("wellActivate", well.GetComponent<Animator>().triggers);
        scene.Run(1.5f);
        Assert.Equal("Press E to take", well.GetComponent<TextAbove>().objText);
        scene.Tap(KeyCode.E);
        Assert.Equal(bucket, PlayerController.holdingItem);
        scene.Run(2f);
        // After the bucket is taken, source 18 plays wellLaugh last and a dialogue opens.
        Assert.Equal("wellLaugh", scene.sources[18].played.Last().name);
        Assert.True(DialogueManager.Instance.isDialogueActive);
        scene.Run(1f);
        scene.Click(new Vector3(0, 0, 0));

        GameObject comb = DayScene.Pickable("Comb", scene.player.transform.position + new Vector3(-0.1f, 0, 0));
        scene.Step();
        scene.Tap(KeyCode.E);
        Assert.Equal(comb, PlayerController.holdingItem);
        GameObject chest = scene.Interactable("Chest", new Vector3(0.3f, 0.8f, 0), Kind.PutInChest, ("requiredItemName", "Comb"),
            ("objectsForScript", new[] { DayScene.Make("MavkaHint", new Vector3(0, 0, 0)) }));
        DayScene.Set(chest.GetComponent<Interactable>(), ("triggerCollider", chest.GetComponent<Collider2D>()));
        // Find returns only objects active in the hierarchy, so the hint must be found here,
        // before it is turned off. The final Find succeeds only if putting the comb in the chest
        // turned it back on.
        GameObject.Find("MavkaHint").SetActive(false);
        scene.Run(0.5f);
        scene.Tap(KeyCode.E);
        // Putting the comb in the chest completes Day4Comb, assigns Day4CheckOnMavka and raises
        // the ending score to 1.
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day4Comb));
        Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Day4CheckOnMavka));
        Assert.Equal(1, Object.FindFirstObjectByType<EndingScore>().endingScore);
        Assert.True(GameObject.Find("MavkaHint"));
    }
}
