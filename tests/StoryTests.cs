/*
 * Covers story-level systems: rat combat, NPC wandering and facing, the pause menu's rules, audio
 * sources by slot, the chain of days with both endings, the hellebore bouquet, and the day 4
 * river, bucket and cross. Audio is checked through DayScene.sources by slot number, for example
 * footsteps on 0 and one-shot sounds on 1. After each scene change the days test reads
 * DayScene.current to reach the new scene's objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    [Fact]
    public void RatsAreHitByAHeldItemAndTwoDeadRatsEndTheTask()
    {
        DayScene scene = Scenes.Day();
        // Both rats share a spot at x -2.2 and get speed 0 with flipping off, so they stay where
        // the swings land.
        GameObject[] rats = { scene.Rat("Rat1", new Vector3(-2.2f, 0.8f, 0)), scene.Rat("Rat2", new Vector3(-2.2f, 0.8f, 0)) };
        foreach (GameObject rat in rats)
        {
            DayScene.Set(rat.GetComponent<Npc>(), ("speed", 0f), ("canFlip", false));
        }
        // Each rat's first child is kept as its corpse, to be checked after the rats are
        // destroyed.
        GameObject[] corpses = rats.Select(rat => rat.transform.GetChild(0).gameObject).ToArray();
        // F does nothing while the held book cannot attack.
        scene.Tap(KeyCode.F);
        Assert.False(scene.playerAnimator.GetBool("isAttacking"));

        scene.book.GetComponent<Pickable>().canAttack = true;
        // The third hit lands on the first rat while its death clip still plays: it counts once.
        for (int hit = 0; hit < 5; hit++)
        {
            // Each swing taps F, taps again mid-swing and runs 0.6 s in all. Five swings give five
            // clips on each of sources 9 and 10.
            scene.Tap(KeyCode.F);
            Assert.True(scene.playerAnimator.GetBool("isAttacking"));
            scene.Tap(KeyCode.F);
            scene.Run(0.2f);
            if (hit == 0)
            {
                // The first hit tints the rat red and knocks it above y 0.3.
                Assert.Equal(Color.red, rats[0].GetComponent<SpriteRenderer>().color);
                Assert.True(rats[0].transform.position.y > 0.3f);
            }
            if (hit == 2)
            {
                Assert.True(rats[0].GetComponent<Animator>().GetBool("isDead"));
                Assert.Equal(1, scene.tasks[(int)TaskType.Day1KillRats].currentAmount);
            }
            scene.Run(0.4f);
        }
        // A hit rat comes down on the floor.
        Assert.InRange(rats[1].transform.position.y, 0.18f, 0.2f);
        Assert.Equal(5, scene.sources[10].played.Count);
        Assert.Equal(5, scene.sources[9].played.Count);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day1KillRats));
        Assert.True(DayManager.Instance.changeTime);
        // Each death clip ends by leaving the rat's corpse.
        scene.Run(1f);
        // One second later both rats are destroyed and both corpses are active.
        Assert.False(rats[0] || rats[1]);
        Assert.All(corpses, corpse => Assert.True(corpse.activeInHierarchy));
    }

    [Fact]
    public void RatsWanderTurnAtWallsAndANunStopsToFaceThePlayer()
    {
        DayScene scene = Scenes.Day();
        GameObject rat = scene.Rat("Rat", new Vector3(5, 0.3f, 0));
        scene.Step();
        float speed = rat.GetComponent<Rigidbody2D>().linearVelocity.x;
        scene.Run(6f);
        Assert.NotEqual(5f, rat.transform.position.x);
        // Put against the wall it walks towards, it turns.
        float before = rat.GetComponent<Rigidbody2D>().linearVelocity.x;
        // The rat is placed at x 8.2 or -8.2, on the side it walks towards; within two frames its
        // velocity is reversed.
        rat.transform.position = new Vector3(before > 0 ? 8.2f : -8.2f, 0.3f, 0);
        scene.Run(2 / 60f);
        Assert.Equal(-before, rat.GetComponent<Rigidbody2D>().linearVelocity.x);

        // The Rat helper also builds the nun. Set to Nun with stopNearPlayer and given a 3 by 2
        // trigger, she stops within half a second, and moving her to x -4 flips her sprite.
        GameObject nun = scene.Rat("Nun", new Vector3(-1.5f, 0.8f, 0));
        DayScene.Set(nun.GetComponent<Npc>(), ("npcType", Npc.NpcType.Nun), ("stopNearPlayer", true));
        DayScene.Add<BoxCollider2D>(nun, ("size", new Vector2(3f, 2f)), ("isTrigger", true));
        scene.Run(0.5f);
        Assert.Equal(0f, nun.GetComponent<Rigidbody2D>().linearVelocity.x);
        Assert.False(nun.GetComponent<SpriteRenderer>().flipX);
        nun.transform.position = new Vector3(-4f, 0.8f, 0);
        scene.Run(2 / 60f);
        Assert.True(nun.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void EscapePausesAndResumesButNotOverAMinigameOrTheControls()
    {
        DayScene scene = Scenes.Day();
        // A door at the player's position, opened with W, leads to CorridorSpot at x 30.
        scene.Door("AikaRoomDoor", scene.player.transform.position, KeyCode.W, DayScene.Make("CorridorSpot", new Vector3(30, 0.8f, 0)));
        scene.Step();
        scene.Tap(KeyCode.W);
        scene.Run(0.13f);
        // Escape 0.13 s into the door transition pauses the game, shows the menu and disables the
        // dialogue and text-above canvases.
        scene.Tap(KeyCode.Escape);
        Assert.True(CanvasManager.Instance.pause);
        Assert.True(scene.menuOverlay.activeSelf);
        Assert.False(GameObject.Find("DialogueOverlay").GetComponent<Canvas>().enabled);
        Assert.False(scene.textAboveObj.transform.parent.GetComponent<Canvas>().enabled);

        // The door's transition gives movement back under the menu: she stays still until resumed.
        scene.Run(1.2f);
        scene.Walk(KeyCode.D, 0.5f);
        Assert.Equal(30, scene.player.transform.position.x);
        // While the controls screen is shown, Escape keeps the game paused. After it is hidden,
        // Escape resumes and walking takes her past x 31.
        scene.menuOverlay.SendMessage("ShowControls", true);
        scene.Tap(KeyCode.Escape);
        Assert.True(CanvasManager.Instance.pause);
        scene.menuOverlay.SendMessage("ShowControls", false);
        scene.Tap(KeyCode.Escape);
        Assert.False(CanvasManager.Instance.pause);
        scene.Walk(KeyCode.D, 0.5f);
        Assert.True(scene.player.transform.position.x > 31);

        // Resumed during a dialogue, she still cannot move.
        DayScene.Add<DialogueTrigger>(DayScene.Make("Nun", new Vector3(0, 0, 0)), ("dialogue", DayScene.Dialogue((DialogueCharacter.Person.Vidana, "Wait.")))).TriggerDialogue();
        scene.Tap(KeyCode.Escape);
        scene.Tap(KeyCode.Escape);
        Assert.False(CanvasManager.Instance.pause);
        Assert.False(PlayerController.canMove);

        // With a minigame overlay active, Escape does not pause.
        scene.booksOverlay.SetActive(true);
        scene.Tap(KeyCode.Escape);
        Assert.False(CanvasManager.Instance.pause);
    }

    [Fact]
    public void AmbienceLoopsOneShotsFootstepsMuteAndTheDebugKey()
    {
        DayScene scene = Scenes.Day();
        // Source 2 loops wind at half volume, and sources 6 and 23 hold the inside and cave clips.
        Assert.True(scene.sources[2].loop && scene.sources[2].isPlaying);
        Assert.Equal("wind", scene.sources[2].clip.name);
        Assert.Equal(0.5f, scene.sources[2].volume);
        Assert.Equal("inside", scene.sources[6].clip.name);
        Assert.Equal("cave", scene.sources[23].clip.name);

        // Slot 1, volume 0.6 and pitch 1.2 play the door clip on source 1 with those settings.
        AudioManager.Instance.PlaySound(AudioManager.Instance.door, 1, 0.6f, 1.2f);
        Assert.Equal((0.6f, 1.2f, "door"), (scene.sources[1].volume, scene.sources[1].pitch, scene.sources[1].played.Last().name));
        // A short stop ends the walk clip's footsteps; walking on starts them again.
        scene.Walk(KeyCode.A, 1.5f);
        scene.Run(0.2f);
        scene.Walk(KeyCode.D, 1.5f);
        // Two 1.5 s walks give six footstep clips, all named walk-something, with no clip repeated
        // back to back.
        string[] steps = scene.sources[0].played.Select(clip => clip.name).ToArray();
        Assert.Equal(6, steps.Length);
        Assert.All(steps, step => Assert.StartsWith("walk", step));
        Assert.All(steps.Zip(steps.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));

        AudioManager.Instance.MuteAudioSource(2, true);
        Assert.True(scene.sources[2].mute);
        // P plays audioClipToPlay on the source at index audioSourceToPlayFrom, here glitch on
        // source 20.
        AudioManager.Instance.audioClipToPlay = AudioManager.Instance.glitch;
        AudioManager.Instance.audioSourceToPlayFrom = 20;
        scene.Tap(KeyCode.P);
        Assert.Equal("glitch", scene.sources[20].played.Last().name);
    }

    [Fact]
    public void EachDayOpensEndsIntoTheNextAndTheScoreChoosesTheEnding()
    {
        DayScene scene = Scenes.Day();
        Assert.Equal(1, DayManager.Instance.currentDay);
        // Day 1's fireplaces are lit; the next day's reset clears the same task assets.
        TaskManager.Instance.AddAmountAndCheck(TaskType.LightFireplaces, 2);
        // Each pass ends the day with StartDayEnd. 1.1 s later DayN is loaded, with the player
        // transparent and locked, and 2.1 s more make her fully visible.
        for (int day = 2; day <= 6; day++)
        {
            scene.dayObj.SendMessage("StartDayEnd");
            scene.Run(1.1f);
            Assert.Equal("Day" + day, SceneManager.GetActiveScene().name);
            scene = DayScene.current;
            Assert.Equal(day, DayManager.Instance.currentDay);
            Assert.Equal(0f, scene.player.GetComponent<SpriteRenderer>().color.a);
            Assert.False(PlayerController.canMove);
            scene.Run(2.1f);
            Assert.Equal(1f, scene.player.GetComponent<SpriteRenderer>().color.a);
            if (day == 2)
            {
                Assert.False(TaskManager.Instance.IsTaskCompleted(TaskType.LightFireplaces));
                // The church cutscene leads into its dialogue, then into the prayer.
                Assert.True(PlayerController.canMove);
                Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Day2GoToChurch));
                // StartCutscene completes Day2GoToChurch. After 2.6 s exactly one footstep has
                // played, and a click opens the prayer, which ends with Day2TalkWithLada assigned.
                scene.dayObj.SendMessage("StartCutscene");
                Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day2GoToChurch));
                scene.Run(2.6f);
                Assert.StartsWith("walk", scene.sources[0].played.Single().name);
                scene.Click(new Vector3(0, 0, 0));
                Assert.True(scene.prayerOverlay.activeSelf);
                while (InteractionPrayer.score < 3)
                {
                    scene.Answer(true, true);
                }
                scene.Run(4f);
                Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Day2TalkWithLada));
                Assert.True(PlayerController.canMove);
            }
            if (day == 5)
            {
                // The well drops her slowly into the cave, where she lands on its ground.
                scene.Interactable("WellJump", scene.player.transform.position, Interactable.interactionType.WellJump, ("objectsForScript", new[] { scene.dayObj }));
                scene.Step();
                scene.Tap(KeyCode.E);
                scene.Run(2f);
                Assert.True(PlayerController.isInCave);
                Assert.DoesNotContain("landed", scene.playerAnimator.triggers);
                scene.Run(3f);
                Assert.Contains("landed", scene.playerAnimator.triggers);
            }
            if (day == 6)
            {
                // After a day that ended in the cave, the camera follows her into the corridor.
                Assert.Equal("Cross", PlayerController.holdingItem.name);
                // She starts Day 6 holding the cross. After 1.5 s and a click she takes a door to
                // x 30, and 1.1 s later the camera is between x 27 and 27.5 with Engine.exceptions
                // empty.
                scene.Run(1.5f);
                scene.Click(new Vector3(0, 0, 0));
                scene.Door("CorridorDoor", scene.player.transform.position, KeyCode.W, DayScene.Make("CorridorSpot", new Vector3(30, 0.8f, 0)));
                scene.Step();
                scene.Tap(KeyCode.W);
                scene.Run(1.1f);
                Assert.InRange(scene.mainCamera.transform.position.x, 27f, 27.5f);
                Assert.Empty(Engine.exceptions);
                // With this extra ending point, Day 6 ends into Day7 and then EndScreen1.
                TaskManager.Instance.AddEndingScore(1);
            }
        }
        scene.dayObj.SendMessage("StartDayEnd");
        scene.Run(1.1f);
        Assert.Equal("Day7", SceneManager.GetActiveScene().name);
        scene.Run(1f);
        // The endings' openings: laughter and footsteps on Day 7, on snow on Day 8.
        Assert.Equal(new[] { "womanLaugh", "walk" }, new[] { 19, 0 }.Select(slot => DayScene.current.sources[slot].played.Single().name.TrimEnd('1', '2', '3')));
        DayScene.current.dayObj.SendMessage("StartDayEnd");
        scene.Run(1.1f);
        Assert.Equal("EndScreen1", SceneManager.GetActiveScene().name);
        GameObject.Find("MainMenuButton").SendMessage("ToMainMenu");
        scene.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        // A fresh Day 6 ended without AddEndingScore(1) leads to Day8 after 3.2 s. Day8 assigns
        // Day8GoToRiver, plays snow footsteps and then leads to EndScreen2.
        scene = Scenes.Day(6);
        scene.dayObj.SendMessage("StartDayEnd");
        scene.Run(3.2f);
        Assert.Equal("Day8", SceneManager.GetActiveScene().name);
        Assert.True(TaskManager.Instance.IsTaskAssigned(TaskType.Day8GoToRiver));
        Assert.StartsWith("walkSnow", DayScene.current.sources[0].played.Single().name);
        DayScene.current.dayObj.SendMessage("StartDayEnd");
        scene.Run(1.1f);
        Assert.Equal("EndScreen2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FlowersGatherIntoOneBouquetThatCountsAndDroppingItResets()
    {
        DayScene scene = Scenes.Day(3);
        // After 2.1 s the player is fully visible, as in the days test.
        scene.Run(2.1f);
        TaskManager.Instance.AddTask(TaskType.Day3CollectHellebores, false);
        Sprite[] sprites = Enumerable.Range(1, 5).Select(i => DayScene.Asset<Sprite>("Bouquet" + i)).ToArray();
        GameObject[] flowers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject flower = DayScene.Pickable("Hellebores", scene.player.transform.position);
            // The flowers get bouquetSize 1 and 2. Picking up the second merges it into the held
            // first: size 1 + 2 = 3, sprite sprites[2], the second destroyed and the task count at
            // 3.
            Flowers bouquet = DayScene.Add<Flowers>(flower, ("bouquetSprites", sprites), ("bouquetOutlineSprites", sprites), ("bouquetSize", i + 1));
            OnPickup onPickup = DayScene.Add<OnPickup>(flower, ("dropHoldingItem", false));
            DayScene.EventOf(onPickup, "pickupEvent").AddListener(bouquet.OnPickup);
            DayScene.EventOf(DayScene.Add<OnDrop>(flower), "dropEvent").AddListener(bouquet.OnDrop);
            flowers[i] = flower;
            scene.Step();
            scene.Tap(KeyCode.E);
        }
        Assert.Equal(flowers[0], PlayerController.holdingItem);
        Assert.False(flowers[1]);
        Assert.Equal(3, flowers[0].GetComponent<Flowers>().bouquetSize);
        Assert.Equal(sprites[2], flowers[0].GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(3, scene.tasks[(int)TaskType.Day3CollectHellebores].currentAmount);
        // Dropping the bouquet with Q resets the hellebore count to 0.
        scene.Tap(KeyCode.Q);
        Assert.Equal(0, scene.tasks[(int)TaskType.Day3CollectHellebores].currentAmount);
    }

    [Fact]
    public void ThingsThrownInTheRiverFireTheirEventsAndTheBucketLands()
    {
        DayScene scene = Scenes.Day(4);
        // After 3.5 s and a click, Day 4 is under way.
        scene.Run(3.5f);
        scene.Click(new Vector3(0, 0, 0));
        GameObject river = DayScene.Trigger("River", "Water", new Vector3(4.5f, 0, 0), new Vector2(3, 1));
        GameObject splash = DayScene.Make("Splash", new Vector3(4.5f, 0, 0), river);
        splash.AddComponent<Animator>();
        GameObject comb = DayScene.Pickable("Comb", new Vector3(0.3f, 0.8f, 0));
        DayScene.Add<WaterObject>(comb, ("day4Script", scene.dayObj.GetComponent<Day4>()));
        scene.Run(0.5f);
        scene.Tap(KeyCode.E);
        Input.SetKey(KeyCode.D, true);
        scene.Run(0.5f);
        // Thrown right into the Water-tagged river, the comb is destroyed within a second. Its
        // Day4 script then shows spriteMavka and sets the ending score to -1, source 24 plays
        // waterSplash, and the splash fires makeSplash from left of the river's centre.
        scene.Tap(KeyCode.Q);
        Input.SetKey(KeyCode.D, false);
        scene.Run(1f);
        Assert.False(comb);
        Assert.True(Engine.Get<GameObject>(scene.dayObj.GetComponent<Day4>(), "spriteMavka").activeSelf);
        Assert.Equal(-1, Object.FindFirstObjectByType<EndingScore>().endingScore);
        Assert.Equal("waterSplash", scene.sources[24].played.Last().name);
        Assert.Contains("makeSplash", splash.GetComponent<Animator>().triggers);
        Assert.True(splash.transform.position.x < 4.5f);

        GameObject bucket = DayScene.Pickable("Bucket", new Vector3(20, 3, 0));
        // Bucket's triggerCollider is the second of its Pickable's colliders. Falling from y 3
        // onto a BasementFloor trigger, the bucket completes Day4BringBucket and turns Static.
        DayScene.Add<Bucket>(bucket, ("triggerCollider", Engine.Get<Collider2D[]>(bucket.GetComponent<Pickable>(), "colliders")[1]));
        DayScene.Trigger("BasementFloor", "BasementFloor", new Vector3(20, 0, 0), new Vector2(4, 1));
        scene.Run(1f);
        Assert.True(TaskManager.Instance.IsTaskCompleted(TaskType.Day4BringBucket));
        Assert.Equal(RigidbodyType2D.Static, bucket.GetComponent<Rigidbody2D>().bodyType);

        Image cross = DayScene.Make("Cross", new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform)).AddComponent<Image>();
        Sprite plain = DayScene.Asset<Sprite>("Cross"), bloody = DayScene.Asset<Sprite>("BloodyCross");
        DayScene.Set(cross.gameObject.AddComponent<Crosses>(), ("cross", plain), ("bloodyCross", bloody));
        bool flashed = false;
        // Over 780 steps the cross must show the bloody sprite at least once and end on the plain
        // one.
        for (int i = 0; i < 60 * 13; i++)
        {
            scene.Step();
            flashed |= cross.sprite == bloody;
        }
        Assert.True(flashed);
        Assert.Equal(plain, cross.sprite);
    }
}
