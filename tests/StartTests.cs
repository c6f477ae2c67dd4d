using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void DayOneStartsWithTheBookInHandAndFourTasks()
    {
        DayScene scene = Scenes.Day();
        Assert.Equal("Book", PlayerController.holdingItem.name);
        Assert.Equal(scene.itemPos.transform, scene.book.transform.parent);
        Assert.Equal("New tasks added", scene.hintText.text);

        scene.Tap(KeyCode.Tab);
        Assert.Equal(new[] { "•Day1KillRats(0/2)", "•Day1SortBooks", "•Day1TalkWithLadaVidana", "•LightFireplaces(0/2)" }, scene.TaskLines());
        scene.Tap(KeyCode.Tab);
        scene.Step();
        Assert.Empty(scene.TaskLines());
    }

    [Fact]
    public void TheStartRunsToItsEnd()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Assert.Equal(0, Program.Main());
        Console.SetOut(console);
        // It opens with the intro: hidden and still with the glitch, Irena's talk, then she walks
        // in holding the book, with the day's tasks.
        string intro = output.ToString().Split("== Idle")[0];
        Assert.All(new[] { "hidden, still", "sounds: glitch", "Mother Irena: Wake up", "holding Book", "sounds: walk", "New tasks added" }, text => Assert.Contains(text, intro));
        Assert.False(PlayerController.isHoldingItem);
        // The book thrown with Q has landed on the floor.
        Assert.InRange(GameObject.Find("Book").transform.position.y, 0.18f, 0.2f);
        Assert.Empty(Engine.exceptions);
    }
}
