using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one global world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scenes
{
    /// <summary>A new game in the scene of the day, after its first frame.</summary>
    public static DayScene Day(int day = 1)
    {
        DayScene.NewGame();
        DayScene scene = new DayScene(day);
        scene.Step();
        return scene;
    }

    public static void Walk(this DayScene scene, KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        scene.Run(seconds);
        Input.SetKey(key, false);
        scene.Run(2 / 60f);
    }

    /// <summary>
    /// Waits for the oldest prayer prompt still waiting, until its border has shrunk to the key
    /// when on time (and the next prompt is out when withNext), and presses a key for it.
    /// </summary>
    public static KeyEvent Answer(this DayScene scene, bool rightKey, bool onTime, bool withNext = false)
    {
        for (int i = 0; i < 600; i++)
        {
            KeyEvent prompt = scene.game.transform.Cast<Transform>().Select(t => t.GetComponent<KeyEvent>()).FirstOrDefault(k => !k.pressed);
            float border = prompt == null ? 2 : prompt.circleBorder.transform.localScale.x;
            if (prompt != null && (onTime ? border <= 1 : border > 1.5f) && (!withNext || scene.game.transform.childCount > 1))
            {
                scene.Tap(rightKey ? Enum.Parse<KeyCode>(prompt.character) : KeyCode.Alpha1);
                return prompt;
            }
            scene.Step();
        }
        throw new TimeoutException("no prompt");
    }
}
