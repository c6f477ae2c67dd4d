/*
 * Plays a fixed script against the Day 1 scene. Each Tap, Click or SetKey is followed by Show,
 * which runs the scene for some seconds and then prints what is on screen: scene name, world hour,
 * player position and held item, new sounds, texts, dialogue, hint, tasks and any minigame
 * overlay. The steps depend on their order, because each input acts on the state that the earlier
 * steps left behind. A key set with SetKey stays held through every frame of the following Show
 * until it is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the Day 1 scene on the engine stand-in, runs it at 60 frames a second with
/// a short scripted input, and prints what a player would see after each step.
/// </summary>
public static class Program
{
    private static DayScene scene;
    /// <summary>
    /// Counts, for each audio source, how many of its played clips have already been printed. A
    /// source not seen yet counts as 0 through GetValueOrDefault, so the first step prints every
    /// clip played since the start.
    /// </summary>
    private static readonly Dictionary<AudioSource, int> soundsShown = new Dictionary<AudioSource, int>();

    public static int Main()
    {
        DayScene.NewGame();
        scene = new DayScene(1, true);

        Show("Day 1 opens with the intro", 1.5f);
        scene.Tap(KeyCode.E);
        Show("E talks with Irena", 2f);
        scene.Click(new Vector3(0, 0, 0));
        Show("A click shows her next line", 2f);
        scene.Click(new Vector3(0, 0, 0));
        Show("Day 1 starts", 2f);
        Show("Idle", 2f);
        scene.Tap(KeyCode.Tab);
        Show("Tab shows the task list", 1f);
        scene.Tap(KeyCode.Tab);
        Show("Tab hides it", 1f);
        Input.SetKey(KeyCode.D, true);
        Show("Walking right with D", 1f);
        Input.SetKey(KeyCode.D, false);
        Input.SetKey(KeyCode.A, true);
        Show("Walking back left with A", 2f);
        Input.SetKey(KeyCode.A, false);
        Show("Standing by the candlestick", 0.5f);
        scene.Tap(KeyCode.E);
        Show("E at the candlestick", 0.5f);
        scene.Tap(KeyCode.Escape);
        Show("Escape leaves the candles", 0.5f);
        scene.Tap(KeyCode.Q);
        Show("Q drops the book", 1f);
        return 0;
    }

    private static void Show(string step, float seconds)
    {
        scene.Run(seconds);
        Console.WriteLine("== " + step);
        Console.WriteLine("  scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
            + ", hour " + Engine.Get<float>(DayManager.Instance, "worldTime").ToString("0.0")
            + ", player at " + scene.player.transform.position
            + ", holding " + (PlayerController.isHoldingItem ? PlayerController.holdingItem.name : "nothing")
            + (scene.player.GetComponent<SpriteRenderer>().color.a == 0 ? ", hidden" : "")
            + (PlayerController.canMove ? "" : ", still"));
        // The sounds played since the last step, but the ambience loops.
        string[] sounds = scene.sources.Where(source => !source.loop).SelectMany(source => source.played.Skip(soundsShown.GetValueOrDefault(source))).Select(clip => clip.name).ToArray();
        // Counts are advanced for looping sources too, although their clips are never printed.
        // This happens only after the list above was built, so each clip is printed in one step
        // only.
        foreach (AudioSource source in scene.sources)
        {
            soundsShown[source] = source.played.Count;
        }
        if (sounds.Length > 0)
        {
            Console.WriteLine("  sounds: " + string.Join(", ", sounds));
        }
        if (scene.textAboveObj.activeInHierarchy)
        {
            Console.WriteLine("  text above: " + scene.textAbove.text);
        }
        if (DialogueManager.Instance.isDialogueActive)
        {
            Console.WriteLine("  " + scene.dialogueName.text + ": " + scene.dialogueText.text);
        }
        // The hint counts as shown only while the hint animator's taskHintVisible flag is set. The
        // animator is read by field name through Engine.Get, which also reaches non-public fields.
        if (Engine.Get<UnityEngine.Animator>(scene.hintText.GetComponent<TaskHintUI>(), "animatorTaskHint").GetBool("taskHintVisible"))
        {
            Console.WriteLine("  hint: " + scene.hintText.text);
        }
        foreach (string line in scene.TaskLines())
        {
            Console.WriteLine("  task " + line);
        }
        if (Interactable.isInteracting)
        {
            Console.WriteLine("  in a minigame overlay");
        }
    }
}
