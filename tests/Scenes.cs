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
}
